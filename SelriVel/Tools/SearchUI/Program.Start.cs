using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows.Forms;
using PrinoVex.ISearch;
using SysFramework.Widgets.SysMessagingPreviewList.TabControls;

namespace SelriVel.Tools.SearchUI
{
    static partial class Program
    {
        /// <summary>
        /// Indexes the .eml files of the folder given as the first argument (storage under the
        /// second, or the user's local app data), then shows the search control over that index.
        /// </summary>
        static partial void Start(string[] args)
        {
            if (args.Length == 0)
            {
                MessageBox.Show("Usage: SelriVel.SearchUI <folder of .eml files> [storage folder]");
                return;
            }
            string appStorage = args.Length > 1 ? args[1] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SelriVel.SearchUI");
            Directory.CreateDirectory(appStorage);
            MailStore store = new MailStore(Path.GetFullPath(args[0]), appStorage);
            store.IndexAll();
            Form form = new Form { Text = "Mail search", Width = 1280, Height = 800 };
            SearchUserControl control = CreateSearchControl(store, appStorage);
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            Application.Run(form);
        }

        /// <summary>
        /// Creates the search control over the store's index and wires its events to the engine.
        /// </summary>
        internal static SearchUserControl CreateSearchControl(MailStore store, string appStorage)
        {
            string xmlFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XML");
            SearchUserControl.SearchUserControlParams p = new SearchUserControl.SearchUserControlParams();
            p.AppStoragePath = appStorage;
            p.IndexingFields_XML_FileName = Path.Combine(xmlFolder, "IndexAttribute.xml");
            p.GridViewHeaders_XML_FileName = Path.Combine(xmlFolder, "GridViewHeaders.xml");
            p.searchResultsArchivePath = null;
            p.LocalLibrary = new SYSLocalLibrary.ClassResourceManager();
            p.SelectedLang = "English";
            p.ShowFilterControl = true;
            p.ShowContacts = false; // .eml folders hold no contacts
            SearchUserControl control = new SearchUserControl(p);
            control.MailTabs = new SysPreviewTabControl.TabsVisibilityDetails { NormalMailView = true, HTMLView = true, MailPropertiesView = true, MessageHeaderView = true };
            control.AttachmentTabs = new SysPreviewTabControl.TabsVisibilityDetails { AttachmentView = true, AttachmentPropertiesView = true };
            control.ShowAdvanceSearch = control.ShowPreDefinedSearch = control.ShowProximitySearch = true;
            control.PreviewFolderPath = Path.Combine(appStorage, "Preview");

            var engine = store.Engine;
            // Criteria names are unique across item types (XML/IndexAttribute.xml); the calendar and
            // contact ones named after their item type stand for the field the store writes. The
            // filters keep the names (saved results reopen their rows by them); the query reaches the
            // engine with the fields, and the hits are marked on them.
            var fieldOfCriterion = new Dictionary<string, string> { { "CalendarSubject", "Subject" }, { "CalendarBody", "Body" }, { "ContactBody", "Body" } };
            Func<string, string> fieldOf = name => { string field; return name != null && fieldOfCriterion.TryGetValue(name, out field) ? field : name; };
            control.OnSearchClick += (SearchParams sp, out SearchReturnTypeParams r) =>
            {
                sp.IndexPath = store.IndexRoot;
                foreach (ISearch.Filter filter in sp.DicFilterObj == null ? new ISearch.Filter[0] : sp.DicFilterObj.Values.SelectMany(f => f))
                    filter.Operand1 = fieldOf(filter.Operand1);
                r = engine.Search(sp);
            };
            control.OnGetSearchResults += gp => engine.GetResult(gp);
            control.OnGetHighlightedTokenEvent += (body, type) => engine.GetHighlightedToken(body, type);
            control.OnGetReaderID += (out List<string> ids) => ids = new List<string>(store.ReaderIDs);
            control.OnGetFolderID += (out List<object> ids) => ids = new List<object>();
            control.OnResultRequest += (object id, out object item) => item = store.LoadItem(id);
            control.OnStopSearchEngine += engine.StopSearch;
            control.OnResetSearch += engine.ResetSearch;
            control.GetProperFieldNameEvent += (f, t) => f;
            control.GetOriginalFieldNameEvent += f => fieldOf(f);
            control.GetRegexTemplateObjectEvent += name => { SelriVel.UI.MailPreview.RegularExpressionTemplate t; return Enum.TryParse(name, true, out t) ? t : SelriVel.UI.MailPreview.RegularExpressionTemplate.Research; };
            control.KeywordCSVNameAndKeywordList += (csv, list) => ThreadPool.QueueUserWorkItem(_ => SearchKeywords(store, appStorage, control, csv, list));
            ListViewForResults.EventExportBtnClick += () => ExportSelected(store, control);

            // Host state the index status dialog and the search start read.
            ViewManager.SelectedFilesFromSearchTreeView = new List<string>(store.IndexedFiles);
            ViewManager.m_IndexComplete = true;
            UserInput.DatabaseFolderPath = appStorage + Path.DirectorySeparatorChar;
            DataTable scanned = new DataTable("ScannedFiles");
            scanned.Columns.Add("FilePath");
            scanned.Columns.Add("IndexStatus");
            scanned.Columns.Add("IndexStoragePath");
            foreach (string file in store.IndexedFiles)
                scanned.Rows.Add(file, "Indexed", store.IndexRoot);
            using (FileStream fs = File.Create(UserInput.DatabaseFolderPath + UserInput.ScannedFileName))
                new BinaryFormatter().Serialize(fs, scanned);
            return control;
        }

        /// <summary>
        /// Searches the keywords (from the list and the CSV file, split at commas, semicolons and
        /// line ends) at once, any of them, in the mail subjects and bodies and attachment texts,
        /// stores the hits as the KeywordSearchResult file the control reads, and loads it into the
        /// control. A CSV file that cannot be read is told, and nothing is searched.
        /// </summary>
        static void SearchKeywords(MailStore store, string appStorage, SearchUserControl control, string csvFileName, string keywordList)
        {
            string text;
            try
            {
                text = (keywordList ?? "") + "\n" + (string.IsNullOrEmpty(csvFileName) ? "" : File.ReadAllText(csvFileName));
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                control.Invoke((Action)(() => SysFramework.Tools.SysUtil.ShowAlert(MessageClass.PRODUCT_NAME, ResourceFetcher.GetString("KEYWORD_FILE_NOT_FOUND"), SysFramework.Tools.Choice.OK, SysFramework.Tools.IconType.ERROR)));
                return;
            }
            string path = Path.Combine(appStorage, "KeywordSearchResult.dat");
            string[] keywords = text.Split(new[] { ',', ';', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(k => k.Trim()).Where(k => k.Length > 0).Distinct().ToArray();
            if (keywords.Length > 0)
            {
                // LoadKeywordResults first stops the open search, whose reset (OnResetSearch) drops the
                // engine's last query; the keywords are searched after that reset, so the engine keeps
                // their query for the previews' highlighting and for paging past the first hits. One
                // load shows them all: each load starts by clearing the results shown before.
                SearchUserControl.ResetSearchDelegate search = () =>
                {
                    ISearch.KeywordSearchResult result = new ISearch.KeywordSearchResult();
                    SearchReturnTypeParams mails = SearchKeyword(store, keywords, ISearch.MessagingItemType.MAIL, "Subject", "Body");
                    SearchReturnTypeParams attachments = SearchKeyword(store, keywords, ISearch.MessagingItemType.ATTACHMENT, "AttachmentFilename", "ATTACHMENT");
                    result.MailResult = mails == null ? null : mails.Results;
                    result.TotalMailHits = mails == null ? 0 : mails.TotalHits;
                    result.AttachmentResult = attachments == null ? null : attachments.Results;
                    result.TotalAttachmentHits = attachments == null ? 0 : attachments.TotalHits;
                    using (FileStream fs = File.Create(path))
                        new BinaryFormatter().Serialize(fs, result);
                };
                control.OnResetSearch += search;
                control.LoadKeywordResults(string.Join(" ", keywords), path);
                control.OnResetSearch -= search;
            }
        }

        /// <summary>
        /// Export selected: asks for a folder and writes the items checked on all result tabs and
        /// pages into it. With nothing checked, the user is asked to check items first.
        /// </summary>
        static void ExportSelected(MailStore store, SearchUserControl control)
        {
            ArrayList items = control.GetSelectedItems();
            if (items.Count == 0)
            {
                SysFramework.Tools.SysUtil.ShowAlert(MessageClass.PRODUCT_NAME, ResourceFetcher.GetString("EXPORT_NO_ITEM_CHECKED"), SysFramework.Tools.Choice.OK, SysFramework.Tools.IconType.Information);
                return;
            }
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog(control) != DialogResult.OK)
                    return;
                int written = ExportItems(store, items, dialog.SelectedPath);
                SysFramework.Tools.SysUtil.ShowAlert(MessageClass.PRODUCT_NAME, string.Format(ResourceFetcher.GetString("EXPORT_DONE"), written, dialog.SelectedPath), SysFramework.Tools.Choice.OK, SysFramework.Tools.IconType.Information);
            }
        }

        /// <summary>
        /// Writes each checked item (the grids hold their item IDs) into the folder: a mail as its
        /// .eml file, a calendar item as the .eml file it came from, an attachment as a file of its
        /// bytes under its own name. A name already taken gets "(1)", "(2)" and so on. Returns how
        /// many items were written.
        /// </summary>
        internal static int ExportItems(MailStore store, IEnumerable itemIDs, string folder)
        {
            int written = 0;
            foreach (object itemID in itemIDs)
            {
                object item = store.LoadItem(itemID);
                TORTEZA.SysMessagingItems.Mail mail = item as TORTEZA.SysMessagingItems.Mail;
                TORTEZA.SysMessagingItems.Attachment attachment = item as TORTEZA.SysMessagingItems.Attachment;
                TORTEZA.SysMessagingItems.AppointmentItem appointment = item as TORTEZA.SysMessagingItems.AppointmentItem;
                string name = Path.GetFileName(mail != null ? mail.m_strEMLFilePath : attachment != null ? attachment.FileName : appointment != null ? appointment.ItemID.m_strGenericID : null);
                if (string.IsNullOrEmpty(name))
                    continue;
                string target = Path.Combine(folder, name);
                for (int n = 1; File.Exists(target); n++)
                    target = Path.Combine(folder, Path.GetFileNameWithoutExtension(name) + "(" + n + ")" + Path.GetExtension(name));
                if (mail != null && !new TORTEZA.MessagingHelper.MailManipulator().convertEmailItemToEml(ref mail, target, folder))
                    continue;
                if (attachment != null)
                    File.WriteAllBytes(target, attachment.AsArray);
                if (appointment != null)
                    File.Copy(appointment.ItemID.m_strGenericID, target);
                written++;
            }
            return written;
        }

        static SearchReturnTypeParams SearchKeyword(MailStore store, string[] keywords, ISearch.MessagingItemType type, params string[] fields)
        {
            QueryBuilderClass readers = new QueryBuilderClass();
            readers.AddFolderAndReaderFiltersToFiltersList(new List<object>(), store.ReaderIDs);
            SearchParams sp = new SearchParams { IndexPath = store.IndexRoot, itemType = type, objSearchMode = ISearch.SearchMode.GLOBAL_SEARCH };
            sp.DicFilterObj = new Dictionary<ISearch.SearchFilterItem, ISearch.Filter[]>();
            sp.DicFilterObj[ISearch.SearchFilterItem.SEARCHWITHIN] = fields.SelectMany(f => keywords.Select(k => new ISearch.Filter { Operand1 = f, Operand2 = k, Conjuntion = ISearch.Conjuntions.XOR })).ToArray();
            sp.DicFilterObj[ISearch.SearchFilterItem.SEARCHIN] = readers.m_ReaderFilters.ToArray();
            return store.Engine.Search(sp);
        }
    }
}

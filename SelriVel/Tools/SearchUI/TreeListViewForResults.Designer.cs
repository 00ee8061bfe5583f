using TORTEZA.SysMessagingItems;
using CG.Controls.Grid.Data;
using SelriVel.UI.MailPreview;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace SelriVel.Tools.SearchUI
{
    public class TreeListViewForResults : ListViewForResults
    {

        public bool IsAutoPreviewOn { get; set; }

        internal TreeListViewWithPaging m_treeListView;

        internal TreeListRow m_currentTreeViewRow;

        internal delegate Tokens[] GetTokensForAutoPreview(TORTEZA.SysMessagingItems.Mail p_objEmailItem);

        internal event GetTokensForAutoPreview OnGetTokensForAutoPreview;

        internal delegate Dictionary<string, HighlightTokens[]> GetHighlightTokensForGrid(MessagingItemType p_type);

        internal event GetHighlightTokensForGrid OnGetHighlightTokensForGrid;

        private Dictionary<string, HighlightTokens[]> m_gridHighlightTokens;



        private IContainer components;

        public TreeListViewForResults(DataTableWithPaging p_dataTableWithPaging) : base(p_dataTableWithPaging)
        {
            components = null;
            InitializeComponent();
            m_treeListView = new TreeListViewWithPaging();
            m_treeListView.Dock = DockStyle.Fill;
            if (MessageClass.m_font != null)
            {
                m_treeListView.Font = MessageClass.m_font;
            }
            else
            {
                m_treeListView.Font = Font;
            }
            m_treeListView.Name = p_dataTableWithPaging.TableName;
            m_treeListView.Dock = DockStyle.Fill;
            m_treeListView.BringToFront();
            m_treeListView.Refresh();
            Application.DoEvents();
            panelListView.Controls.Add(m_treeListView);
            m_treeListView.Dock = DockStyle.Fill;
        }

        internal object GetCellValue(object TagValue, string ColumnName, out bool MatchFound)
        {
            string MethodName = "GetCellValue";
            MatchFound = false;
            object cellValue = null;
            try
            {
                if (m_treeListView != null)
                {
                    cellValue = m_treeListView.GetCellValue(TagValue, ColumnName, out MatchFound);
                }

            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("TreeListViewForResults", MethodName, ex);
            }
            finally
            {

                TagValue = null;
                ColumnName = null;

            }
            return cellValue;
        }

        internal void SetCellValue(object TagValue, string ColumnName, object ColumnValue)
        {
            string MethodName = "SetCellValue";
            try
            {
                if (m_treeListView != null)
                {
                    m_treeListView.SetCellValue(TagValue, ColumnName, ColumnValue);
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("TreeListViewForResults", MethodName, ex);
            }
            finally
            {

                TagValue = null;
                ColumnName = null;
                ColumnValue = null;
                MethodName = null;
            }
        }

        private delegate void delegate_AddRowDetails(TreeListRow p_treeListRow, Tokens[] f_tokensForAutoPreview);

        private void RegisterTreeListViewEvents(bool p_register)
        {
            if (p_register)
            {
                m_treeListView.RowDetailsPaint += treeListView_RowDetailsPaint;
                m_treeListView.BeforeRowAdd += treeListView_BeforeRowAdd;
                m_treeListView.OnAddRowDetails += AddRowDetails;
                m_treeListView.AfterSelectionChange += treeListView_AfterSelectionChange;
                m_treeListView.RowDataBound += treeListView_RowDataBound;
                m_treeListView.MouseClick += treeListView_MouseClick;
            }
            else
            {
                m_treeListView.RowDetailsPaint -= treeListView_RowDetailsPaint;
                m_treeListView.BeforeRowAdd -= treeListView_BeforeRowAdd;
                m_treeListView.OnAddRowDetails -= AddRowDetails;
                m_treeListView.AfterSelectionChange -= treeListView_AfterSelectionChange;
                m_treeListView.RowDataBound -= treeListView_RowDataBound;
                m_treeListView.MouseClick -= treeListView_MouseClick;
            }
        }

        internal override void Reset()
        {
            try
            {
                m_currentTreeViewRow = null;
                m_gridHighlightTokens = null;
                m_treeListView.Reset();
                base.Reset();

            }
            catch (Exception er)
            {
                SearchUserControl.LogError("TreeListViewForResults", "Reset", er);
            }
            finally
            { }
        }

        private MessagingItemType GetEffectiveHighlightItemType()
        {
            if (m_DataTableWithPaging == null) return MessagingItemType.NONE;
            return m_DataTableWithPaging.ResultItemType;
        }

        private Dictionary<string, HighlightTokens[]> GetGridHighlightTokens()
        {

            if (OnGetHighlightTokensForGrid == null) return null;

            if (this.m_gridHighlightTokens != null)
            {
                foreach (KeyValuePair<string, HighlightTokens[]> item in this.m_gridHighlightTokens)
                {
                    if (item.Value != null && item.Value.Length > 0)
                        return this.m_gridHighlightTokens;
                }
            }

            MessagingItemType type = GetEffectiveHighlightItemType();
            Dictionary<string, HighlightTokens[]> tokensByField = OnGetHighlightTokensForGrid(type);

            if (tokensByField != null)
            {
                bool hasRealTokens = false;
                foreach (KeyValuePair<string, HighlightTokens[]> item in tokensByField)
                {
                    if (item.Value != null && item.Value.Length > 0)
                    {
                        hasRealTokens = true;
                        break;
                    }
                }

                // 空 Dictionary 也当作未命中，下次搜索会重新拉取
                if (hasRealTokens)
                    this.m_gridHighlightTokens = tokensByField;
            }

            return tokensByField;
        }

        private static bool TryMatchAnyToken(
            string haystack,
            HighlightTokens[] tokens,
            out Color highlightColor)
        {
            highlightColor = Color.Empty;

            if (string.IsNullOrEmpty(haystack) || tokens == null || tokens.Length == 0)
                return false;

            for (int i = 0; i < tokens.Length; i++)
            {
                HighlightTokens hl = tokens[i];
                if (hl == null || string.IsNullOrWhiteSpace(hl.value))
                    continue;

                string tokenText = hl.value.Trim().Trim('"').Trim('\'');
                if (tokenText.Length == 0) continue;

                if (haystack.IndexOf(tokenText, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    highlightColor = hl.objColor.IsEmpty
                        ? MessageClass.m_textHighlightColor
                        : hl.objColor;
                    return true;
                }
            }

            return false;
        }

        private static HighlightTokens[] MergeAllHighlightTokens(
            Dictionary<string, HighlightTokens[]> tokensByField)
        {
            if (tokensByField == null || tokensByField.Count == 0)
                return null;

            List<HighlightTokens> merged = new List<HighlightTokens>();
            HashSet<string> seenValues = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            foreach (KeyValuePair<string, HighlightTokens[]> item in tokensByField)
            {
                HighlightTokens[] tokens = item.Value;
                if (tokens == null || tokens.Length == 0) continue;

                for (int i = 0; i < tokens.Length; i++)
                {
                    HighlightTokens hl = tokens[i];
                    if (hl == null || string.IsNullOrWhiteSpace(hl.value))
                        continue;

                    string key = hl.value.Trim();
                    if (key.Length == 0) continue;
                    if (!seenValues.Add(key)) continue; // dedupe

                    merged.Add(hl);
                }
            }

            return merged.Count > 0 ? merged.ToArray() : null;
        }

        private void treeListView_RowDataBound(object sender, CG.Controls.Grid.Events.RowEventArgs e)
        {
            try
            {
                if (e == null || e.Row == null || m_DataTableWithPaging == null)
                    return;

                if (m_DataTableWithPaging.ResultItemType != MessagingItemType.CALENDAR
                    && m_DataTableWithPaging.ResultItemType != MessagingItemType.APPOINTMENTITEM)
                    return;

                Dictionary<string, HighlightTokens[]> tokensByField = GetGridHighlightTokens();
                if (tokensByField == null || tokensByField.Count == 0)
                    return;

                HighlightTokens[] mergedTokens = MergeAllHighlightTokens(tokensByField);

                foreach (TreeListCell cell in e.Row.Cells)
                {
                    if (cell == null || cell.ParentColumn == null) continue;

                    string columnName = cell.ParentColumn.Name;
                    if (string.IsNullOrEmpty(columnName)
                        || columnName.Equals("Icon", StringComparison.OrdinalIgnoreCase)
                        || columnName.Equals("CheckAll", StringComparison.OrdinalIgnoreCase)
                        || columnName.Equals("Select", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    string cellText = Convert.ToString(cell.Value);
                    if (string.IsNullOrEmpty(cellText))
                    {
                        cell.BackColor = Color.Empty;
                        continue;
                    }

                    // 取当前列对应的 token；没有就回落到全局合并 token
                    HighlightTokens[] tokensForCell;
                    if (!tokensByField.TryGetValue(columnName, out tokensForCell))
                    {
                        tokensForCell = mergedTokens;
                    }

                    Color matchedColor;
                    if (TryMatchAnyToken(cellText, tokensForCell, out matchedColor))
                    {
                        cell.BackColor = matchedColor;
                    }
                    else
                    {
                        cell.BackColor = Color.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("TreeListViewForResults", "treeListView_RowDataBound", ex);
            }
        }

        internal override void OnLanguageChanged(string p_language)
        {
            try
            {
                try
                {
                    if (IsHandleCreated == false) return;
                    if (InvokeRequired)
                    {
                        Invoke(new delegate_LanguageChanged(OnLanguageChanged), new object[] { p_language });
                        return;
                    }

                    try
                    {
                        base.OnLanguageChanged(p_language);
                        if (m_treeListView != null) m_treeListView.OnLanguageChanged(p_language);
                    }
                    catch (Exception ex)
                    {
                        SearchUserControl.LogError("TreeListViewForResults", "OnLanguageChanged", ex);
                    }
                    finally
                    {

                        p_language = null;
                    }
                }
                catch (Exception) { }
                finally { }
            }
            finally
            { }
        }

        public void SetBindingDataSource(Dictionary<string, ClassDataTable.GridViewHeaderDetails> p_visibleColumnsDictionary)
        {
            try
            {
                RegisterTreeListViewEvents(true);
                m_treeListView.SetBindingDataSource(m_DataTableWithPaging, p_visibleColumnsDictionary);

            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("TreeListViewForResults", "SetBindingDataSource", ex);
            }
        }

        private void treeListView_BeforeRowAdd(object sender, CG.Controls.Grid.Events.RowCancelEventArgs e)
        {
            try
            {
                if (e.Row.TreeListView.Rows.Count == 0)
                {
                    object theTag = e.Row.Tag;
                    ThreadPool.QueueUserWorkItem(new WaitCallback(treeListView_RowSelectionChanged), theTag);
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("TreeListViewForResults", "treeListView_BeforeRowAdd", ex);
            }
        }

        /// <summary>
        /// This method is used to add row details  when mouse move event is triggered on the row.
        /// </summary>
        /// <param name="p_treeListRow">Reference to the row.</param>
        private void AddRowDetails(TreeListRow p_treeListRow)
        {
            try
            {
                if (p_treeListRow.TreeListView.Rows.Count < 1)
                {
                    object theTag = p_treeListRow.Tag;
                    p_treeListRow.IsSelected = true;
                    ThreadPool.QueueUserWorkItem(new WaitCallback(treeListView_RowSelectionChanged), theTag);
                }

                if (p_treeListRow.TreeListView.Name.Equals(MessageClass.m_AutoPreviewTableName))
                {
                    object processedMessage = null;
                    Tokens[] f_tokensForAutoPreview = null;
                    try
                    {
                        if ((p_treeListRow.TreeListView as TreeListViewWithPaging).ObjDataTableWithPaging.m_objectsForAutoPreview.ContainsKey(p_treeListRow.Tag))
                        {
                            processedMessage = (p_treeListRow.TreeListView as TreeListViewWithPaging).ObjDataTableWithPaging.m_objectsForAutoPreview[p_treeListRow.Tag];
                            (p_treeListRow.TreeListView as TreeListViewWithPaging).ObjDataTableWithPaging.m_objectsForAutoPreview.Clear();
                        }
                        else
                        {
                            throw new Exception("p_treeListRow.Tag not found in m_objectsForAutoPreview");
                        }

                        if (processedMessage != null && processedMessage is Mail)
                        {
                            f_tokensForAutoPreview = m_GetTokensForAutoPreview(processedMessage as Mail);

                            if ((p_treeListRow.TreeListView as TreeListViewWithPaging).ObjDataTableWithPaging.Stop == false)
                            {
                                if (IsHandleCreated) Invoke(new delegate_AddRowDetails(AddRowDetails), new object[] { p_treeListRow, f_tokensForAutoPreview });
                                else AddRowDetails(p_treeListRow, f_tokensForAutoPreview);
                            }

                        }
                        else throw new Exception("f_item is null.");
                    }
                    catch (Exception ex)
                    {
                        SearchUserControl.LogError("TreeListViewForResults", "AddRowDetails", ex);
                    }
                    finally
                    {
                        processedMessage = null;
                        f_tokensForAutoPreview = null;
                    }
                }
            }
            catch (Exception ex)
            {

                SearchUserControl.LogError("TreeListViewForResults", "AddRowDetails", ex);
            }
        }

        private Tokens[] m_GetTokensForAutoPreview(Mail mail)
        {
            try
            {
                if (OnGetTokensForAutoPreview != null)
                    return OnGetTokensForAutoPreview(mail);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("TreeListViewForResults", "m_GetTokensForAutoPreview", ex);
            }

            return null;
        }

        /// <summary>
        /// Method is used to create the RowDetails for particular object.
        /// Also add it specified row and display it in the tree-list view.
        /// </summary>
        /// <param name="p_treeListRow">Table row for which row details are to be created.</param>
        /// <param name="f_tokensForAutoPreview">List of tokens to highlight.</param>
        private void AddRowDetails(TreeListRow p_treeListRow, Tokens[] f_tokensForAutoPreview)
        {
            try
            {
                TreeListRowDetails f_rowDetailsForAutoPreview = new TreeListRowDetails();
                f_rowDetailsForAutoPreview.Data["TokenArray"] = f_tokensForAutoPreview;
                p_treeListRow.RowDetails = f_rowDetailsForAutoPreview;
                p_treeListRow.RowDetails.ExpansionIndicatorHeight = 0;
                p_treeListRow.RowDetails.Height = p_treeListRow.TreeListView.Font.Height * 3;
            }
            catch (Exception ex)
            {

                SearchUserControl.LogError("TreeListViewForResults", "AddRowDetails", ex);
            }
        }

        private void treeListView_RowDetailsPaint(object sender, CG.Controls.Grid.Events.RowDetailsEventArgs e)
        {
            try
            {
                if (IsAutoPreviewOn == false || e.Row.TreeListView.Name.Equals(MessageClass.m_AutoPreviewTableName) == false)
                {
                    e.Row.IsExpanded = false;
                    e.Row.RowDetails.Height = 0;
                }
                else
                {
                    Color theRowBackGroundColor = Color.Empty;
                    Color theRowBackGroundColor_Alter = Color.Empty;

                    theRowBackGroundColor = Color.FromArgb(230, 240, 255);
                    theRowBackGroundColor_Alter = Color.FromArgb(200, 220, 255);

                    Point thepBase1 = new Point(e.Row.Bounds.Location.X, e.Bounds.Bottom - 1);
                    Point thepBase2 = new Point(e.Bounds.Right, e.Bounds.Bottom - 1);

                    e.Graphics.DrawLine(new System.Drawing.Pen(MessageClass.m_BorderColor), thepBase1, thepBase2);

                    Rectangle rect = CG.Controls.Grid.Util.GraphicUtil.GetRectangle(e.Bounds, 5);
                    using (SolidBrush backgroundBrusch = new SolidBrush(Color.White))
                    {
                        e.Graphics.FillRectangle(backgroundBrusch, rect);
                    }

                    Tokens[] lst_tokensForAutoPreview = (Tokens[])e.Row.RowDetails.Data["TokenArray"];

                    Font font = Font;
                    if (MessageClass.m_font != null) font = MessageClass.m_font;

                    if (lst_tokensForAutoPreview != null && lst_tokensForAutoPreview.Length > 0)
                        DrawTextOnRectangle(e.Graphics, rect, lst_tokensForAutoPreview, font);
                    else
                    {
                        e.Row.RowDetails.IsExpanded = false;
                        e.Row.RowDetails.Height = font.Height;
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("TreeListViewForResults", "treeListView_RowDetailsPaint", ex);
            }
        }

        private void treeListView_AfterSelectionChange(object sender, CG.Controls.Grid.Events.TreeListElementEventArgs e)
        {
            string p_tableName = string.Empty;

            try
            {
                try
                {
                    if (sender is TreeListViewWithPaging && ((TreeListViewWithPaging)sender).ObjDataTableWithPaging != null)
                    {
                        p_tableName = ((TreeListViewWithPaging)sender).ObjDataTableWithPaging.TableName;
                    }
                }
                catch (Exception ex) { SearchUserControl.LogError("TreeListViewForResults", "treeListView_AfterSelectionChange", ex); }


                object theTag = ((TreeListRow)e.RelatedElement).Tag;
                if (theTag == null) return;

                if (e.RelatedElement.IsSelected && e.RelatedElement is TreeListRow)
                {
                    m_OnShowProcessing(p_tableName);

                    TreeListViewWithPaging theTreeListView = sender as TreeListViewWithPaging;

                    if (theTreeListView.ObjDataTableWithPaging.AddCheckBoxColumn)
                    {
                        try
                        {
                            theTag = (e.RelatedElement as TreeListRow).Tag;
                            if (Convert.ToString(((TreeListRow)e.RelatedElement).Cells[0].Value) == Convert.ToString(CheckState.Checked))
                            {
                                if (theTreeListView.ObjDataTableWithPaging.CheckedRows == null)
                                    theTreeListView.ObjDataTableWithPaging.CheckedRows = new ArrayList();

                                if (theTag != null && !theTreeListView.ObjDataTableWithPaging.CheckedRows.Contains(theTag))
                                    theTreeListView.ObjDataTableWithPaging.CheckedRows.Add(theTag);
                            }
                            else if (Convert.ToString(((TreeListRow)e.RelatedElement).Cells[0].Value) == Convert.ToString(CheckState.Unchecked))
                            {
                                if (theTreeListView.ObjDataTableWithPaging.CheckedRows != null && theTreeListView.ObjDataTableWithPaging.CheckedRows.Contains(theTag))
                                {
                                    theTreeListView.ObjDataTableWithPaging.CheckedRows.Remove(theTag);
                                }
                            }
                        }
                        catch (Exception ex) { SearchUserControl.LogError("TreeListViewForResults", "treeListView_AfterSelectionChange", ex); }
                    }

                    m_OnHideProcessing(p_tableName);
                    ThreadPool.QueueUserWorkItem(new WaitCallback(treeListView_RowSelectionChanged), theTag);
                }
            }
            catch (Exception ex)
            {

                SearchUserControl.LogError("TreeListViewForResults", "treeListView_AfterSelectionChange", ex);
            }
        }
        
        private void treeListView_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Right)
                {
                    if (m_GridViewContextMenu != null)
                    {
                        int hitRow = ((TreeListViewWithPaging)sender).HitTest(e.X, e.Y).RowIndex;
                        if (hitRow >= 0)
                        {
                            m_currentTreeViewRow = (sender as TreeListViewWithPaging).Rows[hitRow];
                            this.m_GridViewContextMenu.Show((Control)sender, new Point(e.X, e.Y));
                        }
                    }
                }
                else
                {
                    CG.Controls.Grid.Data.HitTestData htd = m_treeListView.GetHitTestDataForAutoPreview(e.Location);
                    if (htd != null && htd.Element != null) 
                    {
                        if (m_treeListView.SelectedElements.Count > 0)
                        {
                            m_treeListView.SelectedElements[0].IsSelected = false;
                        }
                        htd.Element.IsSelected = true;
                        var tempEventArgs = new CG.Controls.Grid.Events.TreeListElementEventArgs(htd.Element.TreeListView, htd.Element);
                        treeListView_AfterSelectionChange(sender, tempEventArgs);
                    }      
                                       
                }
            }
            catch (Exception ex)
            {

                SearchUserControl.LogError("TreeListViewForResults", "treeListView_MouseClick", ex);
            }
        }

        private void treeListView_RowSelectionChanged(object p_tag)
        {
            object p_anyObject = null;
            try
            {
                m_OnShowProcessing(m_DataTableWithPaging.TableName);
                m_OnResultRequest(p_tag, out p_anyObject);
                m_OnStartItemPreview(p_anyObject);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("TreeListViewForResults", "treeListView_RowSelectionChanged", ex);
            }
            finally
            {
                p_tag = null;
                p_anyObject = null;
            }
        }

        private void DrawTextOnRectangle(Graphics p_objGraphics, RectangleF p_objRectF, Tokens[] p_arrTokens, Font p_Font)
        {
            p_objGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

            Brush blackBrush = new SolidBrush(Color.Black);

            float actualW = p_objRectF.Width;
            float actualH = p_objRectF.Height;

            SizeF p_objTotalSize = SizeF.Empty;
            string p_actualString = "";

            float newX = 0;
            float newY = 0;

            int p_intDrawnToken = 0;

            Brush subStrColorTemp = new SolidBrush(Color.Black);
            int counter = 0;

            PointF actualPoint = new PointF(0, 0);

            StringFormat format = new StringFormat(StringFormat.GenericTypographic);
            format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            TextFormatFlags flags = TextFormatFlags.NoPadding;
            System.Drawing.Size proposedSize = new Size(int.MaxValue, int.MaxValue);

            if (p_arrTokens != null)
            {
                foreach (Tokens thetoken in p_arrTokens)
                {
                    Brush brushColor = null;
                    try
                    {
                        counter++;
                        brushColor = new SolidBrush(thetoken.objColor);
                        RectangleF tempRectF = RectangleF.Empty;

                        string valueToDraw = thetoken.value;

                        // String to be drawn
                        SizeF p_objStringSize = p_objGraphics.MeasureString(valueToDraw, p_Font, int.MaxValue, format);
                        // Actual size of Space: It will be used while checking that whether tolen could be fit into remaining space or not.
                        SizeF spaceSize = p_objGraphics.MeasureString(" ", p_Font, int.MaxValue, format);
                        // Actual string size which does not contains training space.It will be used while splitting specific word.
                        SizeF actualStrSize = p_objGraphics.MeasureString(thetoken.value, p_Font);
                        SizeF tp_objSplitStirngSize = SizeF.Empty;

                        // Get the Point from which the string would be drawn
                        GetCurrentCoordinate(ref p_objGraphics, ref p_objRectF, ref p_objTotalSize, ref tp_objSplitStirngSize, ref p_Font, out newX, out newY);

                        // If complete point of the word exceed the rectangle - simply return to main function
                        if (newY >= p_objRectF.Y + p_objRectF.Height)
                        {
                            break;
                        }
                        // If we found the valid Point for the current string
                        tempRectF = GetTempRectangle(ref newX, ref newY, ref p_objRectF, ref p_objStringSize, false);
                        if (tempRectF.IsEmpty)
                        {
                            string[] splitResult = null;
                            splitResult = thetoken.value.Split(new string[] { " " }, StringSplitOptions.None);

                            if (splitResult != null)
                            {
                                foreach (string tokenItem in splitResult)
                                {
                                    try
                                    {
                                        SizeF itemSize = p_objGraphics.MeasureString(tokenItem + " ", p_Font, int.MaxValue, format);

                                        // Get the Point from which the string would be drawn
                                        GetCurrentCoordinate(ref p_objGraphics, ref p_objRectF, ref p_objTotalSize, ref itemSize, ref p_Font, out newX, out newY);

                                        if (newY > p_objRectF.Y + p_objRectF.Height)
                                        {
                                            break;
                                        }

                                        tempRectF = GetTempRectangle(ref newX, ref newY, ref p_objRectF, ref itemSize, true);
                                        if (tempRectF.IsEmpty)
                                        {
                                            break;
                                        }

                                        if (thetoken.IsHighlighted == true) 
                                            p_objGraphics.FillRectangle(brushColor, tempRectF);

                                        p_objGraphics.DrawString(tokenItem + " ", p_Font, blackBrush, tempRectF, format);
                                        p_actualString = p_actualString + tokenItem + " ";
                                        p_objTotalSize = p_objTotalSize + itemSize;
                                    }
                                    finally { }
                                }
                            }
                            splitResult = null;
                        }
                        else
                        {
                            //Simply not break it.
                            if (thetoken.IsHighlighted == true) 
                                p_objGraphics.FillRectangle(brushColor, tempRectF);

                            p_objGraphics.DrawString(thetoken.value, p_Font, blackBrush, tempRectF, StringFormat.GenericTypographic);
                            p_actualString = p_actualString + thetoken.value;
                            p_objTotalSize = p_objTotalSize + p_objStringSize;
                        }

                        if (counter == 9) { break; }
                    }
                    finally
                    {
                        if (brushColor != null) brushColor.Dispose();
                        brushColor = null;
                    }

                }
            }
        }

        private void GetCurrentCoordinate(ref Graphics p_objGraphics, ref RectangleF p_objMainRectF, ref SizeF p_objTotalSize, ref SizeF p_objSplitTokenSize, ref Font p_objFont, out float p_objNewX, out float p_objNewY)
        {
            p_objNewX = 0;
            p_objNewY = 0;
            StringFormat format = null;
            try
            {
                format = new StringFormat(StringFormat.GenericTypographic);
                format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;

                SizeF actualLineSizeF;
                float mod = 0;

                //If first part has no track
                if (p_objTotalSize.IsEmpty)
                {
                    p_objNewX = p_objMainRectF.X;
                    p_objNewY = p_objMainRectF.Y;
                }
                else
                {
                    // if the size is lesser than actual length, return rectangle as it is.
                    if (p_objTotalSize.Width < p_objMainRectF.Width)
                    {
                        p_objNewX = p_objTotalSize.Width + p_objMainRectF.X;
                        p_objNewY = p_objMainRectF.Y;
                    }
                    else
                    {
                        // get remainder from the Divide operator.
                        mod = p_objTotalSize.Width % p_objMainRectF.Width;
                        // get the actual Rectangle where string is to be drawn.
                        p_objNewY = (int)(p_objTotalSize.Width / p_objMainRectF.Width);

                        // actual height of the string to be drawn.
                        actualLineSizeF = p_objGraphics.MeasureString("tmp", p_objFont, int.MaxValue, format);
                        p_objNewY = p_objNewY * actualLineSizeF.Height + p_objMainRectF.Y;

                        if (mod == 0)
                        {
                            //If mod == 0 ,start from the 0th position
                            p_objNewX = p_objMainRectF.X;
                        }
                        else
                        {
                            // if remainder is not 0, start from mod + pos(X)
                            p_objNewX = p_objMainRectF.X + mod;
                        }

                        // Also check whether we need to draw the string in the main rectangle or not.
                        float spaceleft = p_objMainRectF.X + p_objMainRectF.Width - p_objNewX;
                        if (p_objSplitTokenSize.IsEmpty == false)
                        {
                            if (p_objSplitTokenSize.Width > spaceleft)
                            {
                                // increase new Y to draw on the next line
                                p_objNewY = p_objNewY + p_objSplitTokenSize.Height;
                                // increase the total size to match it with the width.
                                p_objTotalSize.Width = p_objTotalSize.Width + spaceleft;
                                p_objNewX = p_objMainRectF.X;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                format = null;
            }
        }

        private RectangleF GetTempRectangle(ref float p_objNewX, ref float p_objNewY, ref RectangleF p_objMainRectF, ref SizeF p_objSubStrSize, bool p_blIsTokenized)
        {
            RectangleF p_objRect = RectangleF.Empty;
            bool isNewLine = false;

            try
            {
                // If new position is start from the new line
                if (p_objNewX == p_objMainRectF.X)
                {
                    // calculate the height this rect will take
                    int lines = (int)(p_objSubStrSize.Width / p_objMainRectF.Width);
                    float totalHeight = lines * p_objSubStrSize.Height;

                    float newY = 0.0f;
                    // If the height that will be totalled will be exceed actual height, return Empty
                    if (p_objMainRectF.Y + p_objMainRectF.Height <= p_objNewY + totalHeight)
                        return RectangleF.Empty;

                    newY = p_objNewY;
                }

                int tryCount = 0;
                float spaceLeft = p_objMainRectF.X + p_objMainRectF.Width - p_objNewX;
                do
                {
                    float Height = 0.0f;
                    Height = p_objSubStrSize.Height;

                    // If the height  exceeds current location is demanding, return function as it is.
                    if (p_objNewY + Height > p_objMainRectF.Y + p_objMainRectF.Height)
                        return RectangleF.Empty;

                    // if value to be drawn exceeds the required widh then move it to the next line
                    if (p_objSubStrSize.Width + p_objNewX > p_objMainRectF.X + p_objMainRectF.Width)
                    {
                        // if string is not tokenized ,so simply do not print it.
                        if (p_blIsTokenized == false)
                            return RectangleF.Empty;

                        p_objNewY = p_objNewY + p_objSubStrSize.Height;
                        isNewLine = true;
                        p_objNewX = p_objMainRectF.X;

                        // Also check that Y is not exceeded the actual height
                        if (p_objNewY + Height > p_objMainRectF.Y + p_objMainRectF.Height)
                            return RectangleF.Empty;
                    }

                    // Check SubString measuring size and current starting coordinates
                    // if the string has to fit in the boundary then only print.
                    if (p_objSubStrSize.Width + p_objNewX < p_objMainRectF.X + p_objMainRectF.Width)
                    {
                        // Return newly created rectangle		
                        p_objRect = new RectangleF(p_objNewX, p_objNewY, p_objSubStrSize.Width, Height);
                        if (isNewLine == true)
                            p_objSubStrSize.Width = p_objSubStrSize.Width + spaceLeft;

                        return p_objRect;
                    }
                    tryCount++;

                } while (tryCount < 2);
            }
            catch (Exception)
            {

            }
            return p_objRect;
        }

        internal override ArrayList GetSelectedItemObjects()
        {
            ArrayList selectedItemList = new ArrayList();
            ArrayList trueTags = new ArrayList();
            try
            {

                TreeListViewWithPaging theTreeListView = m_treeListView;
                if (theTreeListView.ObjDataTableWithPaging.CheckedRows != null)
                    selectedItemList = new ArrayList(theTreeListView.ObjDataTableWithPaging.CheckedRows);

            }
            catch (Exception ex)
            {

                SearchUserControl.LogError("TreeListViewForResults", "addTreeListRow", ex);
            }
            return selectedItemList;
        }

        internal override ArrayList GetCurrentSelectedItemObject()
        {
            ArrayList selectedItemList = new ArrayList();
            try
            {
                if (m_currentTreeViewRow != null)
                {
                    object theTag = m_currentTreeViewRow.Tag;
                    selectedItemList.Add(theTag);
                }
            }
            catch (Exception ex)
            {

                SearchUserControl.LogError("TreeListViewForResults", "getCurrentSelectedItemObject", ex);
            }
            return selectedItemList;
        }

        internal bool Set_AutoPreview(bool p_isAutoPreviewOn)
        {
            try
            {
                if (p_isAutoPreviewOn)
                {
                    foreach (TreeListRow f_row in m_treeListView.Rows)
                    {
                        try
                        {
                            if (f_row.RowDetails != null)
                            {
                                f_row.RowDetails.IsExpanded = true;
                                f_row.RowDetails.Height = m_treeListView.Font.Height * 3;
                            }
                        }
                        catch (Exception ex)
                        {

                            SearchUserControl.LogError("TreeListViewForResults", "AutoPreview_Click [f_row.RowDetails] ", ex);
                        }
                    }

                    IsAutoPreviewOn = true;
                    return true;
                }
                else
                {
                    foreach (TreeListRow f_row in m_treeListView.Rows)
                    {
                        try
                        {
                            if (f_row.RowDetails != null)
                            {
                                f_row.RowDetails.IsExpanded = false;
                                f_row.RowDetails.Height = 0;
                            }
                        }
                        catch (Exception ex)
                        {
                            SearchUserControl.LogError("TreeListViewForResults", "AutoPreview_Click", ex);
                        }
                    }
                    IsAutoPreviewOn = false;
                    return true;
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("TreeListViewForResults", "AutoPreview_Click", ex);

            }
            finally
            {
                try
                {
                    if (m_treeListView != null)
                        m_treeListView.RefreshGrouping();
                }
                catch (Exception) { }
                finally { }

            }

            return false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}

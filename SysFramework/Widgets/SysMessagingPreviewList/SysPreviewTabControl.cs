/*
 * Builds a preview's text in a buffer and then paints it into a read-only RichTextBox.
 * SetObjectToView clears the buffer m_Text and the highlight list m_Marks, lets the subclass's
 * ShowItem append fields and bodies through AddField, AddMail, AddTextBody, AddHtmlBody and
 * AddLine, and then Render copies the text in and applies each mark. HTML bodies are flattened to
 * text by AppendHtml, which turns coloured highlight spans into marks. Fields, and bodies when no
 * highlighter is attached, are marked from the host's tokens. Marks are offsets into m_Text, so
 * text may only be appended between the reset and Render.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SelriVel.UI.MailPreview;
using TORTEZA.SysMessagingItems;

namespace SysFramework.Widgets.SysMessagingPreviewList.TabControls
{
    public delegate object RequestItemHandler(object p_itemID);
    public delegate string GetHighlightedHtmlBodyHandler(string p_body);
    /// <summary>
    /// Tokens keyed by field name; the entry under the empty key applies to every field (see
    /// FieldTokens).
    /// </summary>
    public delegate Dictionary<string, HighlightTokens[]> GetHighlightTokensHandler();
    public delegate void PreviewProcessingHandler(string p_itemType);
    public delegate void NonHtmlBodyFoundHandler(string p_body);
    public delegate HighlightTokens[] GetHighlightingTokensForFieldHandler(string p_fieldName, string p_fieldValue);

    /// <summary>
    /// Base of the preview panes: one read-only text view showing an item's fields and body.
    /// Highlighted hits (the highlight spans of the host's highlighted HTML, or the host's
    /// tokens) get their back colour and a bold font; the bold shows where the back colour is
    /// not drawn (Mono's RichTextBox).
    /// </summary>
    public abstract class SysPreviewTabControl : UserControl
    {
        public class TabsVisibilityDetails
        {
            public bool AttachmentView, CalendarPropertiesView, CommentsView, ContactView, ContactPropertyView,
                AttachmentPropertiesView, EmailHopView, HexView, HTMLView, MailPropertiesView, MessageHeaderView,
                MIMEView, NormalMailView, RTFView, HierarchicalView, CalendarView;
        }

        /// <summary>
        /// A highlight given as a start offset and length in m_Text plus its back colour; Render
        /// selects exactly this range.
        /// </summary>
        internal struct Mark
        {
            public int Start, Length;
            public Color Color;
            public Mark(int start, int length, Color color) { Start = start; Length = length; Color = color; }
        }

        public static string AppDestinationPath;
        public static string Image_NoPreviewAvailableFilePath;
        public static string PreviewFolderPath;

        public event RequestItemHandler OnRequestItem;
        public event GetHighlightedHtmlBodyHandler OnGetHighlightedHtmlBody;
        public event GetHighlightTokensHandler OnGetHighlightTokens;
        public event PreviewProcessingHandler OnShowProcessing;
        public event PreviewProcessingHandler OnHideProcessing;
        public event NonHtmlBodyFoundHandler onNonHtmlBodyFound;
        public event GetHighlightingTokensForFieldHandler onGetHighlightingTokesForField;

        /// <summary>
        /// Alternatives in order: comments, element tags (group 1 holds the slash of a closing tag,
        /// group 2 the name, group 3 the attributes), and other &lt;! declarations such as a
        /// doctype. Singleline lets a comment or tag span lines. The text between matches is what
        /// gets shown.
        /// </summary>
        private static readonly Regex s_Tag = new Regex(@"<!--.*?-->|<(/?)([a-zA-Z][a-zA-Z0-9]*)([^>]*)>|<![^>]*>", RegexOptions.Singleline);
        /// <summary>
        /// Takes the first background or background-color value in a tag's attributes, e.g.
        /// style="background-color:#FFFF00" gives #FFFF00; colour names such as yellow match as
        /// well.
        /// </summary>
        private static readonly Regex s_BackColor = new Regex(@"background(?:-color)?\s*:\s*([#\w]+)", RegexOptions.IgnoreCase);
        /// <summary>
        /// Folds every run of HTML whitespace into one space, so line breaks come only from tags.
        /// </summary>
        private static readonly Regex s_Space = new Regex(@"[ \t\r\n]+");

        protected readonly RichTextBox m_View;
        private readonly StringBuilder m_Text = new StringBuilder();
        private readonly List<Mark> m_Marks = new List<Mark>();
        private Font m_Bold;
        private bool m_IsBusy;
        private string m_Language;

        protected SysPreviewTabControl()
        {
            // DetectUrls is off, so URLs show as plain text rather than as links.
            m_View = new RichTextBox { ReadOnly = true, Dock = DockStyle.Fill, BackColor = SystemColors.Window, DetectUrls = false };
            Controls.Add(m_View);
        }

        public TabsVisibilityDetails TabsVisibility { get; set; }

        public bool IsBusy { get { return m_IsBusy; } }

        public void ShowTabs(TabsVisibilityDetails p_tabsVisibility)
        {
            TabsVisibility = p_tabsVisibility;
        }

        public void OnLanguageChanged(string p_language)
        {
            m_Language = p_language;
        }

        /// <summary>Shows the item (or the item the host gives for an item ID); null clears the pane.</summary>
        public void SetObjectToView(object p_item)
        {
            // Both are reset first, so marks of the previous item cannot land on the new text.
            m_Text.Length = 0;
            m_Marks.Clear();
            // An ID is swapped for the item the host returns; with no handler, or no item
            // returned, it becomes null and the pane is cleared.
            if (p_item is UniqueItemID) p_item = RequestItem(p_item);
            if (p_item == null)
            {
                m_View.Clear();
                return;
            }
            string itemType = p_item.GetType().Name;
            // IsBusy stays true through ShowItem and Render. The finally clears it and raises
            // OnHideProcessing with the same type name even when either of them throws.
            m_IsBusy = true;
            try
            {
                if (OnShowProcessing != null) OnShowProcessing(itemType);
                ShowItem(p_item);
                Render();
            }
            finally
            {
                m_IsBusy = false;
                if (OnHideProcessing != null) OnHideProcessing(itemType);
            }
        }

        protected abstract void ShowItem(object p_item);

        protected object RequestItem(object p_itemID)
        {
            // Null when no handler is attached or the ID is null, so callers keep the partial item
            // they already have.
            return OnRequestItem == null || p_itemID == null ? null : OnRequestItem(p_itemID);
        }

        /// <summary>A line "label: value" with the field's hits marked; an empty value adds nothing.</summary>
        protected void AddField(string p_label, string p_fieldName, string p_value)
        {
            if (string.IsNullOrEmpty(p_value)) return;
            m_Text.Append(p_label).Append(": ");
            // start is taken after the label, so tokens are searched only in the value. MarkTokens
            // runs before the newline is appended, so the searched text is exactly the flattened
            // value.
            int start = m_Text.Length;
            m_Text.Append(p_value.Replace("\r\n", " ").Replace('\n', ' '));
            if (p_fieldName != null) MarkTokens(start, FieldTokens(p_fieldName, p_value));
            m_Text.Append('\n');
        }

        protected void AddMail(Mail p_mail)
        {
            // A Mail with no body in any form is treated as a bare row of the results grid, and
            // the full mail is fetched by ItemID; if that fetch gives nothing, the headers of the
            // partial mail are still shown.
            if (string.IsNullOrEmpty(p_mail.HTMLBody) && string.IsNullOrEmpty(p_mail.Body) && p_mail.ByteArrHtmlBody == null)
            {
                // a row of the results grid may carry only the header fields
                Mail full = RequestItem(p_mail.ItemID) as Mail;
                if (full != null) p_mail = full;
            }
            string from = p_mail.SenderName;
            // From reads "name <address>" when both are set, otherwise whichever one is set; with
            // neither set, AddField leaves the line out.
            if (!string.IsNullOrEmpty(p_mail.SenderEmailAddress))
                from = string.IsNullOrEmpty(from) ? p_mail.SenderEmailAddress : from + " <" + p_mail.SenderEmailAddress + ">";
            AddField("From", "SenderName", from);
            AddField("To", "To", p_mail.To);
            if (p_mail.ReceivedTime != DateTime.MinValue) AddField("Date", null, p_mail.ReceivedTime.ToString());
            AddField("Subject", "Subject", p_mail.Subject);
            string html = p_mail.HTMLBody;
            // A body held only as bytes is decoded with the mail's code page, or as UTF-8 when
            // that is zero or unknown (see GetEncoding).
            if (string.IsNullOrEmpty(html) && p_mail.ByteArrHtmlBody != null)
                html = GetEncoding(p_mail.InternetCodepage).GetString(p_mail.ByteArrHtmlBody);
            // The HTML body wins over the plain one; only a plain body is passed to
            // onNonHtmlBodyFound.
            if (!string.IsNullOrEmpty(html))
            {
                AddHtmlBody(html);
            }
            else if (!string.IsNullOrEmpty(p_mail.Body))
            {
                if (onNonHtmlBodyFound != null) onNonHtmlBodyFound(p_mail.Body);
                AddTextBody(p_mail.Body);
            }
        }

        protected void AddTextBody(string p_text)
        {
            if (string.IsNullOrEmpty(p_text)) return;
            // Plain text takes the HTML path so it is highlighted the same way. Encoding keeps
            // characters such as < as text, and each line break becomes <br>, which AppendHtml
            // turns back into a newline; s_Space would otherwise fold the break into a space.
            AddHtmlBody(WebUtility.HtmlEncode(p_text.Replace("\r\n", "\n")).Replace("\n", "<br>"));
        }

        /// <summary>
        /// The body after a blank line: the host highlights the HTML (OnGetHighlightedHtmlBody) and
        /// its highlight spans are marked; without a highlighter the host's tokens are marked.
        /// </summary>
        protected void AddHtmlBody(string p_html)
        {
            if (string.IsNullOrEmpty(p_html)) return;
            // The newline leaves a blank line between the header fields and the body.
            m_Text.Append('\n');
            int start = m_Text.Length;
            string html = OnGetHighlightedHtmlBody == null ? null : OnGetHighlightedHtmlBody(p_html);
            // If the highlighter returns an empty string, the raw HTML is shown without highlight
            // marks.
            AppendHtml(string.IsNullOrEmpty(html) ? p_html : html);
            if (OnGetHighlightedHtmlBody == null)
                MarkTokens(start, FieldTokens("Body", m_Text.ToString(start, m_Text.Length - start)));
            // The body always ends with a newline, so whatever is added next starts on its own
            // line.
            if (m_Text[m_Text.Length - 1] != '\n') m_Text.Append('\n');
        }

        protected void AddLine(string p_text)
        {
            m_Text.Append(p_text).Append('\n');
        }

        private HighlightTokens[] FieldTokens(string p_fieldName, string p_value)
        {
            // A per-field handler wins outright, even when it returns null, which means no marks.
            // Otherwise the tokens under the empty key are joined with those under the field's
            // name. Example: with { "": [a], "Subject": [b] }, Subject gets [a, b] and To gets
            // [a].
            if (onGetHighlightingTokesForField != null) return onGetHighlightingTokesForField(p_fieldName, p_value);
            Dictionary<string, HighlightTokens[]> all = OnGetHighlightTokens == null ? null : OnGetHighlightTokens();
            if (all == null) return null;
            List<HighlightTokens> tokens = new List<HighlightTokens>();
            HighlightTokens[] found;
            if (all.TryGetValue("", out found) && found != null) tokens.AddRange(found);
            // The check on the empty name keeps the shared tokens from being added twice.
            if (p_fieldName != "" && all.TryGetValue(p_fieldName, out found) && found != null) tokens.AddRange(found);
            return tokens.ToArray();
        }

        /// <summary>Marks every hit of the tokens in the text from p_start on.</summary>
        private void MarkTokens(int p_start, HighlightTokens[] p_tokens)
        {
            if (p_tokens == null) return;
            string text = m_Text.ToString(p_start, m_Text.Length - p_start);
            foreach (HighlightTokens token in p_tokens)
            {
                if (token == null || string.IsNullOrEmpty(token.value)) continue;
                // Only Regex tokens are used as patterns; tokens of every other SearchMode are
                // escaped and matched as literal text. Both kinds match case-insensitively.
                string pattern = token.objSearchMode == SearchMode.Regex ? token.value : Regex.Escape(token.value);
                try
                {
                    // Empty matches, such as those of the pattern a*, are skipped, and a token
                    // without a colour is marked in yellow.
                    foreach (Match m in Regex.Matches(text, pattern, RegexOptions.IgnoreCase))
                        if (m.Length > 0) m_Marks.Add(new Mark(p_start + m.Index, m.Length, token.objColor.IsEmpty ? Color.Yellow : token.objColor));
                }
                catch (ArgumentException)
                {
                }
            }
        }

        /// <summary>Appends the HTML's text (tags dropped) and marks the text inside highlight spans.</summary>
        private void AppendHtml(string p_html)
        {
            // spans holds the colours of the open span tags, innermost on top; hidden counts the
            // open head, style, script and title elements, whose text is dropped.
            Stack<Color> spans = new Stack<Color>();
            int hidden = 0, pos = 0;
            foreach (Match m in s_Tag.Matches(p_html))
            {
                // The text before each tag is appended first, so the tag's effect (a newline, or a
                // span opening or closing) applies after it.
                AppendHtmlText(p_html.Substring(pos, m.Index - pos), spans, hidden);
                pos = m.Index + m.Length;
                // Comments and <! declarations have no name group; they only end the text before
                // them.
                if (!m.Groups[2].Success) continue;
                bool closing = m.Groups[1].Value == "/";
                switch (m.Groups[2].Value.ToLowerInvariant())
                {
                    case "head":
                    case "style":
                    case "script":
                    case "title":
                        // Math.Max keeps a stray closing tag from pushing the count below zero, so
                        // a later style or script element is still hidden.
                        hidden = Math.Max(0, hidden + (closing ? -1 : 1));
                        break;
                    case "span":
                        // Every opening span is pushed, even one without a colour (Color.Empty),
                        // so its closing tag pops the matching entry.
                        if (!closing) spans.Push(SpanColor(m.Groups[3].Value));
                        else if (spans.Count > 0) spans.Pop();
                        break;
                    case "br":
                        m_Text.Append('\n');
                        break;
                    case "p":
                    case "div":
                    case "tr":
                    case "li":
                    case "table":
                    case "h1":
                    case "h2":
                    case "h3":
                    case "h4":
                    case "h5":
                    case "h6":
                        // A block element starts a new line only if the text does not already end
                        // with one, so <div><p>x</p></div> puts one break before x, not two.
                        if (m_Text.Length > 0 && m_Text[m_Text.Length - 1] != '\n') m_Text.Append('\n');
                        break;
                }
            }
            // Appends the text after the last tag.
            AppendHtmlText(p_html.Substring(pos), spans, hidden);
        }

        private void AppendHtmlText(string p_raw, Stack<Color> p_spans, int p_hidden)
        {
            if (p_hidden > 0 || p_raw.Length == 0) return;
            // Whitespace is folded before decoding, so a decoded &nbsp; survives and is then
            // turned into an ordinary space that tokens containing spaces can match.
            string text = WebUtility.HtmlDecode(s_Space.Replace(p_raw, " ")).Replace('\u00A0', ' ');
            // Leading spaces are dropped at the start of a line, e.g. after <br> the text "  hi"
            // becomes "hi".
            if (m_Text.Length == 0 || m_Text[m_Text.Length - 1] == '\n') text = text.TrimStart(' ');
            if (text.Length == 0) return;
            // A stack enumerates from the innermost span outwards, so the nearest span that has a
            // colour wins, and uncoloured inner spans leave the outer colour in place.
            foreach (Color color in p_spans)
            {
                if (color.IsEmpty) continue;
                m_Marks.Add(new Mark(m_Text.Length, text.Length, color));
                break;
            }
            m_Text.Append(text);
        }

        private static Color SpanColor(string p_attributes)
        {
            Match m = s_BackColor.Match(p_attributes);
            // Without a background value the span gives Color.Empty, which produces no mark; a
            // value ColorTranslator cannot read still counts as a highlight and becomes yellow.
            if (!m.Success) return Color.Empty;
            try
            {
                return ColorTranslator.FromHtml(m.Groups[1].Value);
            }
            catch (Exception)
            {
                return Color.Yellow;
            }
        }

        private void Render()
        {
            // Mono applies formats only once the text box has its handle
            IntPtr handle = m_View.Handle;
            // Formatting every character with the plain font and back colour first gives a known
            // base, so formatting from the previous item does not remain.
            m_View.Clear();
            m_View.Text = m_Text.ToString();
            m_View.SelectAll();
            m_View.SelectionFont = m_View.Font;
            m_View.SelectionBackColor = m_View.BackColor;
            // kept, not disposed: the text box goes on drawing with it
            if (m_Bold == null || m_Bold.Size != m_View.Font.Size) m_Bold = new Font(m_View.Font, FontStyle.Bold);
            // Marks are applied in list order, so where two marks overlap, the later one's colour
            // covers the shared part.
            foreach (Mark mark in m_Marks)
            {
                m_View.Select(mark.Start, mark.Length);
                m_View.SelectionBackColor = mark.Color;
                m_View.SelectionFont = m_Bold;
            }
            // Leaves no text selected, with the caret at the start.
            m_View.Select(0, 0);
        }

        protected static Encoding GetEncoding(int p_codepage)
        {
            try
            {
                // A code page of zero or below, or one that Encoding.GetEncoding cannot supply and
                // so throws, gives UTF-8.
                if (p_codepage > 0) return Encoding.GetEncoding(p_codepage);
            }
            catch (Exception)
            {
            }
            return Encoding.UTF8;
        }

        /// <summary>The attachment's bytes as text, or null when they are not text.</summary>
        protected static string GetText(byte[] p_bytes)
        {
            if (p_bytes == null || p_bytes.Length == 0) return null;
            // A UTF-16 byte order mark (FF FE or FE FF) means text even though it holds zero
            // bytes; otherwise a zero byte in the first 8192 bytes marks the data as binary. A
            // file of 100 bytes is scanned whole.
            bool unicode = p_bytes.Length > 1 && ((p_bytes[0] == 0xFF && p_bytes[1] == 0xFE) || (p_bytes[0] == 0xFE && p_bytes[1] == 0xFF));
            if (!unicode && Array.IndexOf(p_bytes, (byte)0, 0, Math.Min(p_bytes.Length, 8192)) >= 0) return null;
            // The reader uses a byte order mark when one is present and otherwise reads UTF-8.
            using (StreamReader reader = new StreamReader(new MemoryStream(p_bytes), Encoding.UTF8, true))
                return reader.ReadToEnd();
        }
    }
}

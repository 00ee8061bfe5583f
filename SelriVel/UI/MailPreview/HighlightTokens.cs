using System;
using System.Drawing;

namespace SelriVel.UI.MailPreview
{
    /// <summary>
    /// One term to highlight in a previewed item: the text, the field it belongs to ("" for
    /// every field), its colour, how it is matched (template) and the search mode it came from.
    /// </summary>
    [Serializable]
    public class HighlightTokens
    {
        public string value;
        public string FieldName;
        public Color objColor;
        public RegularExpressionTemplate objRegexTemplate;
        public SearchMode objSearchMode;

        public HighlightTokens(string value, string fieldName, Color color, RegularExpressionTemplate regexTemplate, SearchMode searchMode)
        {
            this.value = value;
            this.FieldName = fieldName;
            this.objColor = color;
            this.objRegexTemplate = regexTemplate;
            this.objSearchMode = searchMode;
        }

        public HighlightTokens(string value, Color color, RegularExpressionTemplate regexTemplate, SearchMode searchMode)
            : this(value, "", color, regexTemplate, searchMode)
        {
        }
    }
}

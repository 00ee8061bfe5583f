using System.Drawing;

namespace SelriVel.Tools.SearchUI
{
    /// <summary>
    /// One run of text of the auto-preview snippet, drawn highlighted or plain.
    /// </summary>
    internal class Tokens
    {
        internal string value;
        internal bool IsHighlighted;
        internal Color objColor;

        internal Tokens(string value, bool isHighlighted, Color color)
        {
            this.value = value;
            this.IsHighlighted = isHighlighted;
            this.objColor = color;
        }
    }
}

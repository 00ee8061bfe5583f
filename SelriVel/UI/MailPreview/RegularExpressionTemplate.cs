namespace SelriVel.UI.MailPreview
{
    /// <summary>
    /// How a highlight token is matched. Names of one template share its value.
    /// </summary>
    public enum RegularExpressionTemplate
    {
        None,
        Plain,
        StartsWith,
        EndsWith,
        Contains,
        Custom,
        Default,
        REGEX,
        KeywordMatch,
        Research,
        NONE = None,
        MatchStartOfWord_SearchToken = StartsWith,
        MatchEndOfWord_SearchToken = EndsWith
    }
}

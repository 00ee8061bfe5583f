namespace SelriVel.UI.MailPreview
{
    /// <summary>
    /// The search mode a highlight token came from. Names of one mode share its value:
    /// Default is the mode plain searches are mapped to (Dynamic).
    /// </summary>
    public enum SearchMode
    {
        Dynamic,
        Partial,
        Regex,
        Similar,
        Stemming,
        Wildcard,
        Default = Dynamic,
        WildCard = Wildcard
    }
}

namespace SelriVel.Tools.SearchUI
{
    /// <summary>
    /// Fields whose index name SearchUserControl.g_SearchFiledMapping gives.
    /// </summary>
    public enum SearchFieldItem
    {
        Body
    }
}

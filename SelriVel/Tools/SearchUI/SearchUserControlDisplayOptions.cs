namespace TORTEZA.MailExaminerCommon
{
    /// <summary>
    /// Which tool-strip buttons the search control shows; the host hands it in.
    /// </summary>
    public class SearchUserControlDisplayOptions
    {
        public bool btnOpenSearchSavedResult = true;
        public bool btnSaveSearchResult = true;
        public bool btnCloseSearchResult = true;
        public bool btnAutoPreview = true;
        public bool btnLookFor = true;
        public bool btnAddKeywords = true;
        public bool btnRemoveDuplicates = true;
    }
}

using System.Collections.Generic;

namespace SelriVel.Tools.SearchUI
{
    /// <summary>
    /// The host's view of the files being searched; the program's start fills it from the files
    /// it indexed. The search control and the index status dialog read it.
    /// </summary>
    public static class ViewManager
    {
        /// <summary>The files the search covers.</summary>
        public static List<string> SelectedFilesFromSearchTreeView = new List<string>();
        /// <summary>Files waiting to be indexed.</summary>
        public static List<string> m_IndexInQueue;
        /// <summary>Files found without a usable index when a search started.</summary>
        public static List<string> m_FilesWithoutIndex;
        public static bool showUnindexingForm;
        public static bool m_IndexComplete;

        /// <summary>
        /// The folder holding the index status table (UserInput.ScannedFileName) of a file: the
        /// database folder, where all files' rows are kept.
        /// </summary>
        public static string GetIndexPath(string filePath)
        {
            return UserInput.DatabaseFolderPath;
        }
    }

    /// <summary>
    /// Where the host keeps its index status table: a DataTable (columns FilePath, IndexStatus,
    /// IndexStoragePath) written with BinaryFormatter to DatabaseFolderPath + ScannedFileName;
    /// DatabaseFolderPath ends with a directory separator.
    /// </summary>
    public static class UserInput
    {
        public static string DatabaseFolderPath = "";
        public static string ScannedFileName = "ScannedFiles.dat";
    }

    /// <summary>
    /// Host state shared with the search control.
    /// </summary>
    public static class Common
    {
        /// <summary>True while the host is indexing.</summary>
        public static bool IndexingItems;
    }
}

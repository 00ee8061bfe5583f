/*
 * Holds one search job's settings and state, including query text, folder, filter and index paths,
 * results, a worker counter and pause, cancel and enable flags, with no behavior of its own.
 */
#region Using Directives
using System;
using System.Collections;
using PrinoVex.ISearch;

#endregion


namespace SearchIndexing
{
    class SearchJob
    {
        internal string QueryText = "";
        internal PrinoVex.ISearch.ISearch.AttachField AddAttach = null;
        internal object Context = null;
        internal ArrayList Results = null;
        internal String FolderPath;
        internal String FileFilter;
        internal String IndexPath;
        internal String Scope;
        internal bool IsOpt = false;
        internal bool IsPaused = false;
        internal bool IsEnabled = false;
        internal WorkerCounter Workers;
        internal Hashtable Properties;
        internal bool IsCancelled = false;
        /// <summary>
        /// New jobs start enabled, overriding the field initializer's false.
        /// </summary>
        public SearchJob()
        {
            QueryText = "";
            IsEnabled = true;
        }
    }
}

/*
 * Builds the text commands sent to the indexing server: each one is an operation name, then its
 * arguments joined by the token separator, then the end-of-stream marker, all concatenated with no
 * other framing.
 */
namespace PrinoVex.ISearch.EMLSearch
{
  using System;
  using System.Net.Sockets;

  internal class JavaLuceneIndexerHelper 
	{
		#region *                 Internal methods          *
		/// <summary>
		/// Appended last to every command built below, so it marks where one command ends.
		/// </summary>
		internal static string SEPERATOR_ENDOFSTREAM = "STDIPSTREAMENDEOF";

		internal static string OPERATION_INITIALISEINDEXER = "OPERATION_INITIALISEINDEXER";

		internal static string SEPERATOR_TOKEN = "SEPERATOR_TOKEN";

		internal static string OPERATION_INDEXDOCS = "OPERATION_INDEXDOCS";

		internal static string OPERATION_COMMITINDEX = "OPERATION_COMMITINDEX";

		internal static string OPERATION_CLOSEINDEX = "OPERATION_CLOSEINDEX";

		internal static string OPERATION_TEST = "OPERATION_TEST";

		internal string GetIndexInitializerParameter(string p_strIndexFolderPath, string p_strLanguage, string p_strFolderID)
		{
			string strOutput = string.Empty;

			try
			{
				// No separator sits between the operation name and the first argument: language
				// "en", path "C:\idx", folder "5" gives
				// OPERATION_INITIALISEINDEXERenSEPERATOR_TOKENC:\idxSEPERATOR_TOKEN5STDIPSTREAMENDEOF.
				strOutput = OPERATION_INITIALISEINDEXER + p_strLanguage + SEPERATOR_TOKEN + p_strIndexFolderPath + SEPERATOR_TOKEN + p_strFolderID + SEPERATOR_ENDOFSTREAM;
			}
			catch (System.Exception)
			{
			}
			return strOutput;
		}

		internal string GetTestParameter()
		{
			string strOutput = string.Empty;

			try
			{
				strOutput = OPERATION_TEST + SEPERATOR_ENDOFSTREAM;
			}
			catch (System.Exception)
			{
			}
			return strOutput;
		}

		internal string GetCommitIndexParameter(string p_strFolderID)
		{
			string strOutput = string.Empty;

			try
			{
				// Folder "7" gives OPERATION_COMMITINDEX7STDIPSTREAMENDEOF; a null folder ID
				// concatenates as an empty string.
				strOutput = OPERATION_COMMITINDEX + p_strFolderID+ SEPERATOR_ENDOFSTREAM;
			}
			catch (System.Exception)
			{
			}
			return strOutput;
		}

		internal string GetCloseIndexParameters(string p_strFolderID)
		{
			string strOutput = string.Empty;

			try
			{
				// Same layout as the commit command, with the close operation name in front
				// instead.
				strOutput = OPERATION_CLOSEINDEX + p_strFolderID + SEPERATOR_ENDOFSTREAM;
			}
			catch (System.Exception)
			{
			}
			return strOutput;
		}
		#endregion
	} // class - JavaLuceneIndexerHelper 
}

/*
 * Translates the application's search settings into a JavaLuceneSearchParams object for the Lucene
 * search side: it sets the item type and subtype, a fixed list of fields to return, the child and
 * parent queries, the join direction derived from the parent and item types, paging, and the
 * search type. Any exception is swallowed, so the caller gets null if the object could not be
 * created, or a partly filled object if a later step failed.
 */
namespace PrinoVex.ISearch.EMLSearch
{
  using System;

  internal class JavaLuceneSearcherHelper
  {
    #region *                 Internal methods          *

    internal static string SEPERATOR_ENDOFSTREAM = "STDIPSTREAMENDEOF";

    internal static string SEPERATOR_TOKEN = "SEPERATOR_TOKEN";

    internal static string SEPERATOR_SUBTOKEN = "SEPERATOR_SUBTOKEN";

    internal static string OPERATION_COMPLETED = "OPERATION_COMPLETED";

    internal static string OPERATION_KEYWORDSEARCH = "OPERATION_KEYWORDSEARCH";

    internal static string OPERATION_SEARCH = "OPERATION_SEARCH";

    internal static string OPERATION_REGULAREXPRESSIONSEARCH = "OPERATION_REGULAREXPRESSIONSEARCH";

    internal static string OPERATION_PROXIMITYSEARCH = "OPERATION_PROXIMITYSEARCH";

    internal static string OPERATION_GENERALSEARCH = "OPERATION_GENERALSEARCH";

    internal static string OPERATION_WILDCARDSEARCH = "OPERATION_WILDCARDSEARCH";

    internal static string OPERATION_STEMSEARCH = "OPERATION_STEMSEARCH";

    internal static string OPERATION_FUZZYSEARCH = "OPERATION_FUZZYSEARCH";

    internal LuceneJavaDllsTest.JavaLuceneSearchParams GetLuceneSearchParameter(SearchParams p_Params, string query, string parent_query,
PrinoVex.ISearch.MessagingItemType ItemType, PrinoVex.ISearch.MessagingItemType p_ParentItemType)
    {
      string strOutput = string.Empty;
      LuceneJavaDllsTest.JavaLuceneSearchParams objSearchParams = null;
      try
      {
        objSearchParams = new LuceneJavaDllsTest.JavaLuceneSearchParams();

        objSearchParams.MainItemType = ItemType;

        // Embedded items are described by their parent's type, so an item embedded in an EML gets
        // subtype EML; every other item is its own subtype.
        if (ItemType == MessagingItemType.EmbeddedItem)
        {
          objSearchParams.ItemSubType = p_ParentItemType;
        }
        else
        {
          objSearchParams.ItemSubType = ItemType;
        }

        // Always the same four fields, whatever the search mode.
        objSearchParams.FieldList = new string[] { MessageClass.DocID, MessageClass.MD5, MessageClass.FilePath,
          MessageClass.EMLHashCode };

        objSearchParams.ChildQuery = query;
        objSearchParams.ParentQuery = parent_query;

        // Join mapping: EML parent with EML item gives PARENT/PARENT; EML parent with any other
        // item gives PARENT/CHILD; Attachment parent with Attachment item gives CHILD/PARENT;
        // Attachment parent with another item gives CHILD/CHILD. Any other parent type matches no
        // branch and leaves Itemtype and JoinqueryType as the new object had them.
        if (p_ParentItemType == MessagingItemType.EML && ItemType == MessagingItemType.EML)
        {
          objSearchParams.Itemtype = LuceneJavaDllsTest.ItemType.PARENT;
          objSearchParams.JoinqueryType = LuceneJavaDllsTest.JoinQueryType.PARENT;
        }
        else if (p_ParentItemType == MessagingItemType.EML && ItemType != MessagingItemType.EML)
        {
          objSearchParams.Itemtype = LuceneJavaDllsTest.ItemType.PARENT;
          objSearchParams.JoinqueryType = LuceneJavaDllsTest.JoinQueryType.CHILD;
        }
        else if (p_ParentItemType == MessagingItemType.Attachment && ItemType == MessagingItemType.Attachment)
        {
          objSearchParams.Itemtype = LuceneJavaDllsTest.ItemType.CHILD;
          objSearchParams.JoinqueryType = LuceneJavaDllsTest.JoinQueryType.PARENT;
        }
        else if (p_ParentItemType == MessagingItemType.Attachment && ItemType != MessagingItemType.Attachment)
        {
          objSearchParams.Itemtype = LuceneJavaDllsTest.ItemType.CHILD;
          objSearchParams.JoinqueryType = LuceneJavaDllsTest.JoinQueryType.CHILD;
        }

        // The paging flag is copied as is; no page size or position is set here.
        objSearchParams.IsPaging = p_Params.IsPaging;

        // Keyword search takes precedence: when it is set, objSearchMode is not looked at.
        if (p_Params.IsKeywordSearch)
        {
          objSearchParams.SearchType = LuceneJavaDllsTest.JavaLuceneSearchType.Keyword;
        }
        else
        {
          // Matches on the enum member's name as text, so renaming a member of the mode enum makes
          // its case stop matching without any compile error.
          switch (p_Params.objSearchMode.ToString())
          {
            case "GeneralSearch":
              {
                objSearchParams.SearchType = LuceneJavaDllsTest.JavaLuceneSearchType.General;
              }
              break;
            case "WildcardSearch":
              {
                objSearchParams.SearchType = LuceneJavaDllsTest.JavaLuceneSearchType.Wildcard;
              }
              break;
            case "FuzzySearch":
              {
                objSearchParams.SearchType = LuceneJavaDllsTest.JavaLuceneSearchType.Fuzzy;
              }
              break;
            case "StemSearch":
              {
                objSearchParams.SearchType = LuceneJavaDllsTest.JavaLuceneSearchType.Stem;
              }
              break;
            case "RegularExpressionSearch":
              {
                objSearchParams.SearchType = LuceneJavaDllsTest.JavaLuceneSearchType.RegEx;
              }
              break;
            case "ProximitySearch":
              {
                objSearchParams.SearchType = LuceneJavaDllsTest.JavaLuceneSearchType.Proximity;
              }
              break;
            // An unmatched mode leaves SearchType as the new object had it.
            default:
              break;
          }
        }
      }
      catch (System.Exception)
      {
      }
      return objSearchParams;
    }
    #endregion

  } // class - JavaLuceneSearcherHelper 
}

/*
 * Checks the proximity search control's word list and distance, then turns them into a query over
 * all mail fields. Validate must run first: it copies the text and the distance into m_strWordList
 * and m_strDistanceValue, which GenerateQueryBuilderClass then reads. When called from another
 * thread, Validate moves to the control's thread through Invoke.
 */
using System;

using SelriVel.Tools.SearchUI.UserControls; 
using SysFramework.Tools;

namespace SelriVel.Tools.SearchUI.Classes
{
    internal class ProximitySearchPresenter
    {
        private ProximitySearch m_ProximitySearch = null;

        internal string m_strWordList;
        /// <summary>
        /// Stays -1 until Validate accepts a distance of zero or more.
        /// </summary>
        internal decimal m_strDistanceValue;

        public ProximitySearchPresenter(ProximitySearch p_ProximitySearch)
        {
            m_ProximitySearch = null;

            m_strWordList = "";
            m_strDistanceValue = -1;
            m_ProximitySearch = p_ProximitySearch;
        }

        private delegate bool NoParamDelegateWithBooleanReturnType();
        /// <summary>
        /// Needs at least two space-separated words, so "red car" passes while "red" or only spaces
        /// fail with an alert, and on failure the previous word list is kept. The distance is read
        /// even after a word failure, and a negative distance fails without an alert. If an
        /// exception is thrown, the value set so far is returned.
        /// </summary>
        internal bool Validate()
        {
            bool retVal = true;

            try
            {
                if (m_ProximitySearch.InvokeRequired)
                {
                    retVal = (bool)m_ProximitySearch.Invoke(new NoParamDelegateWithBooleanReturnType(Validate));
                }
                else
                {
                    if( !string.IsNullOrEmpty(m_ProximitySearch.textBox_ProximityGlobalSearch.Text))
                    {
                        string strList = m_ProximitySearch.textBox_ProximityGlobalSearch.Text;

                        // RemoveEmptyEntries makes a run of spaces count as a single separator.
                        string[] arrListWords = strList.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                        if (arrListWords.Length >= 2)
                        {
                            retVal = true;
                            m_strWordList = strList;
                        }
                        else
                        {
                            retVal = false;
                            SysUtil.ShowAlert(MessageClass.PRODUCT_NAME, MessageClass.SPECIFY_TWO_WORDS, Choice.OK, IconType.ERROR);
                        }

                        decimal dValue = m_ProximitySearch.numericUpDown_Distance.Value;
                        if (dValue >= 0)
                        {
                            m_strDistanceValue = dValue;
                        }
                        else
                        {
                            retVal = false;
                        }
                    }
                    else
                    {
                        retVal = false;
                        SysUtil.ShowAlert(MessageClass.PRODUCT_NAME, MessageClass.SPECIFY_SEARCH_STRING, Choice.OK, IconType.ERROR);
                    }
                }
            }
            catch(Exception ex)
            {
                MessageClass.m_objLogFile.Error("ProximitySearchPresenter->Validate:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("ProximitySearchPresenter->Validate:: StackTrace:'" + ex.StackTrace + "'");
            }

            return retVal;
        }

        internal QueryBuilderClass GenerateQueryBuilderClass()
        {
            QueryBuilderClass queryBuilder = null;
            try
            {
                queryBuilder = new QueryBuilderClass();
                // Without an earlier successful Validate, this uses an empty word list and "-1" as
                // the distance.
                queryBuilder.AddTextFilterToFiltersList("All", m_strWordList, m_strDistanceValue.ToString(), "1", MessagingItemType.MAIL,FilterType.None);
                queryBuilder.m_globalFilter = m_strWordList;
                queryBuilder.m_globalFilterDistance = m_strDistanceValue.ToString();
            }
            catch(Exception ex)
            {
                MessageClass.m_objLogFile.Error("ProximitySearchPresenter->GenerateQueryBuilderClass:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("ProximitySearchPresenter->GenerateQueryBuilderClass:: StackTrace:'" + ex.StackTrace + "'");
            }
            return queryBuilder;
        }
    }
}

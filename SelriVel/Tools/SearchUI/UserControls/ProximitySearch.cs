#region NameSpaces reffered

using SelriVel.Tools.SearchUI.Classes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using PrinoVex.ISearch;
using System.Drawing;

#endregion NameSpaces reffered

namespace SelriVel.Tools.SearchUI.UserControls
{
    public partial class ProximitySearch : System.Windows.Forms.UserControl
    {
        #region Delegates

        /// <summary>
        /// This delegate is used to re-enter parameterless methods on the UI thread through Invoke.
        /// </summary>
        private delegate void NoParamDelegate();

        /// <summary>
        /// This delegate is used to re-enter SetColor on the UI thread with its argument.
        /// </summary>
        private delegate void SetColorDelegate(Color p_Color);

        #endregion Delegates

        #region StartSearchClickedDelegate class

        public delegate void StartSearchClickedDelegate();

        #endregion StartSearchClickedDelegate class

        #region StartSearchClickedEvent

        /// <summary>
        /// This event is raised only after the input is valid and the controls are locked.
        /// </summary>
        public event StartSearchClickedDelegate StartSearchClickedEvent;

        #endregion StartSearchClickedEvent

        #region StopSearchClickedDelegate class

        public delegate void StopSearchClickedDelegate();

        #endregion StopSearchClickedDelegate class

        #region StopSearchClickedEvent

        public event StopSearchClickedDelegate StopSearchClickedEvent;

        #endregion StopSearchClickedEvent

        #region Declaration

        private ProximitySearchPresenter m_ProximitySearchPresenter;
        private Color m_ControlHighlightingColor;
        #endregion Declaration

        //*******************************************************************************
        // Func            : Constructor
        // Created on      : 
        // Parameters      : none
        // Description     : Initialzation of member variables and chocie controls 
        // Return type     : none
        //*******************************************************************************
        #region Constructor

        public ProximitySearch()
        {
            // The presenter is created only after InitializeComponent, because it receives this
            // control and may reach its child controls.
            m_ProximitySearchPresenter = null;
            InitializeComponent();

            // This is the highlight colour that the click handlers below apply. SetColor can
            // replace it on screen, but this stored value stays the same.
            m_ControlHighlightingColor = Color.FromArgb(250, 209, 135);
            m_ProximitySearchPresenter = new ProximitySearchPresenter(this);
        }

        internal void InitializeLocalStrings()
        {
            try
            {
                // If the lookup fails, the error is logged and the label keeps the designer text.
                this.lblDistance.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_LABEL_DIST_BETW");
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("ProximitySearch", "InitializeLocalStrings", ex);
            }
        }

        #endregion Constructor

        //*******************************************************************************
        // Func            : SetColor
        // Created on      : 
        // Parameters      : Color
        // Description     : Set the Color for the UI
        // Return type     : void
        //*******************************************************************************
        #region SetColor

        public void SetColor(Color p_Color)
        {
            try
            {

                //if the calling thread is the creator of the control then it could directly call the 
                //invoke
                //but if the current thread is not the owner of the control then it need to call invoke
                if (this.InvokeRequired)
                {
                    // Invoke blocks until the UI thread has run this method again with the same
                    // colour. The return stops the calling thread from touching the controls
                    // itself.
                    this.Invoke(new SetColorDelegate(SetColor), new object[] { p_Color });
                    return;
                }

                //the calling thread is owner of the control then something could be done here
                //assigning the color to the control to highlight what is being compared
                this.BackColor = p_Color;
                // Every panel in the layout is painted. The table itself is transparent, so it
                // shows the control's own BackColor.
                pnlTop.BackColor = p_Color;
                pnlDistanceLabel.BackColor = p_Color;
                pnlDistanceNumericControl.BackColor = p_Color;
                pnlStopSearch.BackColor = p_Color;
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("ProximitySearch->SetColor:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("ProximitySearch->SetColor:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        #endregion SetColor

        private void btnSearch_Click(object sender, System.EventArgs e)
        {
            StartSearchClicked();
        }

        //*******************************************************************************
        // Func            : StartSearchClicked
        // Created on      : 
        // Parameters      : void
        // Description     : on start search button click
        // Return type     : void
        //*******************************************************************************
        #region StartSearchClicked

        private void StartSearchClicked()
        {
            try
            {
                // Any exception thrown by the presenter is logged and reported as false, so a
                // failed check never starts a search.
                bool bIsValidText = Validate();

                // On invalid input nothing changes on screen and no listener hears of the click.
                if (false == bIsValidText)
                {
                    return;
                }

                //invoke a function that will change the status of the controls
                EnableOrDisableControlsOnStartSearch();

                //User explicitly did a search for proximity, notify the listeners
                if (StartSearchClickedEvent != null)
                {
                    // Handlers run on the clicking thread. An exception from a handler is caught
                    // below and logged, and the inputs stay locked until SearchCompleted is
                    // called.
                    StartSearchClickedEvent();
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("ProximitySearch->StartSearchClicked:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("ProximitySearch->StartSearchClicked:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        #endregion StartSearchClicked

        //*******************************************************************************
        // Func            : SearchCompleted
        // Created on      : 
        // Parameters      : void
        // Description     : after search is completed enable the button and text box
        // Return type     : void
        //*******************************************************************************
        #region SearchCompleted

        public void SearchCompleted()
        {
            try
            {
                //if the calling thread is the creator of the control then it could directly call the invoke
                //but if the current thread is not the owner of the control then it need to call invoke
                if (this.InvokeRequired)
                {
                    // The call is re-run on the owning thread, and the caller waits for it. This
                    // lets a background search thread report completion.
                    this.Invoke(new NoParamDelegate(SearchCompleted));
                    return;
                }
                // The inputs are unlocked here, the reverse of
                // EnableOrDisableControlsOnStartSearch.
                this.btnStopProximitySearch.Visible = false;
                this.btnSearch.Visible = true;

                //enable the controls so that user could give other inputs
                this.textBox_ProximityGlobalSearch.Enabled = true;
                this.numericUpDown_Distance.Enabled = true;

            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("ProximitySearch->SearchCompleted:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("ProximitySearch->SearchCompleted:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        #endregion SearchCompleted

        //*******************************************************************************
        // Func            : EnableOrDisableControlsOnStartSearch
        // Created on      : 
        // Parameters      : void
        // Description     : Hides the Search Button and Disables Rest of Controls, on search start
        // Return type     : void
        //*******************************************************************************
        #region EnableOrDisableControlsOnStartSearch

        private void EnableOrDisableControlsOnStartSearch()
        {
            try
            {
                //if the calling thread is the creator of the control then it could directly call the invoke
                //but if the current thread is not the owner of the control then it need to call invoke
                if (this.InvokeRequired)
                {
                    // Control state may only be changed on the thread that created the control, so
                    // the call is marshalled there first.
                    this.Invoke(new NoParamDelegate(EnableOrDisableControlsOnStartSearch));
                    return;
                }
                // The search button is hidden so a second search cannot start while one is
                // running.
                this.btnSearch.Visible = false;
                this.btnStopProximitySearch.Visible = true;
                this.textBox_ProximityGlobalSearch.Enabled = false;
                this.numericUpDown_Distance.Enabled = false;
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("ProximitySearch->EnableOrDisableControlsOnStartSearch:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("ProximitySearch->EnableOrDisableControlsOnStartSearch:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        #endregion EnableOrDisableControlsOnStartSearch

        //*******************************************************************************
        // Func            : Validate
        // Created on      : 5 July, 2016
        // Parameters      : void
        // Description     : Validates the User Input
        // Return type     : bool
        //*******************************************************************************
        #region Validate

        private bool Validate()
        {
            bool bIsValid = false;
            try
            {
                // The presenter decides what counts as valid input. This wrapper only adds logging
                // and a false default.
                bIsValid = this.m_ProximitySearchPresenter.Validate();
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("ProximitySearch->Validate:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("ProximitySearch->Validate:: StackTrace:'" + ex.StackTrace + "'");
            }
            return bIsValid;
        }
        #endregion Validate

        //*******************************************************************************
        // Func            : GenerateQueryBuilderClass
        // Created on      : 5 July, 2016
        // Parameters      : void
        // Description     : Generates the QueryBuilderClass for Proximity Search
        // Return type     : QueryBuilderClass
        //*******************************************************************************
        #region GenerateQueryBuilderClass

        public QueryBuilderClass GenerateQueryBuilderClass()
        {
            QueryBuilderClass builderClass = null;
            try
            {
                // The result is null if the presenter throws. Callers must check for null.
                builderClass = this.m_ProximitySearchPresenter.GenerateQueryBuilderClass();
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("ProximitySearch->GenerateQueryBuilderClass:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("ProximitySearch->GenerateQueryBuilderClass:: StackTrace:'" + ex.StackTrace + "'");
            }
            return builderClass;
        }

        #endregion GenerateQueryBuilderClass

        #region GetSearchDetails

        //*******************************************************************************
        // Func            : GetSearchDetails
        // Created on      : 8th Sep,2016
        // Parameters      : void
        // Description     : Returns SearchDetails
        // Return type     : SearchDetails
        //*******************************************************************************
        internal SearchUserControl.SearchDetails GetSearchDetails()
        {
            return GetSearchDetailsObject();
        }

        //*******************************************************************************
        // Func            : GetSearchDetailsObject
        // Created on      : 8th Sep,2016
        // Parameters      : void
        // Description     : Returns SearchDetails 
        // Return type     : SearchDetails
        //*******************************************************************************
        private SearchUserControl.SearchDetails GetSearchDetailsObject()
        {
            String sMethodName = "GetSearchDetailsObject";
            SearchUserControl.SearchDetails objSearchDetails = null;
            SearchUserControl.FieldDetails objFieldDetails = null;
            try
            {   //set the value of all
                if (m_ProximitySearchPresenter != null)
                {
                    // Details are built only when words exist and the distance is not negative.
                    // Otherwise, or when no presenter exists, the method returns null.
                    if (m_ProximitySearchPresenter.m_strWordList != null && m_ProximitySearchPresenter.m_strDistanceValue >= 0)
                    {
                        objSearchDetails = new SearchUserControl.SearchDetails();

                        // A new dictionary is made on each call, so the single "All" key cannot
                        // collide with an earlier entry.
                        objSearchDetails.objDictFilterDetails = new Dictionary<String, SearchUserControl.FieldDetails>();
                        objFieldDetails = new SearchUserControl.FieldDetails();
                        objFieldDetails.FieldName = "All";
                        objFieldDetails.SearchString = m_ProximitySearchPresenter.m_strWordList + " " + m_ProximitySearchPresenter.m_strDistanceValue.ToString();
                        // The one field entry is combined with OR.
                        objFieldDetails.objConjunction = SearchUserControl.Conjunction.OR;

                        //add to dictionary
                        objSearchDetails.objDictFilterDetails.Add("All", objFieldDetails);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("ProximitySearch->" + sMethodName + ":: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("ProximitySearch->" + sMethodName + ":: StackTrace:'" + ex.StackTrace + "'");
            }
            finally
            {
                objFieldDetails = null;
                sMethodName = null;
            }
            return objSearchDetails;
        }
        #endregion GetSearchDetails

        #region AssignValuesControl

        //*******************************************************************************
        // Func            : AssignValuesControl
        // Created on      : 11th Sep,2016
        // Parameters      : QueryBuilderClass
        // Description     : Fills the controls from the filters of the query
        // Return type     : void
        //*******************************************************************************
        internal void AssignValuesControl(QueryBuilderClass p_objQueryBuilder)
        {
            String sMethodName = "AssignValuesControl";
            Dictionary<MessagingItemType, Dictionary<FilterType, ArrayList>> objDicFilterValues = p_objQueryBuilder.m_filtersFromUI;
            Dictionary<FilterType, ArrayList> objDicProx = null;
            try
            {

                foreach (KeyValuePair<MessagingItemType, Dictionary<FilterType, ArrayList>> oDictItem in objDicFilterValues)
                {
                    objDicProx = oDictItem.Value;
                    // The other item types hold only the global filters the search added; the
                    // words and the distance are in the mail's FilterType.None entry.
                    if (!objDicProx.ContainsKey(FilterType.None)) continue;
                    foreach (Object alItem in objDicProx[FilterType.None])
                    {
                        if (alItem != null && alItem is ISearch.Filter)
                        {
                            ISearch.Filter p_Filter = alItem as ISearch.Filter;
                            try
                            {
                                // Text is set before the distance. If the conversion or the range
                                // check on the next line fails, the text box already holds the new
                                // words but the presenter keeps its old values.
                                textBox_ProximityGlobalSearch.Text = p_Filter.Operand2;
                                // NumericUpDown throws ArgumentOutOfRangeException for values
                                // outside 0 to 10000, the range set in the designer. For example,
                                // 12000 is rejected and 25 is accepted.
                                numericUpDown_Distance.Value = Convert.ToDecimal(p_Filter.Operand3);
                                // The presenter fields are updated as well as the controls, so
                                // GetSearchDetails reflects the refilled query even before the
                                // user edits anything.
                                m_ProximitySearchPresenter.m_strWordList = p_Filter.Operand2;
                                m_ProximitySearchPresenter.m_strDistanceValue = Convert.ToDecimal(p_Filter.Operand3);
                            }
                            finally
                            {
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("ProximitySearch->" + sMethodName + ":: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("ProximitySearch->" + sMethodName + ":: StackTrace:'" + ex.StackTrace + "'");
            }
        }
        #endregion AssignValuesControl

        private void btnStopProximitySearch_Click(object sender, EventArgs e)
        {
            if (StopSearchClickedEvent != null)
            {
                StopSearchClickedEvent();
            }
        }

        private void textBox_ProximityGlobalSearch_Click(object sender, EventArgs e)
        {
            // Clicking the text box marks this panel as the active one by painting it with the
            // highlight colour.
            SetColor(m_ControlHighlightingColor);
        }

        private void tableLayout_Proximity_Click(object sender, EventArgs e)
        {
            // Clicking empty space in the layout highlights the panel in the same way.
            SetColor(m_ControlHighlightingColor);
        }
    }
}

/*
 * A borderless dialog where the user turns on a sent-date range, a receive-date range or both, and
 * the choice is checked when OK is pressed. The OK button carries DialogResult.OK, so a click both
 * runs btnSave_Click and starts closing the form. The click handler records a failed check in
 * m_IsCalcel, and DateFilterSettings_FormClosing reads that flag to keep the dialog open. The
 * pickers and check boxes are internal, so the calling code reads the chosen values from them
 * after the dialog closes.
 */
using System;
using System.Windows.Forms;
using SysFramework.Tools;

namespace SelriVel.Tools.SearchUI
{
    public partial class DateFilterSettings : SysFramework.Tools.SysForm.SysForm
    {

        public DateFilterSettings()
        {
            InitializeComponent();
            // Replaces the designer's caption with the title shown to the user.
            this.Text = "Date Filter";
        }

        #region InitialiseLocalString
        private void InitialiseLocalString()
        {
            const string METHOD_NAME = "InitialiseLocalString";
            try {

            } 
            catch (Exception ex) {
                SysFramework.Tools.SysForm.SysForm.m_objLogFile.LogError("DateFilterSettings", METHOD_NAME, ex);
            }
        }
        #endregion
        #region object events
        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // Reset on every press so a failure from an earlier attempt does not keep blocking
                // a later valid one.
                m_IsCalcel = false;
                if (chkSentDate.Checked || chkReceiveDate.Checked)
                {
                    if (chkReceiveDate.Checked)
                    {
                        // Only the day parts are compared, so a start later in the same day than
                        // the end still passes.
                        if (dtpReceiveStartDate.Value.Date > dtpReceiveEndDate.Value.Date)
                        {
                            SysUtil.ShowAlert(MessageClass.PRODUCT_NAME,
                                                                                      "Receive date is not valid Date Time.",
                                                                                      SysFramework.Tools.Choice.OK, SysFramework.Tools.IconType.Warning);
                            m_IsCalcel = true;
                            
                        }
                    }
                    // Runs even if the receive range already failed, so both warnings can appear
                    // in one press.
                    if (chkSentDate.Checked)
                    {
                        if (dtpSentStartDate.Value.Date > dtpSentEndDate.Value.Date)
                        {
                            SysUtil.ShowAlert(MessageClass.PRODUCT_NAME,
                                                                                      "Sent date is not valid Date Time.",
                                                                                      SysFramework.Tools.Choice.OK, SysFramework.Tools.IconType.Warning);
                            m_IsCalcel = true;
                        }
                    }
                 
                }
                else
                {
                    // Neither range is enabled, so there is nothing to filter by; the press is
                    // refused.
                    SysUtil.ShowAlert(MessageClass.PRODUCT_NAME,
                                                      "Please check atleast one date.",
                                                      SysFramework.Tools.Choice.OK, SysFramework.Tools.IconType.Warning);
                    m_IsCalcel = true;
                }
     
            }
            catch (Exception ex)
            {
                SysFramework.Tools.SysForm.SysForm.m_objLogFile.LogError("DateFilterSettings", "btnSave_Click", ex);
            }
          

        }

        /// <summary>
        /// Runs after the OK click handler has set the flag.
        /// </summary>
        private void DateFilterSettings_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The DialogResult test limits the veto to closing through OK; closing through Cancel
            // always goes through, even when the flag is still set.
            if (m_IsCalcel && this.DialogResult == DialogResult.OK)
            {
                e.Cancel = true;

            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

       
        #endregion

        public void SetDateTimeValues()
        {
          
        }
    }
}

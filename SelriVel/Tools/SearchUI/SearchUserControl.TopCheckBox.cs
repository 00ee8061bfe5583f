/*
 * Makes the select-all check box visible and clears its check mark, whatever its earlier
 * visibility or state.
 */
using System.Windows.Forms;
using SysFramework.Tools.SysMVPCommon;

namespace SelriVel.Tools.SearchUI
{
    public partial class SearchUserControl : MVPUserControlView
    {
        void ShowOrHideTopCheckBox()
        {
            checkAllItem.Visible = true;
            checkAllItem.Checked = false;
        }
    }
}

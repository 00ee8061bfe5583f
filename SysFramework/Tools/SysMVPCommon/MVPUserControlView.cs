using System.Windows.Forms;

namespace SysFramework.Tools.SysMVPCommon
{
    /// <summary>
    /// Base class of the search control; it adds nothing to UserControl.
    /// </summary>
    public class MVPUserControlView : UserControl
    {
    }
}

/*
 * Declares a parameterless delegate type that returns a ContextMenuStrip, so a context menu can be
 * supplied on demand.
 */
using System.Windows.Forms;

namespace SelriVel.Tools.SearchUI
{
    public partial class SearchUserControl
    {
        public delegate ContextMenuStrip GetContextMenuObject();
    }

}

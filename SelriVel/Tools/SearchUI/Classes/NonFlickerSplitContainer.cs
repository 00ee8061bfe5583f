/*
 * A split container that paints with double buffering to reduce flicker, applying the same styles
 * to itself and to its two panels.
 */
using System.Reflection;
using System.Windows.Forms;

namespace SelriVel.Tools.SearchUI.Classes
{
    public class NonFlickerSplitContainer : SplitContainer
    {
        public NonFlickerSplitContainer() : base()
        {
            this.SetStyle
                (ControlStyles.UserPaint |
                 ControlStyles.AllPaintingInWmPaint |
                 ControlStyles.OptimizedDoubleBuffer,
                 true);

            // SetStyle is protected on Control, so it is reached by reflection to call it on
            // Panel1 and Panel2.
            MethodInfo mi = typeof(Control).GetMethod("SetStyle",
                BindingFlags.Instance | BindingFlags.NonPublic);

            object[] args = {
                ControlStyles.UserPaint |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer, true};

            mi.Invoke(this.Panel1, args);
            mi.Invoke(this.Panel2, args);
        }
    }
}

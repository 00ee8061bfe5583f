/*
 * Shows an alert as a modal message box and returns the button the user pressed. Choice YESNO and
 * OkCancel pick those button sets and any other value gives OK alone; IconType ERROR, Stop,
 * WARNING and QUESTION pick the matching icon and any other value gives Information.
 */
using System.Windows.Forms;

namespace SysFramework.Tools
{
    /// <summary>
    /// Message alerts of the search control, shown as a message box.
    /// </summary>
    public static class SysUtil
    {
        public static DialogResult ShowAlert(string caption, string text, Choice choice, IconType icon)
        {
            MessageBoxButtons buttons = MessageBoxButtons.OK;
            if (choice == Choice.YESNO)
                buttons = MessageBoxButtons.YesNo;
            else if (choice == Choice.OkCancel)
                buttons = MessageBoxButtons.OKCancel;

            MessageBoxIcon boxIcon = MessageBoxIcon.Information;
            if (icon == IconType.ERROR)
                boxIcon = MessageBoxIcon.Error;
            else if (icon == IconType.Stop)
                boxIcon = MessageBoxIcon.Stop;
            else if (icon == IconType.WARNING)
                boxIcon = MessageBoxIcon.Warning;
            else if (icon == IconType.QUESTION)
                boxIcon = MessageBoxIcon.Question;

            // MessageBox.Show takes the text before the caption, the reverse of this method's
            // parameter order.
            return MessageBox.Show(text, caption, buttons, boxIcon);
        }
    }
}

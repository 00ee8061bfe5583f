/*
 * WinForms subclasses used as widgets, a helper that lets a panel or label drag its form, and a
 * logger that writes errors to log4net. FormMover subscribes to a control's mouse events and keeps
 * its drag state in those handlers, so nothing else has to hold it. SysPanel and SysLabel create
 * one when their Movable property is switched on.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SysFramework.Tools
{
    /// <summary>
    /// Lets a control drag its form: a press of the left button and a move shift the form by the
    /// distance moved. Used by the widgets' Movable property.
    /// </summary>
    internal class FormMover
    {
        Point m_start;
        bool m_dragging;

        internal FormMover(Control control)
        {
            control.MouseDown += (s, e) => { if (e.Button == MouseButtons.Left) { m_dragging = true; m_start = e.Location; } };
            control.MouseUp += (s, e) => m_dragging = false;
            control.MouseMove += (s, e) =>
            {
                Form form = control.FindForm();
                // The form moves by the pointer's offset from the press point; because the control
                // moves with the form, the pointer is back at m_start afterwards, so m_start is
                // never updated. Example: press at (10,10), move to (15,12), and the form shifts
                // by (5,2).
                if (m_dragging && form != null)
                    form.Location = new Point(form.Left + e.X - m_start.X, form.Top + e.Y - m_start.Y);
            };
        }
    }
}

namespace SysFramework.Tools.SysForm
{
    public class SysForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Static, so one logger instance is shared by every form.
        /// </summary>
        public static Logger.ExceptionLogger m_objLogFile = new Logger.ExceptionLogger();
    }
}

namespace SysFramework.Tools.SysPanel
{
    public class SysPanel : Panel
    {
        public enum MyEnum { Default }

        bool m_movable;

        public MyEnum PanelBorderColor { get; set; }
        public bool IsCurledEdge { get; set; }

        /// <summary>
        /// Public switch for the protected Control.DoubleBuffered flag.
        /// </summary>
        public bool DoubleBuffer
        {
            get { return DoubleBuffered; }
            set { DoubleBuffered = value; }
        }

        public bool Movable
        {
            get { return m_movable; }
            set
            {
                // A mover is created only when Movable changes from false to true, so setting true
                // again does not add a second set of handlers.
                if (value && !m_movable)
                    new FormMover(this);
                m_movable = value;
            }
        }
    }
}

namespace SysFramework.Tools.SysLabel
{
    public class SysLabel : Label
    {
        bool m_movable;

        public bool Movable
        {
            get { return m_movable; }
            set
            {
                if (value && !m_movable)
                    new FormMover(this);
                m_movable = value;
            }
        }
    }
}

namespace SysFramework.Tools.SysButton
{
    public class SysButton : Button
    {
    }

    /// <summary>
    /// Same class as SysFramework.Tools.SysLabel.SysLabel, Movable included, under this namespace.
    /// </summary>
    public class SysLabel : SysFramework.Tools.SysLabel.SysLabel
    {
    }
}

namespace SysFramework.Tools.SysDataGridView
{
    public class SysDataGridView : DataGridView
    {
        public int PagingSize { get; set; }
    }
}

namespace SysFramework.Tools.SysPictureBox
{
    public class SysPictureBox : PictureBox
    {
    }
}

namespace Logger
{
    /// <summary>
    /// Writes an error to the program's log4net log.
    /// </summary>
    public class ExceptionLogger
    {
        public void LogError(string className, string methodName, Exception ex)
        {
            log4net.LogManager.GetLogger("").Error(className + " -> " + methodName + "()", ex);
        }
    }
}

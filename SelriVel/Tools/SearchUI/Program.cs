using System;
using System.Windows.Forms;

namespace SelriVel.Tools.SearchUI
{
    static partial class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            // Must run before the first window is created, or it throws.
            Application.SetCompatibleTextRenderingDefault(false);
            Start(args);
        }

        /// <summary>
        /// Indexes the mail folder and shows the search window (Program.Start.cs, built with the UI).
        /// </summary>
        static partial void Start(string[] args);
    }
}

/*
 * Starts the application by creating the shared Common object and exception log and showing a
 * borderless splash form. Main then loads the presentation library while the splash is visible.
 * Only after loading does the splash hide and Main's message loop start.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SELVARIA.AuthorPoint.APException;

namespace SELVARIA.AuthorPoint.Lite
{
    static class Program
    {
        /// <summary>
        /// Starts aP Lite: shows the splash screen while the library loads, then runs the main window.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Common commonFields = new Common();
            AuthorPointException exceptionLog = new AuthorPointException();
            Form splashScreen = CreateSplashScreen();
            splashScreen.Show();
            // The message loop has not started yet, so DoEvents handles pending messages to paint
            // the splash before the long, blocking library load.
            Application.DoEvents();
            Main mainWindow = new Main(splashScreen, commonFields, exceptionLog);
            mainWindow.LoadPresentations();
            // The splash is hidden, not closed or disposed; Main was given a reference to it.
            splashScreen.Hide();
            Application.Run(mainWindow);
        }

        private static Form CreateSplashScreen()
        {
            // A centered, borderless form of 360 by 160 client pixels that stays out of the
            // taskbar, with one label docked to fill it.
            Form splashScreen = new Form();
            Label productLabel = new Label();
            productLabel.Text = "authorPOINT Lite\r\nLoading presentations...";
            productLabel.Font = new Font(FontFamily.GenericSansSerif, 14, FontStyle.Bold);
            productLabel.TextAlign = ContentAlignment.MiddleCenter;
            productLabel.Dock = DockStyle.Fill;
            splashScreen.Controls.Add(productLabel);
            splashScreen.FormBorderStyle = FormBorderStyle.None;
            splashScreen.StartPosition = FormStartPosition.CenterScreen;
            splashScreen.ShowInTaskbar = false;
            splashScreen.ClientSize = new Size(360, 160);
            return splashScreen;
        }
    }
}

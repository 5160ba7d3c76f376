/*
 * Drives the Connect add-in the way its host does. Each test builds a host application of a given
 * version, with or without a presentation file, connects it through Load, and then calls ribbon
 * callbacks with an empty RibbonButton or executes command-bar buttons. Started reads /proc to
 * find the processes Connect launches. StartedOnce waits for one start and its window, repeats the
 * command, checks that no second process appeared, and then kills the process. Windows and Dialogs
 * close or answer whatever the add-in opens while they exist, so they are created before the call
 * that opens a window and disposed after it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using authorPOINT;
using Extensibility;
using Microsoft.Office.Core;
using Microsoft.Win32;
using Xunit;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace SELVARIA.AuthorPoint.Lite.Tests
{
    /// <summary>The add-in, driven as its host drives it: connect, then ribbon callbacks or command-bar clicks.</summary>
    public class AddinTests
    {
        /// <summary>
        /// The one control object passed to every ribbon callback here; RibbonButton adds no
        /// members to IRibbonControl.
        /// </summary>
        private static readonly RibbonButton Button = new RibbonButton();

        /// <summary>
        /// Repeats the host's startup order, OnConnection in startup mode and then
        /// OnStartupComplete, with an empty object array passed by reference. Each call makes a new
        /// Connect, so a test can load the add-in twice on the same host.
        /// </summary>
        private static Connect Load(PowerPoint.Application host)
        {
            Array custom = new object[0];
            Connect connect = new Connect();
            connect.OnConnection(host, ext_ConnectMode.ext_cm_Startup, null, ref custom);
            connect.OnStartupComplete(ref custom);
            return connect;
        }

        /// <summary>
        /// A null file gives a presentation whose Path is "", which the send tests treat as an
        /// unsaved presentation.
        /// </summary>
        private static PowerPoint.Application Host(string version, string file)
        {
            return new PowerPoint.Application(version, new PowerPoint.Presentation(file));
        }

        private static string Deck(string name)
        {
            // The folder name holds a space and a fresh GUID, so every call gets its own folder
            // and the paths passed on to programs contain a space. The file holds only text, not a
            // real presentation.
            string deck = Path.Combine(Path.GetTempPath(), "decks " + Guid.NewGuid().ToString("N"), name);
            Directory.CreateDirectory(Path.GetDirectoryName(deck));
            File.WriteAllText(deck, "presentation");
            return deck;
        }

        /// <summary>The arguments of the running processes of a program, by id (Connect keeps no Process: /proc tells).</summary>
        private static Dictionary<int, string> Started(string program)
        {
            Dictionary<int, string> started = new Dictionary<int, string>();
            foreach (string folder in Directory.GetDirectories("/proc"))
            {
                int id;
                string[] command;
                // A process can end between listing /proc and reading its cmdline; such folders
                // are skipped.
                try { command = File.ReadAllText(folder + "/cmdline").Split('\0'); }
                catch (IOException) { continue; }
                // The program is matched against the whole argument, so it must be the exact path
                // the add-in started.
                int at = Array.IndexOf(command, program);
                // cmdline is NUL-separated and ends with a NUL, so Split leaves a trailing empty
                // entry that the count drops. For example, "mono\0/x/a.exe\0p\0q\0" splits into 5
                // entries; with the program at index 1, the count is 5-1-2=2 and the result is
                // "p|q". With no arguments the result is "". Folders with non-numeric names are
                // skipped by TryParse.
                if (at >= 0 && int.TryParse(Path.GetFileName(folder), out id)) started[id] = string.Join("|", command, at + 1, command.Length - at - 2);
            }
            return started;
        }

        /// <summary>
        /// The class name is passed as int 0, a null pointer, so the window is matched by its title
        /// alone; the result is non-zero when such a window exists.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int FindWindow(int lpClassName, string lpWindowName);

        /// <summary>
        /// Waits for one start of the program and for its window; the same command made again while
        /// that window is open starts nothing more. Ends the program and returns its arguments.
        /// </summary>
        private static string StartedOnce(string program, string window, Action again)
        {
            // Waits until exactly one process of the program runs and its window is up.
            Harness.WaitUntil(() => Started(program).Count == 1 && FindWindow(0, window) != 0);
            again();
            // Gives a duplicate start two seconds to appear before Assert.Single checks that there
            // is still only one process.
            Harness.Pump(2000);
            KeyValuePair<int, string> process = Assert.Single(Started(program));
            // Killed so that later tests start without a running copy.
            System.Diagnostics.Process.GetProcessById(process.Key).Kill();
            return process.Value;
        }

        [Fact]
        public void RibbonCallbacksExistAndTheUpgradeGroupShowsWhileTheAddinKeyIsAbsent()
        {
            Harness.ClearUserData();
            PowerPoint.Application host = Host("16.0", null);
            Connect connect = Load(host);
            XmlDocument markup = new XmlDocument();
            // 18 callback attributes are expected. GetMethod without binding flags finds only
            // public methods, so each callback must be a public method of Connect.
            markup.LoadXml(((IRibbonExtensibility)connect).GetCustomUI("Microsoft.PowerPoint.Presentation"));
            XmlNodeList callbacks = markup.SelectNodes("//@onLoad|//@loadImage|//@onAction|//@onChange|//@getVisible");
            Assert.Equal(18, callbacks.Count);
            foreach (XmlAttribute callback in callbacks) Assert.NotNull(typeof(Connect).GetMethod(callback.Value));
            // A version 16.0 host gets the ribbon and no menu-bar controls.
            Assert.Empty(host.CommandBars.ActiveMenuBar.Controls);
            Assert.True(connect.ShowUpgrade(Button));
            string addinKey = "Software\\Microsoft\\Office\\PowerPoint\\Addins\\selriRelPPT.Connect";
            // With the add-in key present under the machine hive, a fresh load hides the upgrade
            // group. The finally block deletes the key even when the assertion fails.
            Registry.LocalMachine.CreateSubKey(addinKey).Close();
            try
            {
                Assert.False(Load(host).ShowUpgrade(Button));
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(addinKey);
            }
        }

        [Fact]
        public void OlderHostGetsAWiredToolbarAndMenuAndUnloadingRemovesTheToolbar()
        {
            Harness.ClearUserData();
            PowerPoint.Application host = Host("11.0", null);
            Connect connect = Load(host);
            CommandBar toolbar = host.CommandBars["authorPOINT Lite"];
            Assert.True(toolbar.Visible);
            // A version 11.0 host gets a visible toolbar with 3 controls and one popup menu with
            // 11 controls.
            Assert.Equal(3, toolbar.Controls.Cast<object>().Count());
            CommandBarPopup menu = host.CommandBars.ActiveMenuBar.Controls.Cast<CommandBarPopup>().Single();
            Assert.Equal("authorPOINT Lite", menu.Caption);
            Assert.Equal(11, menu.Controls.Cast<object>().Count());
            foreach (FieldInfo field in typeof(Connect).GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
            {
                if (field.FieldType != typeof(CommandBarButton)) continue;
                Delegate click = Harness.Get<Delegate>(field.GetValue(connect), "Click");
                // Each toolbar button must share the menu's handler. For example, the field
                // sendToAPLiteToolbar must have the Click handler sendToAPLiteMenu_Click.
                Assert.Equal(field.Name.Replace("Toolbar", "Menu") + "_Click", click.Method.Name);
            }
            using (Dialogs dialogs = new Dialogs(DialogResult.No))
            {
                // No presentation is open, so sending asks for a save first; No ends the call.
                Harness.Get<CommandBarButton>(connect, "sendToAPLiteToolbar").Execute();
                Assert.Contains("in order to send it", dialogs.Last);
            }

            CommandBar tools = host.CommandBars.Add("Tools");
            foreach (string entry in new string[] { "authorPOINT Lite/ChangeView", "authorPOINT Lite/Convert", "Macro/ChangeView" })
            {
                CommandBarControl control = tools.Controls.Add(MsoControlType.msoControlButton);
                control.Caption = entry.Split('/')[0];
                control.OnAction = entry.Split('/')[1];
            }
            // Of the three Tools-bar controls, only the one captioned "authorPOINT Lite" with the
            // action ChangeView is removed. A matching caption or a matching action alone is kept.
            connect.AutoExit();
            Assert.Equal(new string[] { "authorPOINT Lite/Convert", "Macro/ChangeView" }, tools.Controls.Cast<CommandBarControl>().Select(control => control.Caption + "/" + control.OnAction));

            Array custom = new object[0];
            // After a user-closed disconnection the toolbar is gone, and indexing a missing bar
            // throws ArgumentException.
            connect.OnDisconnection(ext_DisconnectMode.ext_dm_UserClosed, ref custom);
            Assert.Throws<ArgumentException>(() => host.CommandBars["authorPOINT Lite"]);
        }

        [Fact]
        public void SendToApLiteConvertsThePresentationIntoTheLibraryOnceAndAsksToSaveAnUnsavedOne()
        {
            Harness.ClearUserData();
            string deck = Deck("deck one.ppt");
            string folder = Path.GetDirectoryName(deck), converter = Path.Combine(new Common().ProductInstallPath, "SendToaPLite.exe");
            Connect sender = Load(Host("16.0", deck));
            sender.SendToApLite(Button);
            // The converter receives the folder and file name joined with a backslash as its only
            // argument. Inside StartedOnce, the second send waits until the library lists project
            // "deck one", so it is made while the import window is still open and must start
            // nothing more.
            Assert.Equal(folder + "\\deck one.ppt", StartedOnce(converter, "Send to authorPOINT Lite", delegate
            {
                string library = new Common().ProjectsSolutionPath;
                Harness.WaitUntil(() => File.Exists(library) && File.ReadAllText(library).Contains("<project name=\"deck one\""));
                sender.SendToApLite(Button);
            }));

            PowerPoint.Application host = Host("11.0", null);
            Connect connect = Load(host);
            // The first question gets No and the second Yes. Windows answers the save dialog with
            // saved.ppt, and the converter is then started with that file.
            using (Dialogs dialogs = new Dialogs(DialogResult.No, DialogResult.Yes))
            using (Windows windows = new Windows(Path.Combine(folder, "saved.ppt")))
            {
                connect.SendToApLite(Button);
                Assert.Contains("Please save the PowerPoint file in order to send it.", dialogs.Last);
                // Answering No leaves the presentation unsaved.
                Assert.Equal("", host.ActivePresentation.Path);
                connect.SendToApLite(Button);
                // A version 11.0 host offers only the .ppt and .pps types.
                Assert.Equal(new string[] { "SaveFileDialog PowerPoint Files|*.ppt;*.pps" }, windows.Opened);
            }
            Assert.Equal(folder + "\\saved.ppt", StartedOnce(converter, "Send to authorPOINT Lite", delegate { }));
            using (new Dialogs(DialogResult.Yes))
            using (Windows windows = new Windows(null))
            {
                // A version 12.0 host also offers .pptx and .ppsx; Windows(null) cancels the
                // dialog.
                Load(Host("12.0", null)).SendToApLite(Button);
                Assert.Equal(new string[] { "SaveFileDialog PowerPoint Files|*.ppt;*.pps;*.pptx;*.ppsx" }, windows.Opened);
            }
        }

        [Fact]
        public void OpenApLiteStartsItFromTheInstallFolder()
        {
            Harness.ClearUserData();
            Connect connect = Load(Host("16.0", null));
            connect.OpenAPLite(Button);
            // aPLite.exe is started with no arguments, and a second call while its window is open
            // starts nothing more.
            Assert.Equal("", StartedOnce(Path.Combine(new Common().ProductInstallPath, "aPLite.exe"), "authorPOINT Lite", () => connect.OpenAPLite(Button)));
        }

        [Fact]
        public void ShareOnlineRefusesPptxAndUploadsAPptAfterSignIn()
        {
            Harness.ClearUserData();
            using (Dialogs dialogs = new Dialogs())
            {
                // A .pptx presentation is refused with a message before any window opens.
                Load(Host("16.0", Deck("deck.pptx"))).ShareOnline(Button);
                Assert.Contains("does not allow sharing of PowerPoint files \r\n with .pptx or .ppsx extensions", dialogs.Last);
            }
            string deck = Deck("deck.ppt");
            Connect connect = Load(Host("16.0", deck));
            using (StandInServers servers = Harness.StartServers())
            {
                connect.ShareOnline(Button);
                Form window = ShareTests.Window();
                // The add-in keeps the presentation path joined with a backslash.
                Assert.Equal(Path.GetDirectoryName(deck) + "\\deck.ppt", Harness.Get<string>(connect, "powerPointfilePath"));
                Assert.True(Harness.Get<Panel>(window, "signInPanel").Visible);
                // Sign-in runs through the share window's own controls on that window's thread.
                ShareTests.OnWindow(window, delegate
                {
                    Harness.Get<ComboBox>(window, "userComboBox").Text = "ann@example.com";
                    Harness.Get<TextBox>(window, "passwordTextBox").Text = "ann-secret";
                    Harness.Get<Button>(window, "signInButton").PerformClick();
                });
                TextBox link = Harness.Get<TextBox>(window, "linkTextBox");
                ShareTests.UploadAndClose(window);
                // The returned link points at the site's Presentation path, and exactly one .ppt
                // file is stored for that site.
                Assert.StartsWith("http://www.authorstream.com/Presentation/", link.Text);
                Assert.Single(Directory.GetFiles(Path.Combine(servers.Store, "www.authorstream.com"), "*.ppt"));
            }
        }

        [Fact]
        public void SettingsAboutCustomerExperienceAndUpdatesOpenTheirWindows()
        {
            Harness.ClearUserData();
            Connect connect = Load(Host("16.0", null));
            using (Windows windows = new Windows(null))
            {
                connect.SetOptions(Button);
                connect.ShowAccountSettings(Button);
                connect.ShowAbout(Button);
                connect.ShowCustomerExperience(Button);
                // Windows records the class name and, for Options, the selected tab: SetOptions
                // opens tab 2 and ShowAccountSettings opens tab 1.
                Assert.Equal(new string[] { "Options 2", "Options 1", "AboutUs", "CustomerInfo" }, windows.Opened);
            }
            using (Harness.StartServers())
            using (Dialogs dialogs = new Dialogs())
            {
                connect.CheckForUpdates(Button);
                // The update check reports later through a message box, so the test waits for one.
                Harness.WaitUntil(() => dialogs.Last != "");
                Assert.Equal("Updates: You are using latest version of aP Lite.", dialogs.Last);
            }
        }
    }

    internal class RibbonButton : IRibbonControl
    {
    }

    /// <summary>
    /// Closes each window that opens meanwhile (message boxes are Dialogs' part) and keeps its class
    /// name; a save dialog is kept with its filter and answered with the given file, or cancelled.
    /// </summary>
    internal class Windows : IDisposable
    {
        /// <summary>
        /// Forms already open at construction are never touched. Each handled form is added to this
        /// list, so it is handled only once.
        /// </summary>
        private readonly List<Form> before = Harness.OpenForms();
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread, so forms are handled only while that
        /// thread pumps messages, for example during Harness.Pump or a modal loop.
        /// </summary>
        private readonly Timer timer = new Timer();
        public readonly List<string> Opened = new List<string>();

        public Windows(string saveAs)
        {
            timer.Interval = 50;
            timer.Tick += delegate { CloseNew(saveAs); };
            timer.Start();
        }

        private void CloseNew(string saveAs)
        {
            foreach (Form form in Harness.OpenForms())
            {
                // Message boxes are left to Dialogs.
                if (!form.Visible || before.Contains(form) || form.GetType().Name == "MessageBoxForm") continue;
                before.Add(form);
                if (form.GetType().Name != "DialogForm")
                {
                    Opened.Add(form.GetType().Name + (form is Options ? " " + Harness.Get<TabControl>(form, "panelsTabControl").SelectedIndex : ""));
                    // The close is queued with BeginInvoke, so it runs on a later message rather
                    // than inside this tick.
                    form.BeginInvoke(new MethodInvoker(form.Close));
                    continue;
                }
                // A DialogForm hosts a file dialog, which is reached through its owner field to
                // read the filter and fill in the answer.
                FileDialog dialog = (FileDialog)Harness.Get<CommonDialog>(form, "owner");
                Opened.Add(dialog.GetType().Name + " " + dialog.Filter);
                ((ComboBox)Field("fileNameComboBox").GetValue(dialog)).Text = saveAs;
                ((Button)Field(saveAs == null ? "cancelButton" : "openSaveButton").GetValue(dialog)).PerformClick();
            }
        }

        /// <summary>A control of Mono's file dialog (on FileDialog, out of Harness.Get's reach).</summary>
        private static FieldInfo Field(string name)
        {
            // Looked up on FileDialog itself, because a derived type does not return the private
            // fields of its base class.
            return typeof(FileDialog).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
        }

        public void Dispose()
        {
            // After Dispose nothing more is closed or answered; Opened keeps what was recorded.
            timer.Dispose();
        }
    }
}

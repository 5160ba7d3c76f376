/*
 * Drives the Lite main window through its Options dialog, Quick Start window, update checks, About
 * and customer-experience windows and Help menu, then asserts on saved settings, window placement
 * and the urls passed to Process.Start. Each test starts from Fresh, which wipes user data, writes
 * settings and starts Main once its start-up update check has finished. Saved settings are read
 * back through a new Config or by restarting Main. Modal windows block the click that opens them,
 * so WhenShown arms a timer before the click and acts on the window from inside its modal loop.
 * Started points each url at a logging script so that Process.Start calls can be counted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SELVARIA.AuthorPoint.Common;
using Xunit;

namespace SELVARIA.AuthorPoint.Lite.Tests
{
    /// <summary>Options, quick start, updates, About, customer experience and the Help links.</summary>
    public class OptionsTests
    {
        /// <summary>Starts on new user data: a presentation or none, settings (key, value, ...; quick start off).</summary>
        private static Main Fresh(bool presentation, params string[] settings)
        {
            // Wiping first keeps config, profiles and presentations from earlier tests out of this
            // one.
            Harness.ClearUserData();
            if (presentation) Harness.AddPresentation("deck", 1, new DateTime(2026, 1, 1));
            Config config = new Config();
            // Quick Start is turned off before the caller's pairs are written, so a caller that
            // passes showQuickStart True, as the Quick Start tests do, turns it back on.
            config.SetConfigSettings("showQuickStart", "False");
            // settings is read as key/value pairs and needs an even count: for {a, x, b, y}, key
            // takes 0 and then 2, writing a=x and then b=y.
            for (int key = 0; key < settings.Length; key += 2) config.SetConfigSettings(settings[key], settings[key + 1]);
            return Start();
        }

        /// <summary>Starts Main and waits for its update check at start to end.</summary>
        private static Main Start()
        {
            Main main = Harness.StartMain();
            // The start-up update check runs on this BackgroundWorker. Waiting for IsBusy to clear
            // keeps its result, and any dialog it raises, out of the middle of the test.
            Harness.WaitUntil(() => !Harness.Get<BackgroundWorker>(main, "backgroundWorkerObject").IsBusy);
            return main;
        }

        /// <summary>Runs act in the window titled title once it shows (for modal windows).</summary>
        private static void WhenShown(string title, Action<Form> act)
        {
            // A Windows Forms Timer ticks on the UI thread, so it keeps firing inside the modal
            // loop that ShowDialog runs while the opening click is blocked.
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                Form window = Harness.FindForm(title);
                // The window is not shown yet, so polling goes on every 50 ms.
                if (window == null) return;
                // The timer is disposed before act runs, so a later tick cannot run act again
                // while act is still pumping messages, for example while it opens another dialog.
                timer.Dispose();
                act(window);
            };
            // The timer must be started before the click that shows the window, because that click
            // does not return until the modal window closes.
            timer.Start();
        }

        /// <summary>Clicks a button, radio button or check box of a window, by its field.</summary>
        private static void Press(object window, string control)
        {
            // Calling OnClick directly works for Button, RadioButton and CheckBox alike. On a
            // check box it flips Checked, and on a radio button it checks it.
            Harness.Call(Harness.Get<Control>(window, control), "OnClick", EventArgs.Empty);
        }

        /// <summary>Opens Options from Main's menu, turns to the panel and runs act in it.</summary>
        private static void InOptions(Main main, int panel, Action<Form> act)
        {
            // The handler is armed first. The menu click below opens Options modally and only
            // returns after act has closed it.
            WhenShown("Options", delegate (Form options)
            {
                // The tests use panel 0 for presenter profiles, 1 for stored accounts, and 2 for
                // the sharing platform and the update check.
                Harness.Get<TabControl>(options, "panelsTabControl").SelectedIndex = panel;
                act(options);
            });
            Harness.Click(main, "optionsToolStripMenuItem");
        }

        private static Form QuickStart()
        {
            // Quick Start appears some time after Main starts, so it is polled for. The second
            // FindForm returns the window that was found.
            Harness.WaitUntil(() => Harness.FindForm("Quick Start") != null);
            return Harness.FindForm("Quick Start");
        }

        /// <summary>
        /// Mono's Process.Start(url) first looks for a program of that name in the current folder: runs
        /// click in a folder where each url names one that logs its name; returns the urls started.
        /// </summary>
        private static string[] Started(string[] urls, Action click)
        {
            // A fresh folder for each call keeps scripts and log lines from earlier calls from
            // being counted.
            string folder = Path.Combine(Path.GetTempPath(), "aplite-urls-" + Guid.NewGuid().ToString("N"));
            string log = Path.Combine(folder, "started.txt");
            Directory.CreateDirectory(folder);
            // The shell makes them: under MONO_IOMAP, names differing only in case would meet.
            File.WriteAllText(folder + "/make", "cd ${0%/*}; for url; do mkdir -p \"${url%/*}\"; printf '#!/bin/sh\\necho \"$0\" >>" + log + "' >\"$url\"; chmod +x \"$url\"; done");
            // Each url is quoted separately on the sh command line, and WaitForExit ensures every
            // script exists before the click.
            Process.Start("/bin/sh", folder + "/make \"" + string.Join("\" \"", urls) + "\"").WaitForExit();
            string current = Environment.CurrentDirectory;
            // Process.Start resolves the url against the current folder. The folder is therefore
            // switched here and restored in finally, even if click or the wait throws.
            Environment.CurrentDirectory = folder;
            try
            {
                click();
                // Each run writes one line, so the wait lasts until there is one line per url.
                Harness.WaitUntil(() => File.Exists(log) && File.ReadAllLines(log).Length == urls.Length);
            }
            finally
            {
                Environment.CurrentDirectory = current;
            }
            List<string> started = new List<string>(File.ReadAllLines(log));
            // Each url maps to itself if its full path is in the log, and otherwise to null.
            // Remove consumes one line per match, so a url listed twice needs two runs. If urls is
            // {a, a} and only a ran twice, the result is {a, a}.
            return Array.ConvertAll(urls, delegate (string url) { return started.Remove(folder + "/" + url) ? url : null; });
        }

        [Fact]
        public void ProfileAddedInOptionsReachesCommonAndThePresentationPane()
        {
            Main main = Fresh(false);
            StringWriter console = new StringWriter();
            TextWriter standardOut = Console.Out;
            // Console output is captured while Options is open. The empty-output assert below then
            // shows that closing Options wrote nothing.
            Console.SetOut(console);
            InOptions(main, 0, delegate (Form options)
            {
                Harness.Get<TextBox>(options, "profileNameTextBox").Text = "Trainer";
                Harness.Get<TextBox>(options, "presenterNameTextBox").Text = "Ann Lee";
                Press(options, "saveProfileButton");
                // OK closes the dialog, which lets the menu click in InOptions return.
                Press(options, "okButton");
            });
            Console.SetOut(standardOut);
            // The profile is looked up by name in Main's Common. The cast fails if that entry is
            // not a PresenterProfile.
            Common.PresenterProfile profile = (Common.PresenterProfile)Harness.Get<Common>(main, "commonFields").PresenterProfiles["Trainer"];
            Assert.Equal("Ann Lee", profile.presenterName);
            Assert.True(Harness.Get<Options>(main, "optionsObject").ProfileHasChanged);
            // optionsObject_FormClosed handed the window to the pane without an error.
            Assert.Equal("", console.ToString());
            main.Close();
        }

        [Fact]
        public void WiZiQChosenInOptionsIsWhereUploadAndShareGoes()
        {
            Main main = Fresh(true);
            // Panel 2 holds the sharing platform choice.
            InOptions(main, 2, delegate (Form options)
            {
                Press(options, "wiziqRadioButton");
                Press(options, "okButton");
            });
            // A fresh Config reads back what OK saved.
            Assert.Equal("WiZiQ", new Config().GetConfigSettings("sharingPlatform"));
            Harness.Click(main, "uploadAndShareToolStripButton");
            // With no stored user, Upload and Share shows the sign-in strip, and the server it
            // preselects is the platform chosen above.
            Harness.WaitUntil(() => Harness.Get<ToolStrip>(main, "loginToolStrip").Visible);
            Assert.Equal("WiZiQ", Harness.Get<string>(main, "currentSelectedServer"));
            main.Close();
        }

        [Fact]
        public void UpdateCheckTurnedOffChecksNothingAtTheNextStart()
        {
            // The servers stay up for both starts, so the first start's check can reach them. They
            // stop when the using block ends.
            using (Harness.StartServers())
            {
                Main main = Fresh(false);
                Assert.True(Harness.Get<aGAlert>(main, "updatesAlert").IsConnectedToInternet);
                InOptions(main, 2, delegate (Form options)
                {
                    // The check box is flipped from its fresh-data state, the state under which
                    // the first start did check.
                    Press(options, "updatesCheckBox");
                    Press(options, "okButton");
                });
                main.Close();
                main = Start();
                // The servers are still running, so the alert reading not connected shows that the
                // second start made no check.
                Assert.False(Harness.Get<aGAlert>(main, "updatesAlert").IsConnectedToInternet);
                main.Close();
            }
        }

        [Fact]
        public void AccountSettingsChooseTheDefaultAndRemoveAStoredUser()
        {
            Main main = Fresh(false, "aSUsersList", "a@example.org,b@example.org", "defaultAsUser", "b@example.org", "b@example.org_AS", "secret");
            InOptions(main, 1, delegate (Form options)
            {
                ListBox users = Harness.Get<ListBox>(options, "usersListBox");
                users.SelectedItem = "a@example.org";
                Press(options, "defaultUserButton");
                users.SelectedItem = "b@example.org";
                Press(options, "removeUserButton");
                // The window is closed rather than confirmed with OK, so both button actions must
                // already have been saved.
                options.Close();
            });
            Config config = new Config();
            // After removal, b is gone from the list and its password key reads empty. a was made
            // default before b was removed, and it stays default.
            Assert.Equal("a@example.org", config.GetConfigSettings("aSUsersList"));
            Assert.Equal("a@example.org", config.GetConfigSettings("defaultAsUser"));
            Assert.Equal("", config.GetConfigSettings("b@example.org_AS"));
            main.Close();
        }

        [Fact]
        public void QuickStartImportAndOptionsOpenTheirWindows()
        {
            Main main = Fresh(true, "showQuickStart", "True");
            // Press returns while Import is still opening, so its window is waited for instead of
            // being handled through WhenShown.
            Press(QuickStart(), "importButton");
            Harness.WaitUntil(() => Harness.FindForm("Import") != null);
            main.Close();
            // A restart brings up a new Quick Start for the second button.
            main = Start();
            bool opened = false;
            // Options is modal, so the handler is armed before the press, and opened is already
            // set by the time Press returns.
            WhenShown("Options", delegate (Form options) { opened = true; options.Close(); });
            Press(QuickStart(), "optionsButton");
            Assert.True(opened);
            main.Close();
        }

        [Fact]
        public void QuickStartUploadGoesToUploadAndShareOrSaysTheLibraryIsEmpty()
        {
            Main main = Fresh(true, "showQuickStart", "True");
            Press(QuickStart(), "uploadButton");
            // No stored user: the upload button's handler asks for a sign-in.
            Harness.WaitUntil(() => Harness.Get<ToolStrip>(main, "loginToolStrip").Visible);
            // Fresh data has no sharing platform saved, and the strip preselects this server name.
            Assert.Equal("authorSTREAM", Harness.Get<string>(main, "currentSelectedServer"));
            main.Close();
            main = Start();
            // Every message box is answered Yes here, so the delete goes through and the library,
            // which held one presentation, ends up empty.
            using (Dialogs dialogs = new Dialogs(DialogResult.Yes))
            {
                Harness.Click(main, "deleteToolStripButton");
                // Import is not open at this point. It only appears after the empty-library
                // message, as the wait after the using block checks.
                Assert.Null(Harness.FindForm("Import"));
                Press(QuickStart(), "uploadButton");
                Assert.Contains("There are no presentations to upload.", dialogs.Last);
            }
            Harness.WaitUntil(() => Harness.FindForm("Import") != null);
            main.Close();
        }

        [Fact]
        public void UntickedShowAtStartKeepsQuickStartAwayAtTheNextStart()
        {
            Main main = Fresh(true, "showQuickStart", "True");
            Form quickStart = QuickStart();
            // The box was ticked because showQuickStart was True, so pressing it unticks it.
            Press(quickStart, "showAtStartCheckBox");
            quickStart.Close();
            main.Close();
            main = Start();
            // Messages are pumped for 300 ms so that a Quick Start due to open would have had time
            // to show.
            Harness.Pump(300);
            Assert.Null(Harness.FindForm("Quick Start"));
            main.Close();
        }

        [Fact]
        public void CheckForUpdatesWithANewerVersionOpensTheAlertAtTheBottomRight()
        {
            Main main = Fresh(false);
            // The stand-in on a copy of its data, whose feed names a newer version.
            string data = Path.Combine(Path.GetTempPath(), "aplite-feed-" + Guid.NewGuid().ToString("N"));
            string stubs = Path.Combine(Path.GetDirectoryName(typeof(Harness).Assembly.Location), "../stubs/ShareServers/");
            Directory.CreateDirectory(data);
            File.WriteAllText(data + "/feed.xml", File.ReadAllText(stubs + "data/feed.xml").Replace("<version>1.0.0.0<", "<version>9.0.0.0<"));
            // The server is started on the port named in http_proxy, with FTP on the port after
            // it.
            int port = new Uri(Environment.GetEnvironmentVariable("http_proxy")).Port;
            Process server = Process.Start("/usr/bin/python3", stubs + "share_servers.py --port " + port + " --ftp-port " + (port + 1) + " --data " + data + " --store " + data);
            try
            {
                // A TCP connect is retried until it succeeds, so the click cannot race the
                // server's start.
                Harness.WaitUntil(delegate
                {
                    try { new System.Net.Sockets.TcpClient("127.0.0.1", port).Close(); return true; }
                    catch (System.Net.Sockets.SocketException) { return false; }
                });
                Harness.Click(main, "checkForUpdatesToolStripMenuItem");
                Harness.WaitUntil(() => Harness.FindForm("aP Lite Updates") != null);
            }
            finally
            {
                // The server is killed in finally, so a failed wait does not leave it running for
                // later tests.
                server.Kill();
            }
            Form alert = Harness.FindForm("aP Lite Updates");
            Rectangle screen = Screen.PrimaryScreen.WorkingArea;
            // The alert's bottom-right corner sits 5 px inside the working area and is raised by
            // the status strip's height. For a 1024x768 area and a 22 px strip, that gives right
            // 1019 and bottom 741.
            Assert.Equal(new Point(screen.Right - 5, screen.Bottom - Harness.Get<StatusStrip>(main, "statusStrip").Height - 5), new Point(alert.Right, alert.Bottom));
            Assert.Equal("A new version of aP Lite is available.", alert.Controls[0].Text);
            LinkLabel link = (LinkLabel)alert.Controls[1];
            string[] download = { "http://www.vendor.example/authorpoint-lite-free/download.aspx" };
            // The link click runs inside Started, so the download url runs a logging script
            // instead of its usual handler.
            Assert.Equal(download, Started(download, delegate { Harness.Call(link, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(link.Links[0])); }));
            main.Close();
        }

        [Fact]
        public void CheckForUpdatesSaysLatestVersionOrNotConnected()
        {
            Main main = Fresh(false);
            // Dialogs records the message boxes. The first check runs while the servers are up,
            // and the second runs after the inner using block has stopped them.
            using (Dialogs dialogs = new Dialogs())
            {
                using (Harness.StartServers())
                {
                    Harness.Click(main, "checkForUpdatesToolStripMenuItem");
                    Harness.WaitUntil(() => dialogs.Last.Contains("You are using latest version of aP Lite."));
                }
                Harness.Click(main, "checkForUpdatesToolStripMenuItem");
                Harness.WaitUntil(() => dialogs.Last.Contains("You are not connected to internet"));
            }
            main.Close();
        }

        [Fact]
        public void AboutAndCustomerExperienceOpenFromHelpAndTheChoiceIsKept()
        {
            Main main = Fresh(false);
            string about = "";
            WhenShown("About authorPOINT Lite", delegate (Form window) { about = window.Controls[0].Text; window.Close(); });
            Harness.Click(main, "aboutAPLiteToolStripMenuItem");
            // The label's two lines are separated by \r\n.
            Assert.Equal("authorPOINT Lite\r\nVersion 1.0.0.0", about);
            WhenShown("Customer Experience Program", delegate (Form window)
            {
                Press(window, "joinRadioButton");
                Press(window, "okButton");
            });
            Harness.Click(main, "customerExperienceProgramToolStripMenuItem");
            main.Close();
            // The restart shows that the Join choice was saved, not just held by the closed
            // window.
            main = Start();
            bool joined = false;
            WhenShown("Customer Experience Program", delegate (Form window) { joined = Harness.Get<RadioButton>(window, "joinRadioButton").Checked; window.Close(); });
            Harness.Click(main, "customerExperienceProgramToolStripMenuItem");
            Assert.True(joined);
            main.Close();
        }

        [Fact]
        public void HelpAndUpgradeItemsPassTheirUrlsToProcessStart()
        {
            Main main = Fresh(false);
            // Items and urls share an index only for readability: Started checks that each url
            // ran, whatever order the clicks come in. The first and last urls differ only in the
            // case of one folder name, which is why Started makes its scripts through the shell.
            string[] items = { "installAuthorPOINTToolStripMenuItem", "whyAuthorPOINTToolStripMenuItem", "quickStartWithAuthorPOINTLiteToolStripMenuItem",
                "onlineHelpCenterToolStripMenuItem", "reportAProblemToolStripMenuItem", "upgradeToolStripMenuItem" };
            string[] urls = { "http://www.vendor.example/authorPoint/trialversion.htm", "http://www.vendor.example/authorPoint/index.htm",
                "http://www.vendor.example/authorpoint-lite-free/authorstream-powerpoint-presentation-samples.aspx?slidename=aP_Lite-54750-ap-lite-getting-started-product-training-manuals-ppt-powerpoint.xml",
                "http://www.vendor.example/authorpoint-lite-free/howto-convert-ppt-to-flash.aspx", "http://www.vendor.example/product-lite-free/support-contact.aspx",
                "http://www.vendor.example/authorpoint/trialversion.htm" };
            Assert.Equal(urls, Started(urls, delegate { foreach (string item in items) Harness.Click(main, item); }));
            main.Close();
        }
    }
}

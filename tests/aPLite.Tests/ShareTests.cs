/*
 * Tests Upload and Share from the main window: sign-in checks on the toolstrip, uploads of two
 * selected presentations to each site, clearing a link whose upload was deleted on the server,
 * signing in again when a stored password is refused, and behaviour when the servers are down.
 * Accounts are seeded directly into Config by KeepUser or typed into the strip by SignIn. Window
 * waits for the Upload and Share form to load, and OnWindow runs work on that form's thread.
 * Results are checked in the thumbnails' presentation info, in the project elements of the
 * solution XML read by Projects, and in the files the servers store.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using SELVARIA.AuthorPoint.Common;
using Xunit;

namespace SELVARIA.AuthorPoint.Lite.Tests
{
    /// <summary>Upload and Share to authorSTREAM and WiZiQ, against the stand-in servers.</summary>
    public class ShareTests
    {
        /// <summary>
        /// The flow panel's children are in display order, and later casts expect each one to be a
        /// PresentationThumbnail.
        /// </summary>
        private static Control.ControlCollection Thumbnails(Main main)
        {
            return Harness.Get<AGFlowLayoutPanel>(main, "presentationsFlowLayoutPanel").Controls;
        }

        private static XmlNodeList Projects()
        {
            XmlDocument solution = new XmlDocument();
            // The solution file is loaded fresh on each call, so it shows what the program last
            // wrote to disk.
            solution.Load(new Common().ProjectsSolutionPath);
            // There is one project element per presentation, and the tests index them as 0 and 1.
            return solution.SelectNodes("solution/project");
        }

        private static void KeepUser(string server, string user, string password)
        {
            Config config = new Config();
            // server is a key suffix: _AS selects the _AS site's keys and anything else the _WZ
            // site's keys. The user list is overwritten with this one user, and the password is
            // stored under user plus suffix, e.g. u_WZ for user u.
            config.SetConfigSettings(server == "_AS" ? "defaultAsUser" : "defaultWiziqUser", user);
            config.SetConfigSettings(server == "_AS" ? "aSUsersList" : "wiziqUsersList", user);
            config.SetConfigSettings(user + server, password);
        }

        /// <summary>Fills the sign-in strip and clicks Sign In.</summary>
        private static void SignIn(Main main, string server, string user, string password)
        {
            Harness.Get<ToolStripComboBox>(main, "servertoolStripComboBox").SelectedItem = server;
            Harness.Get<ToolStripTextBox>(main, "emailIDToolStripTextBox").Text = user;
            Harness.Get<ToolStripTextBox>(main, "pwdToolStripTextBox").Text = password;
            // The fields are filled in directly, then the button's click handler checks them.
            Harness.Click(main, "signInToolStripButton");
        }

        /// <summary>The Upload and Share window, which runs on a thread of its own, once it has loaded.</summary>
        internal static Form Window()
        {
            Form window = null;
            // The window counts as loaded once its category list has a selection or its sign-in
            // label has text. The refused-user test depends on the second case. The assignment
            // inside the lambda keeps the found form for the return.
            Harness.WaitUntil(() => (window = Harness.FindForm("Upload and Share")) != null
                && (Harness.Get<ComboBox>(window, "categoryComboBox").SelectedIndex >= 0 || Harness.Get<Label>(window, "signInLabel").Text != ""));
            return window;
        }

        internal static void OnWindow(Form window, Action action)
        {
            // Invoke runs action on the window's thread and blocks until it finishes. Exceptions
            // and failed asserts inside it are rethrown on the test thread.
            window.Invoke(new MethodInvoker(action));
        }

        /// <summary>Clicks the window's Upload and waits until it is done; then closes the window.</summary>
        internal static void UploadAndClose(Form window)
        {
            // PerformClick must run on the thread that owns the button.
            OnWindow(window, () => Harness.Get<Button>(window, "uploadButton").PerformClick());
            // The upload counts as done only when the bar is at its maximum and Upload is enabled
            // again. Both conditions are polled together.
            Harness.WaitUntil(() => Harness.Get<ProgressBar>(window, "uploadProgressBar").Value == Harness.Get<ProgressBar>(window, "uploadProgressBar").Maximum
                && Harness.Get<Button>(window, "uploadButton").Enabled);
            OnWindow(window, window.Close);
            Harness.WaitUntil(() => !window.Visible);
        }

        /// <summary>Selects the two presentations of the list (a click and a Ctrl-click).</summary>
        private static void SelectBoth(Main main)
        {
            // The first click selects one thumbnail. Ctrl is then reported as held through Main's
            // key-down, so the second click adds to the selection, and key-up releases Ctrl.
            Harness.Call(Thumbnails(main)[0], "OnClick", EventArgs.Empty);
            // The KeyData combines the ControlKey key with the Control modifier, the same pairing
            // a real Ctrl press reports.
            Harness.Call(main, "OnKeyDown", new KeyEventArgs(Keys.ControlKey | Keys.Control));
            Harness.Call(Thumbnails(main)[1], "OnClick", EventArgs.Empty);
            Harness.Call(main, "OnKeyUp", new KeyEventArgs(Keys.ControlKey));
        }

        /// <summary>Both presentations carry a link of the site, in the library and in the solution file.</summary>
        private static void AssertUploaded(Main main, string site, string id, string link)
        {
            foreach (PresentationThumbnail thumbnail in Thumbnails(main))
            {
                Common.PresenationsInfo presentation = thumbnail.GetPresentationInfo;
                // site picks the fields: a site containing authorstream uses the aS link and flag,
                // and any other site uses the WiZiQ ones.
                string presentationLink = site.Contains("authorstream") ? presentation.aSLink : presentation.wzLink;
                Assert.StartsWith(site, presentationLink);
                Assert.True(site.Contains("authorstream") ? presentation.isUploadedOnaS : presentation.isUploadedOnWiziq);
                Assert.Contains(site.Contains("authorstream") ? "aS" : "WiZiQ", Harness.Get<Label>(thumbnail, "statusLabel").Text);
                // The presentation titled first maps to project 0 and any other title to project
                // 1.
                XmlElement project = (XmlElement)Projects()[presentation.presentationTitle == "first" ? 0 : 1];
                Assert.Equal(presentationLink, project.GetAttribute(link));
                // The link must equal site, then the project's id attribute, then a slash. With id
                // 123, that is site followed by 123/.
                Assert.Equal(presentationLink, site + project.GetAttribute(id) + "/");
            }
        }

        [Fact]
        public void SignInStripRefusesBadAccountsAndKeepsTheRightOne()
        {
            Harness.ClearUserData();
            Harness.AddPresentation("first", 1, new DateTime(2026, 1, 1));
            using (Harness.StartServers())
            using (Dialogs dialogs = new Dialogs())
            {
                Main main = Harness.StartMain();
                Harness.Click(main, "uploadAndShareToolStripButton");
                Assert.True(Harness.Get<ToolStrip>(main, "loginToolStrip").Visible);
                // An empty e-mail, a password of a single space and an e-mail without @ each get
                // their own message. The space counts as no password.
                SignIn(main, "authorSTREAM", "", "ann-secret");
                Assert.Equal("Upload and Share: Enter your E-mail Id", dialogs.Last);
                SignIn(main, "authorSTREAM", "ann@example.com", " ");
                Assert.Equal("Upload and Share: Enter Password", dialogs.Last);
                SignIn(main, "authorSTREAM", "ann.example.com", "ann-secret");
                Assert.Equal("Upload and Share: Please enter a valid Login e-mail address", dialogs.Last);
                SignIn(main, "authorSTREAM", "ann@example.com", "wrong");
                // The wrong password is refused later, so its message is waited for, and no window
                // opens.
                Harness.WaitUntil(() => dialogs.Last.StartsWith("Invalid E-Mail Id/password: Please enter a valid E-mail Id and password as on authorSTREAM."));
                Assert.Null(Harness.FindForm("Upload and Share"));
                SignIn(main, "authorSTREAM", "ann@example.com", "ann-secret");
                Form window = Window();
                // Only the accepted account is stored, both as the default user and under its
                // password key.
                Assert.Equal("ann@example.com", new Config().GetConfigSettings("defaultAsUser"));
                Assert.Equal("ann-secret", new Config().GetConfigSettings("ann@example.com_AS"));
                // There are four messages in all: the three input checks and the refusal. The
                // successful sign-in adds none.
                Assert.Equal(4, dialogs.Seen.Count);
                OnWindow(window, window.Close);
                main.Close();
            }
        }

        [Fact]
        public void UploadTwoSelectedPresentationsToAuthorStreamKeepsTheirLinks()
        {
            Harness.ClearUserData();
            Harness.AddPresentation("first", 1, new DateTime(2026, 1, 2));
            Harness.AddPresentation("second", 2, new DateTime(2026, 1, 1));
            // A stored default account lets the button go straight to the window without the
            // sign-in strip.
            KeepUser("_AS", "ann@example.com", "ann-secret");
            using (StandInServers servers = Harness.StartServers())
            {
                Main main = Harness.StartMain();
                SelectBoth(main);
                Harness.Click(main, "uploadAndShareToolStripButton");
                UploadAndClose(Window());
                AssertUploaded(main, "http://www.authorstream.com/Presentation/", "pid", "aslink");
                // There is one zip per presentation in the server's store, under the site's host
                // folder.
                Assert.Equal(2, Directory.GetFiles(Path.Combine(servers.Store, "www.authorstream.com"), "*.zip").Length);
                main.Close();
                // The restart shows that the links were saved to disk, not only held in memory.
                main = Harness.StartMain();
                AssertUploaded(main, "http://www.authorstream.com/Presentation/", "pid", "aslink");
                main.Close();
            }
        }

        [Fact]
        public void UploadTwoSelectedPresentationsToWiziqChosenInTheServerBox()
        {
            Harness.ClearUserData();
            Harness.AddPresentation("first", 1, new DateTime(2026, 1, 2));
            Harness.AddPresentation("second", 2, new DateTime(2026, 1, 1));
            // A different user is already stored. Signing in through the strip appends the new
            // user after the old one and makes it the default, as asserted below.
            KeepUser("_WZ", "old@example.com", "old-secret");
            using (Harness.StartServers())
            {
                Main main = Harness.StartMain();
                SelectBoth(main);
                Harness.Click(main, "uploadAndShareToolStripButton");
                // Choosing the server in the combo box sends the upload to that site.
                SignIn(main, "WiZiQ", "walt@example.com", "walt-secret");
                UploadAndClose(Window());
                Assert.Equal("walt@example.com", new Config().GetConfigSettings("defaultWiziqUser"));
                Assert.Equal("old@example.com,walt@example.com", new Config().GetConfigSettings("wiziqUsersList"));
                AssertUploaded(main, "http://www.wiziq.com/tutorial/", "wid", "wzlink");
                main.Close();
                main = Harness.StartMain();
                AssertUploaded(main, "http://www.wiziq.com/tutorial/", "wid", "wzlink");
                main.Close();
            }
        }

        [Fact]
        public void UploadDeletedOnTheServerIsClearedOnOpening()
        {
            Harness.ClearUserData();
            Harness.AddPresentation("first", 1, new DateTime(2026, 1, 2));
            Harness.AddPresentation("second", 1, new DateTime(2026, 1, 1));
            KeepUser("_AS", "ann@example.com", "ann-secret");
            using (StandInServers servers = Harness.StartServers())
            {
                Main main = Harness.StartMain();
                SelectBoth(main);
                Harness.Click(main, "uploadAndShareToolStripButton");
                UploadAndClose(Window());
                // Project 0's pid names the zip of that upload in the store.
                string deleted = ((XmlElement)Projects()[0]).GetAttribute("pid");
                File.Delete(Path.Combine(servers.Store, "www.authorstream.com/" + deleted + ".zip"));
                // Opening the window again clears the link of the deleted upload and keeps the
                // other link.
                Harness.Click(main, "uploadAndShareToolStripButton");
                Form window = Window();
                Assert.Equal("", ((XmlElement)Projects()[0]).GetAttribute("aslink"));
                Assert.NotEqual("", ((XmlElement)Projects()[1]).GetAttribute("aslink"));
                // The selected thumbnail's link is polled, since the window runs on a thread of
                // its own.
                Harness.WaitUntil(() => Harness.Get<PresentationThumbnail>(main, "selectedPresentationControl").GetPresentationInfo.aSLink == "");
                Assert.False(((PresentationThumbnail)Thumbnails(main)[0]).GetPresentationInfo.isUploadedOnaS);
                Assert.True(((PresentationThumbnail)Thumbnails(main)[1]).GetPresentationInfo.isUploadedOnaS);
                OnWindow(window, window.Close);
                main.Close();
            }
        }

        [Fact]
        public void StoredUserTheServerRefusesSignsInInTheWindow()
        {
            Harness.ClearUserData();
            Harness.AddPresentation("first", 1, new DateTime(2026, 1, 1));
            // The stored password is not the one typed in below, so the window opens on its
            // sign-in panel, as asserted after Window.
            KeepUser("_WZ", "walt@example.com", "old-secret");
            // The saved platform picks the site, so no server box is involved.
            new Config().SetConfigSettings("sharingPlatform", "WiZiQ");
            using (Harness.StartServers())
            {
                Main main = Harness.StartMain();
                Harness.Click(main, "uploadAndShareToolStripButton");
                Form window = Window();
                Assert.True(Harness.Get<Panel>(window, "signInPanel").Visible);
                OnWindow(window, delegate
                {
                    // Choosing the stored user fills in its saved password, which is checked
                    // before being replaced.
                    Harness.Get<ComboBox>(window, "userComboBox").SelectedIndex = 0;
                    Assert.Equal("old-secret", Harness.Get<TextBox>(window, "passwordTextBox").Text);
                    Harness.Get<TextBox>(window, "passwordTextBox").Text = "walt-secret";
                    // All these steps run inside one Invoke, because these controls belong to the
                    // window's thread.
                    Harness.Get<Button>(window, "signInButton").PerformClick();
                });
                // Invoke returned only after the click handler, so the upload panel is already
                // showing.
                Assert.True(Harness.Get<Panel>(window, "uploadPanel").Visible);
                Assert.Equal("walt-secret", new Config().GetConfigSettings("walt@example.com_WZ"));
                // The list still holds a single entry: the same user was kept and only its
                // password changed.
                Assert.Equal("walt@example.com", new Config().GetConfigSettings("wiziqUsersList"));
                UploadAndClose(window);
                Assert.StartsWith("http://www.wiziq.com/tutorial/", ((XmlElement)Projects()[0]).GetAttribute("wzlink"));
                main.Close();
            }
        }

        [Fact]
        public void StoppedServerGivesTheInternetMessageAndNothingHangs()
        {
            Harness.ClearUserData();
            Harness.AddPresentation("first", 1, new DateTime(2026, 1, 1));
            KeepUser("_AS", "ann@example.com", "ann-secret");
            // Starting and at once disposing the servers leaves none running for this test.
            Harness.StartServers().Dispose();
            Main main = Harness.StartMain();
            // Every question is answered No. Two messages follow and no window opens.
            using (Dialogs dialogs = new Dialogs(DialogResult.No))
            {
                Harness.Click(main, "uploadAndShareToolStripButton");
                // The first message asks whether the connection works, and answering No brings up
                // the second.
                Harness.WaitUntil(() => dialogs.Seen.Count >= 2);
                Assert.Equal("Upload and Share: Please verify your Internet connection.\nIs it working fine ?", dialogs.Seen[0]);
                Assert.Equal("Upload and Share: You need Internet access to upload your presentations online.", dialogs.Seen[1]);
            }
            Assert.Null(Harness.FindForm("Upload and Share"));
            main.Close();
        }
    }
}

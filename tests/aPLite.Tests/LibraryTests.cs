/*
 * xUnit tests of the library window on decks seeded with Harness.AddPresentation. They cover
 * start-up, the recent and show-all lists, slide and presentation selection by click, arrow keys
 * and toolbar, refresh, view, delete and exit. Each test clears user data, seeds decks whose
 * access dates differ so their order is known, and starts the main window. It then reads private
 * fields to see which thumbnails are shown and selected. Message boxes are answered by a Dialogs
 * instance created before the action that shows them.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace SELVARIA.AuthorPoint.Lite.Tests
{
    /// <summary>Start, browse, refresh, view, delete and exit.</summary>
    public class LibraryTests
    {
        private static Control.ControlCollection Thumbnails(Main main)
        {
            return Harness.Get<AGFlowLayoutPanel>(main, "presentationsFlowLayoutPanel").Controls;
        }

        /// <summary>
        /// Presses a key while the panel has the focus: its key-down and key-up messages go the way
        /// the message loop sends them, through PreProcessMessage, else to the panel's WndProc.
        /// </summary>
        private static void Press(Main main, string panel, Keys key)
        {
            Control focused = Harness.Get<AGFlowLayoutPanel>(main, panel);
            focused.Focus();
            foreach (int keyMessage in new int[] { 0x100, 0x101 })
            {
                Message message = Message.Create(focused.Handle, keyMessage, (IntPtr)key, IntPtr.Zero);
                // PreProcessMessage returning true means a key handler took the key, so WndProc is
                // called only for keys that were passed on.
                if (!focused.PreProcessMessage(ref message)) Harness.Call(focused, "WndProc", message);
            }
            // The pump lets any selection changes the keys posted take effect before the caller
            // asserts.
            Harness.Pump(100);
        }

        [Fact]
        public void StartWithEmptyLibraryOpensImport()
        {
            Harness.ClearUserData();
            Main main = Harness.StartMain();
            Assert.Equal("authorPOINT Lite", main.Text);
            // An empty library makes the window open Import by itself, so the test only waits for
            // it.
            Harness.WaitUntil(() => Harness.FindForm("Import") != null);
            main.Close();
        }

        [Fact]
        public void BrowseShowsTenNewestFirstAndShowAllSwitches()
        {
            Harness.ClearUserData();
            // Twelve decks one day apart, deck12 newest, with deck % 3 + 1 slides each. For
            // example, deck12 gets 12 % 3 + 1 = 1 slide, the single slide checked below.
            for (int deck = 1; deck <= 12; deck++) Harness.AddPresentation("deck" + deck, deck % 3 + 1, new DateTime(2026, 1, deck));
            // nothumbnail has the newest date yet appears in neither list: the recent ten run from
            // deck12 to deck3, and Show all gives 12 of the 13 entries.
            Harness.AddPresentation("nothumbnail", 1, new DateTime(2026, 2, 1), false);
            Main main = Harness.StartMain();
            Assert.Equal(10, Thumbnails(main).Count);
            Assert.EndsWith("deck12\\aP Lite Flash", Thumbnails(main)[0].Name);
            Assert.EndsWith("deck3\\aP Lite Flash", Thumbnails(main)[9].Name);
            Assert.Same(Thumbnails(main)[0], Harness.Get<PresentationThumbnail>(main, "selectedPresentationControl"));
            // deck12 is selected at start, and its one slide fills the slides panel.
            Assert.Equal(1, Harness.Get<AGFlowLayoutPanel>(main, "slidesFlowLayoutPanel").Controls.Count);
            Harness.Click(main, "showAllToolStripMenuItem");
            Assert.Equal(12, Thumbnails(main).Count);
            Harness.Click(main, "recentToolStripMenuItem");
            Assert.Equal(10, Thumbnails(main).Count);
            main.Close();
        }

        [Fact]
        public void SlideClickAndArrowKeysMoveTheSelection()
        {
            Harness.ClearUserData();
            Harness.AddPresentation("older", 2, new DateTime(2026, 1, 1));
            // newer is selected at start, so its three slides fill the slides panel.
            Harness.AddPresentation("newer", 3, new DateTime(2026, 1, 2));
            Main main = Harness.StartMain();
            Control.ControlCollection slides = Harness.Get<AGFlowLayoutPanel>(main, "slidesFlowLayoutPanel").Controls;
            // OnClick is protected, so the click on the second slide is made by reflection.
            Harness.Call(slides[1], "OnClick", EventArgs.Empty);
            Assert.Same(slides[1], Harness.Get<SlideThumbnail>(main, "selectedSlideControl"));
            Press(main, "slidesFlowLayoutPanel", Keys.Right);
            Assert.Same(slides[2], Harness.Get<SlideThumbnail>(main, "selectedSlideControl"));
            Press(main, "slidesFlowLayoutPanel", Keys.Left);
            // Two Lefts from index 2 end at index 0.
            Press(main, "slidesFlowLayoutPanel", Keys.Left);
            Assert.Same(slides[0], Harness.Get<SlideThumbnail>(main, "selectedSlideControl"));
            // Down selects the older deck, whose two slides replace the panel's contents; slides
            // is the same collection, so its count now reads 2.
            Press(main, "presentationsFlowLayoutPanel", Keys.Down);
            Assert.Same(Thumbnails(main)[1], Harness.Get<PresentationThumbnail>(main, "selectedPresentationControl"));
            Assert.Equal(2, slides.Count);
            Press(main, "presentationsFlowLayoutPanel", Keys.Up);
            Assert.Same(Thumbnails(main)[0], Harness.Get<PresentationThumbnail>(main, "selectedPresentationControl"));
            main.Close();
        }

        [Fact]
        public void ToolbarSlideButtonsMoveTheSelectionAndStopAtTheEnds()
        {
            Harness.ClearUserData();
            Harness.AddPresentation("deck", 3, new DateTime(2026, 1, 1));
            Main main = Harness.StartMain();
            Control.ControlCollection slides = Harness.Get<AGFlowLayoutPanel>(main, "slidesFlowLayoutPanel").Controls;
            // With three slides, Next goes to 1, then 2, then stays at 2; Previous then goes to 1,
            // then 0, then stays at 0.
            foreach (int slide in new int[] { 1, 2, 2 })
            {
                Harness.Click(main, "nextSlideToolStripButton");
                Assert.Same(slides[slide], Harness.Get<SlideThumbnail>(main, "selectedSlideControl"));
            }
            foreach (int slide in new int[] { 1, 0, 0 })
            {
                Harness.Click(main, "previousToolStripButton");
                Assert.Same(slides[slide], Harness.Get<SlideThumbnail>(main, "selectedSlideControl"));
            }
            main.Close();
        }

        [Fact]
        public void RefreshReloadsAndViewLaunchesTheSelectedIndexHtml()
        {
            Harness.ClearUserData();
            Harness.AddPresentation("first", 1, new DateTime(2026, 1, 1));
            Main main = Harness.StartMain();
            // Added after start, so it appears only after Refresh.
            string second = Harness.AddPresentation("second", 1, new DateTime(2026, 1, 2));
            Harness.Click(main, "refreshToolStripMenuItem");
            Assert.Equal(2, Thumbnails(main).Count);
            using (Dialogs dialogs = new Dialogs())
            {
                Harness.Click(main, "viewToolStripButton");
                // second is the newer deck and is the one selected, so its index.html is the
                // launch target.
                Assert.Equal(second + "\\aP Lite Flash\\index.html", Harness.Get<string>(main, "currentPresentationSelected"));
                // Mono's shell-execute opens nothing and throws: the program reports the launch it tried.
                Harness.WaitUntil(() => dialogs.Last.Contains("could not launch the Presentation"));
            }
            main.Close();
        }

        [Fact]
        public void DeleteRemovesPresentationsAndTurnsMenusOffWhenNoneIsLeft()
        {
            Harness.ClearUserData();
            string older = Harness.AddPresentation("older", 1, new DateTime(2026, 1, 1));
            string newer = Harness.AddPresentation("newer", 1, new DateTime(2026, 1, 2));
            Main main = Harness.StartMain();
            // Two Yes replies, one for each delete confirmation.
            using (new Dialogs(DialogResult.Yes, DialogResult.Yes))
            {
                // newer is selected first, so the toolbar button deletes it and the selection
                // moves to older.
                Harness.Click(main, "deleteToolStripButton");
                Assert.False(Directory.Exists(newer));
                Assert.Single(Thumbnails(main));
                Assert.Same(Thumbnails(main)[0], Harness.Get<PresentationThumbnail>(main, "selectedPresentationControl"));
                // The Delete key on the presentations panel removes the last remaining deck.
                Press(main, "presentationsFlowLayoutPanel", Keys.Delete);
            }
            Assert.False(Directory.Exists(older));
            Assert.Empty(Thumbnails(main));
            XmlDocument solution = new XmlDocument();
            solution.Load(new Common().ProjectsSolutionPath);
            Assert.Empty(solution.SelectNodes("solution/project"));
            // With no deck left, the delete and upload buttons are disabled.
            Assert.False(Harness.Get<ToolStripButton>(main, "deleteToolStripButton").Enabled);
            Assert.False(Harness.Get<ToolStripButton>(main, "uploadAndShareToolStripButton").Enabled);
            main.Close();
        }

        [Fact]
        public void ExitAsksToSaveAnEditedPresentation()
        {
            Harness.ClearUserData();
            Harness.AddPresentation("edited", 1, new DateTime(2026, 1, 1));
            Main main = Harness.StartMain();
            // Marking the deck edited directly makes exit ask about saving.
            Harness.Get<PresentationThumbnail>(main, "selectedPresentationControl").GetPresentationInfo.edited = true;
            // No declines saving, and the window still closes and is disposed.
            using (Dialogs dialogs = new Dialogs(DialogResult.No))
            {
                Harness.Click(main, "exitToolStripMenuItem");
                Assert.Contains("Do you wish to save the changes?", dialogs.Last);
            }
            Assert.True(main.IsDisposed);
        }
    }
}

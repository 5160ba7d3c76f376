/*
 * xUnit tests of importing PowerPoint files through the program's Import window, built on Harness.
 * Each test clears user data, starts the main window and writes small .pptx packages with
 * MakePptx. It passes them to the Import window through its private AddFiles method and clicks
 * Import. Each test then waits for the Import button to be enabled again as the sign that the run
 * has ended. Results are checked in the main window's thumbnail and slide panels, the selected
 * presentation's fields and the project entries of the solution file. One test minimizes the
 * Import window through Xlib calls to reach the status-strip cancel path.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using Ionic.Zip;
using Xunit;

namespace SELVARIA.AuthorPoint.Lite.Tests
{
    /// <summary>Import PowerPoint files through the Import window.</summary>
    public class ImportTests
    {
        /// <summary>
        /// Source folder for the test decks. It sits outside the library folder, so ClearUserData
        /// does not delete it.
        /// </summary>
        private static readonly string Files = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "PowerPoint files");

        /// <summary>
        /// Raw Xlib entry points, used only by Minimize.
        /// </summary>
        [DllImport("libX11")]
        private static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport("libX11")]
        private static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);
        [DllImport("libX11")]
        private static extern int XChangeProperty(IntPtr display, IntPtr window, IntPtr property, IntPtr type, int format, int mode, ref IntPtr data, int elements);
        [DllImport("libX11")]
        private static extern int XCloseDisplay(IntPtr display);

        /// <summary>Writes a .pptx package holding one slide with a title placeholder per title.</summary>
        internal static string MakePptx(string name, params string[] titles)
        {
            Directory.CreateDirectory(Files);
            using (ZipFile package = new ZipFile())
            {
                // Each slide part holds one shape with a title placeholder whose text is that
                // title; for example, titles One and Two give slide1.xml and slide2.xml. No other
                // package parts are written.
                for (int slide = 1; slide <= titles.Length; slide++)
                {
                    package.AddEntry("ppt/slides/slide" + slide + ".xml", "<p:sld xmlns:p=\"http://schemas.openxmlformats.org/presentationml/2006/main\""
                        + " xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\"><p:cSld><p:spTree><p:sp><p:nvSpPr><p:nvPr><p:ph type=\"title\"/>"
                        + "</p:nvPr></p:nvSpPr><p:txBody><a:p><a:r><a:t>" + titles[slide - 1] + "</a:t></a:r></a:p></p:txBody></p:sp></p:spTree></p:cSld></p:sld>");
                }
                package.Save(Path.Combine(Files, name));
            }
            // The reimport test calls this twice with the same name, and the second package takes
            // the place of the first at this path.
            return Path.Combine(Files, name);
        }

        private static Control.ControlCollection Thumbnails(Main main)
        {
            // The presentation thumbnails in display order, newest first, at index 0.
            return Harness.Get<AGFlowLayoutPanel>(main, "presentationsFlowLayoutPanel").Controls;
        }

        /// <summary>
        /// Waits up to WaitUntil's timeout for a visible form captioned Import, then returns it.
        /// </summary>
        internal static Import ImportWindow()
        {
            Harness.WaitUntil(() => Harness.FindForm("Import") != null);
            return (Import)Harness.FindForm("Import");
        }

        /// <summary>Adds the files as the Add button does after its file dialog, then clicks Import.</summary>
        internal static void StartImport(Import import, params string[] files)
        {
            // The string array is cast to object so it is passed as the single argument of
            // AddFiles, instead of being spread over Call's params array.
            Harness.Call(import, "AddFiles", (object)files);
            // PerformClick returns as soon as the click handler does; callers then wait with
            // WaitForImport.
            Harness.Get<Button>(import, "importButton").PerformClick();
        }

        private static void WaitForImport(Import import)
        {
            // The tests treat the Import button being enabled again as the end of an import run.
            Harness.WaitUntil(() => Harness.Get<Button>(import, "importButton").Enabled);
        }

        private static int ProjectNodes()
        {
            XmlDocument solution = new XmlDocument();
            solution.Load(new Common().ProjectsSolutionPath);
            // Counts the project elements under the solution root, one per library entry.
            return solution.SelectNodes("solution/project").Count;
        }

        /// <summary>
        /// Minimizes a window the way a window manager does (Xvfb runs none): it marks the X window
        /// _NET_WM_STATE_HIDDEN, which Mono reads back as FormWindowState.Minimized and reports as a resize.
        /// </summary>
        private static void Minimize(Form form)
        {
            // Mono's internal Hwnd type maps the form's handle to its object, whose whole_window
            // field holds the X window id.
            Type hwndType = typeof(Form).Assembly.GetType("System.Windows.Forms.Hwnd");
            object hwnd = hwndType.GetMethod("ObjectFromHandle").Invoke(null, new object[] { form.Handle });
            IntPtr window = (IntPtr)hwndType.GetField("whole_window", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(hwnd);
            // A null name opens the display named by the DISPLAY variable; the connection is
            // closed again below.
            IntPtr display = XOpenDisplay(IntPtr.Zero);
            IntPtr hidden = XInternAtom(display, "_NET_WM_STATE_HIDDEN", false);
            // Sets the window's _NET_WM_STATE property to a single value, the hidden atom, passed
            // by reference as a one-element list.
            XChangeProperty(display, window, XInternAtom(display, "_NET_WM_STATE", false), (IntPtr)4, 32, 0, ref hidden, 1);
            XCloseDisplay(display);
        }

        [Fact]
        public void ImportedFilesComeFirstWithSlidesAndSettingsAndStayAfterRestart()
        {
            Harness.ClearUserData();
            // One older deck is seeded first, so after importing two files there are three
            // thumbnails and the imports must sort ahead of it.
            Harness.AddPresentation("older", 1, new DateTime(2026, 1, 1));
            Main main = Harness.StartMain();
            // The library is not empty, so the Import window is opened here from the toolbar.
            Harness.Click(main, "importToolStripButton");
            string deck = MakePptx("Deck.pptx", "Welcome", "Plan", "Close"), ppt = Path.Combine(Files, "Notes.ppt");
            File.WriteAllBytes(ppt, new byte[] { 0xD0, 0xCF, 0x11, 0xE0 });
            StartImport(ImportWindow(), deck, ppt);
            // Checked right after the click with no pumping in between, so the click itself has
            // shown the progress bar.
            Assert.True(Harness.Get<ToolStripProgressBar>(main, "progressBar").Visible);
            WaitForImport(ImportWindow());
            Assert.False(Harness.Get<ToolStripProgressBar>(main, "progressBar").Visible);
            // The second pass runs against a freshly started window, so everything checked here
            // must have been stored on disk.
            for (int run = 0; run < 2; run++)
            {
                Assert.Equal(3, Thumbnails(main).Count);
                // Notes was imported last and comes first, ahead of Deck. The expected paths use
                // backslashes.
                Assert.EndsWith("Notes\\aP Lite Flash", Thumbnails(main)[0].Name);
                Assert.EndsWith("Deck\\aP Lite Flash", Thumbnails(main)[1].Name);
                Assert.Single(Harness.Get<AGFlowLayoutPanel>(main, "slidesFlowLayoutPanel").Controls);
                ((PresentationThumbnail)Thumbnails(main)[1]).RaiseClickEvent();
                Common.PresenationsInfo info = Harness.Get<Common.PresenationsInfo>(main, "selectedPresentation");
                // Deck has three slides at a total of 15 s, and its title is the file name without
                // the extension.
                Assert.Equal(new object[] { "Deck", "Deck.pptx", "blue", "E-Learning Standard", "Medium", "8", true, true, 3, "00:00:15" },
                    new object[] { info.presentationTitle, info.presentationPPTFile, info.presentationTemplateColor, info.presentationTemplateStyle,
                        info.presentationAudioQuality, info.presentationImageQuality, info.showSpeakerNotes, info.useNarrations, info.totalSlides, info.duration });
                Control.ControlCollection slides = Harness.Get<AGFlowLayoutPanel>(main, "slidesFlowLayoutPanel").Controls;
                Assert.Equal("Plan", ((SlideThumbnail)slides[1]).GetSlideInfoObject.slideTitle);
                // The third slide's image path points into the deck's PowerPoint folder and
                // carries a 600,400 size in its name.
                Assert.EndsWith("Deck\\PowerPoint\\Images\\Slide3-600,400.jpg", ((SlideThumbnail)slides[2]).GetSlideInfoObject.slideImage);
                Assert.NotNull(((SlideThumbnail)slides[2]).slidePictureBox.Image);
                main.Close();
                // Restarting reloads the library and solution file for the second pass.
                main = Harness.StartMain();
            }
            main.Close();
        }

        [Fact]
        public void ReimportingTheSelectedPresentationAsksAndReplacesIt()
        {
            Harness.ClearUserData();
            Main main = Harness.StartMain();
            string deck = MakePptx("Deck.pptx", "One");
            StartImport(ImportWindow(), deck);
            WaitForImport(ImportWindow());
            // A finished import selects the newly imported deck.
            Assert.EndsWith("Deck\\aP Lite Flash", Harness.Get<PresentationThumbnail>(main, "selectedPresentationControl").Name);
            // A file planted in the deck's PowerPoint folder must be gone after the reimport,
            // which shows the folder is replaced rather than merged.
            string leftOver = Path.Combine(Harness.LibraryFolder, "Deck/PowerPoint/old.txt");
            File.WriteAllText(leftOver, "");
            // Same file path, now holding two slides.
            MakePptx("Deck.pptx", "One", "Two");
            using (Dialogs dialogs = new Dialogs(DialogResult.Yes))
            {
                StartImport(ImportWindow(), deck);
                // The question is shown modally inside the click, and the Dialogs timer answers it
                // there, so Last already holds it when StartImport returns.
                Assert.Contains("\"Deck\" exists in the library", dialogs.Last);
                WaitForImport(ImportWindow());
            }
            // One thumbnail, two slides and one project entry: the deck was replaced, not added a
            // second time.
            Assert.Single(Thumbnails(main));
            Assert.Equal(2, Harness.Get<AGFlowLayoutPanel>(main, "slidesFlowLayoutPanel").Controls.Count);
            Assert.Equal(1, ProjectNodes());
            Assert.False(File.Exists(leftOver));
            main.Close();
        }

        [Fact]
        public void ImportWithAnEmptyListSaysSo()
        {
            Harness.ClearUserData();
            Main main = Harness.StartMain();
            using (Dialogs dialogs = new Dialogs())
            {
                // Clicked without any AddFiles call; the empty Dialogs answers the box with OK.
                Harness.Get<Button>(ImportWindow(), "importButton").PerformClick();
                Assert.Contains("There are no PowerPoint files to import", dialogs.Last);
            }
            main.Close();
        }

        [Fact]
        public void AFileTheConverterCannotReadIsReportedAndLeftOut()
        {
            Harness.ClearUserData();
            Main main = Harness.StartMain();
            string good = MakePptx("Good.pptx", "Only"), broken = Path.Combine(Files, "Broken.pptx");
            // A .pptx name holding plain text instead of a zip package.
            File.WriteAllText(broken, "no package");
            using (Dialogs dialogs = new Dialogs())
            {
                // The broken file is listed first, so the good file must still be imported after
                // the failure.
                StartImport(ImportWindow(), broken, good);
                // This is waited for because the failure is reported during the run, not inside
                // the click.
                Harness.WaitUntil(() => dialogs.Last.Contains("could not be imported"));
                Assert.Contains("Broken.pptx", dialogs.Last);
            }
            Assert.Single(Thumbnails(main));
            Assert.EndsWith("Good\\aP Lite Flash", Thumbnails(main)[0].Name);
            // Neither a library folder nor a project entry is left behind for the failed file.
            Assert.False(Directory.Exists(Path.Combine(Harness.LibraryFolder, "Broken")));
            Assert.Equal(1, ProjectNodes());
            main.Close();
        }

        [Fact]
        public void MinimizingDuringAnImportShowsTheStatusButtonWhoseCancelStopsIt()
        {
            Harness.ClearUserData();
            Main main = Harness.StartMain();
            string[] titles = new string[10];
            string[] files = new string[4];
            // The array's null elements concatenate as empty text, so each of the four packages
            // holds ten slides with empty titles.
            for (int file = 0; file < files.Length; file++) files[file] = MakePptx("Part" + file + ".pptx", titles);
            StartImport(ImportWindow(), files);
            // Minimized right after the click, while the import is still running.
            Minimize(ImportWindow());
            StatusStrip statusStrip = Harness.Get<StatusStrip>(main, "statusStrip");
            // After the minimize, importWindowToolStripButton appears on the status strip, and its
            // menu carries the cancel item used next.
            Harness.WaitUntil(() => statusStrip.Items.Contains(Harness.Get<ToolStripSplitButton>(main, "importWindowToolStripButton")));
            Harness.Get<ToolStripMenuItem>(main, "importCancelToolStripMenu").PerformClick();
            WaitForImport(ImportWindow());
            // Cancel must leave at least one of the four files unimported. No file may be lost:
            // imported plus still-listed files must equal four.
            Assert.InRange(Thumbnails(main).Count, 0, files.Length - 1);
            Assert.Equal(files.Length, Thumbnails(main).Count + Harness.Get<ListBox>(ImportWindow(), "filesListBox").Items.Count);
            // The status button is gone again once the run has ended.
            Assert.False(statusStrip.Items.Contains(Harness.Get<ToolStripSplitButton>(main, "importWindowToolStripButton")));
            main.Close();
        }
    }
}

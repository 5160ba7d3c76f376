/*
 * Tests editing an imported presentation in Main. A library is prepared either by writing files
 * directly with AddImported or by a real import through the Import window with
 * StartWithImportedDeck. Each test then starts Main, changes fields of the presentation settings
 * pane or the selected slide pane, and saves. The files on disk and what a restarted Main shows
 * are then checked. Saves run on saveChangesBackgroundWorker, so WaitForSave polls it before files
 * are read. Dialogs answers the save questions in the order given.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace SELVARIA.AuthorPoint.Lite.Tests
{
    /// <summary>Edit a presentation in the presentation and slide panes, and save it.</summary>
    public class EditTests
    {
        /// <summary>
        /// A library presentation as Import leaves it: Harness's entry plus the settings the save
        /// reads, frame counts, and the PowerPoint folder with the .ppt and the converter's
        /// PresentationInfo.xml (12.5 s, 150 frames a slide).
        /// </summary>
        private static string AddImported(string name, int slides)
        {
            string location = Harness.AddPresentation(name, slides, new DateTime(2026, 1, 1));
            string data = Path.Combine(location, "aP Lite Flash/Data/authorPresentation.xml");
            // Adds the PowerPoint file name, audio quality Low and image quality 7 after the
            // template colour. Because Replace hits every "</time>", each slide also gets 100
            // frames.
            File.WriteAllText(data, File.ReadAllText(data).Replace("</templatecolor>", "</templatecolor><powerpointfile>" + name
                + ".ppt</powerpointfile><audioquality>Low</audioquality><imagequality>7</imagequality>").Replace("</time>", "</time><totalframes>100</totalframes>"));
            string solution = new Common().ProjectsSolutionPath;
            // Marks the project as narrated, so the save test can see the save turn it to false.
            File.WriteAllText(solution, File.ReadAllText(solution).Replace(" name=\"" + name + "\"", " name=\"" + name + "\" isNarrated=\"True\""));
            string slideNodes = "";
            for (int slide = 1; slide <= slides; slide++)
            {
                slideNodes += "<slide index=\"" + slide + "\"><title>" + name + " slide " + slide + "</title><notes>notes " + slide + "</notes><totalframes>150</totalframes></slide>";
            }
            Directory.CreateDirectory(Path.Combine(location, "PowerPoint"));
            File.WriteAllText(Path.Combine(location, "PowerPoint/" + name + ".ppt"), "ppt");
            // The save reads slide titles, notes, frame counts (150 per slide) and the total time
            // (12.5) from this file. The expected slide time and duration in the save test are
            // checked against these inputs.
            File.WriteAllText(Path.Combine(location, "PowerPoint/PresentationInfo.xml"), "<presentation><properties><navigationonclick>true</navigationonclick><totaltime>12.5</totaltime>"
                + "<audio>false</audio></properties><slides>" + slideNodes + "</slides></presentation>");
            return location;
        }

        /// <summary>Starts on an empty library and imports Deck.pptx (3 slides) through the Import window.</summary>
        private static Main StartWithImportedDeck()
        {
            Harness.ClearUserData();
            Main main = Harness.StartMain();
            // Imports a three-slide .pptx titled One, Two and Three. A panel with 3 slide controls
            // shows that the import finished and Main shows the result.
            ImportTests.StartImport(ImportTests.ImportWindow(), ImportTests.MakePptx("Deck.pptx", "One", "Two", "Three"));
            Harness.WaitUntil(() => Harness.Get<AGFlowLayoutPanel>(main, "slidesFlowLayoutPanel").Controls.Count == 3);
            return main;
        }

        private static T Field<T>(Main main, string pane, string field)
        {
            // The pane is a field of Main, such as presentationSettingsObject or selectedSlide,
            // and the control is a field of that pane.
            return Harness.Get<T>(Harness.Get<object>(main, pane), field);
        }

        private static void SelectSlide(Main main, int slide)
        {
            // Slides are numbered from 1, and control index slide-1 is clicked through its
            // protected OnClick. The 100 ms pump lets the slide pane take the selection.
            Harness.Call(Harness.Get<AGFlowLayoutPanel>(main, "slidesFlowLayoutPanel").Controls[slide - 1], "OnClick", EventArgs.Empty);
            Harness.Pump(100);
        }

        private static void WaitForSave(Main main)
        {
            // Polled on the test thread, so the worker's completion handlers can still run while
            // it waits.
            Harness.WaitUntil(() => !Harness.Get<BackgroundWorker>(main, "saveChangesBackgroundWorker").IsBusy);
        }

        private static XmlDocument Load(string path)
        {
            XmlDocument document = new XmlDocument();
            document.Load(path);
            return document;
        }

        [Fact]
        public void SaveWritesTitleColourAndNotesAndARestartShowsThem()
        {
            Harness.ClearUserData();
            string location = AddImported("deck", 3);
            Main main = Harness.StartMain();
            Field<TextBox>(main, "presentationSettingsObject", "titleTextBox").Text = "New title";
            Field<ComboBox>(main, "presentationSettingsObject", "colorComboBox").SelectedItem = "silver";
            SelectSlide(main, 2);
            Field<TextBox>(main, "selectedSlide", "notesTextBox").Text = "new notes";
            // The edits are a new title, a new colour, and new notes for slide 2.
            Harness.Click(main, "saveToolStripButton");
            WaitForSave(main);

            XmlDocument data = Load(Path.Combine(location, "aP Lite Flash/Data/authorPresentation.xml"));
            Assert.Equal("New title", data.SelectSingleNode("presentation/properties/presentationtitle").InnerText);
            Assert.Equal("silver", data.SelectSingleNode("presentation/properties/templatecolor").InnerText);
            Assert.Equal("new notes", data.SelectSingleNode("presentation/slides/slide[@id='2']/notes").InnerText);
            Assert.Equal("00:00:07", data.SelectSingleNode("presentation/slides/slide[@id='1']/time").InnerText);
            // color.xml holds only the chosen colour, and a layout.xml is also written.
            Assert.Equal("<color name=\"silver\"/>", File.ReadAllText(Path.Combine(location, "aP Lite Flash/Data/color.xml")).Trim());
            Assert.True(File.Exists(Path.Combine(location, "aP Lite Flash/Data/layout.xml")));
            XmlNode project = Load(new Common().ProjectsSolutionPath).SelectSingleNode("solution/project");
            Assert.Equal("00:00:12", project.Attributes["duration"].Value);
            // The isNarrated value set to True by AddImported becomes false after the save.
            Assert.Equal("false", project.Attributes["isNarrated"].Value);
            // A progress value above 10 shows the save advanced the status bar.
            Assert.True(Harness.Get<ToolStripProgressBar>(main, "statusProgressBarObject").Value > 10);
            main.Close();

            // A fresh Main must read the saved title, colour and notes back from disk.
            main = Harness.StartMain();
            Assert.Equal("New title", Field<TextBox>(main, "presentationSettingsObject", "titleTextBox").Text);
            Assert.Equal("silver", Field<ComboBox>(main, "presentationSettingsObject", "colorComboBox").Text);
            SelectSlide(main, 2);
            Assert.Equal("new notes", Field<TextBox>(main, "selectedSlide", "notesTextBox").Text);
            main.Close();
        }

        [Fact]
        public void BrowseReplacesThePresentationsPowerPointFileWhichTheSaveReconverts()
        {
            Main main = StartWithImportedDeck();
            string other = ImportTests.MakePptx("Other.pptx", "Alpha", "Beta");
            using (new Windows(other))
            {
                // Windows answers the browse dialog with Other.pptx.
                Harness.Call(Harness.Get<object>(main, "presentationSettingsObject"), "BrowseButton_Click", null, EventArgs.Empty);
            }
            Harness.Click(main, "saveToolStripButton");
            WaitForSave(main);
            main.Close();

            main = Harness.StartMain();
            string powerPoint = Path.Combine(Harness.LibraryFolder, "Deck/PowerPoint");
            Assert.Equal("Deck.pptx", Field<TextBox>(main, "presentationSettingsObject", "pptFileTextBox").Text);
            // The library keeps the name Deck.pptx but holds Other.pptx's bytes. The report's 2
            // slides show the save reconverted the new file.
            Assert.Equal(File.ReadAllBytes(other), File.ReadAllBytes(Path.Combine(powerPoint, "Deck.pptx")));
            Assert.StartsWith("PowerPoint file: Deck.pptx\r\nSlides: 2", File.ReadAllText(Path.Combine(powerPoint, "conversionreport.txt")));
            main.Close();
        }

        [Fact]
        public void EditThenViewAsksAndNoKeepsTheFilesThenCloseAsksAndYesSaves()
        {
            Harness.ClearUserData();
            string data = Path.Combine(AddImported("deck", 2), "aP Lite Flash/Data/authorPresentation.xml");
            string before = File.ReadAllText(data);
            Main main = Harness.StartMain();
            Field<TextBox>(main, "presentationSettingsObject", "titleTextBox").Text = "Edited title";
            using (Dialogs dialogs = new Dialogs(DialogResult.No))
            {
                Harness.Click(main, "viewToolStripButton");
                // No answers the question raised by View, and the data file stays unchanged byte
                // for byte.
                Assert.Contains("Do you wish to save the changes?", dialogs.Seen[0]);
            }
            Assert.Equal(before, File.ReadAllText(data));
            using (Dialogs dialogs = new Dialogs(DialogResult.Yes))
            {
                main.Close();
                // On closing the question is asked again; Yes saves before the window is disposed.
                Assert.Contains("Do you wish to save the changes?", dialogs.Last);
            }
            Assert.True(main.IsDisposed);
            Assert.Equal("Edited title", Load(data).SelectSingleNode("presentation/properties/presentationtitle").InnerText);
        }

        [Fact]
        public void AudioQualityChangeReconvertsAndTheSlidesStay()
        {
            Main main = StartWithImportedDeck();
            // "High" is shown in the window, but the converter's report says VeryHigh, while the
            // data file keeps "High".
            Field<ComboBox>(main, "presentationSettingsObject", "audioQualityComboBox").SelectedItem = "High";
            Harness.Click(main, "saveToolStripButton");
            WaitForSave(main);

            string location = Path.Combine(Harness.LibraryFolder, "Deck");
            Assert.Contains("Audio: included, VeryHigh", File.ReadAllText(Path.Combine(location, "PowerPoint/conversionreport.txt")));
            Assert.Equal("High", Load(Path.Combine(location, "aP Lite Flash/Data/authorPresentation.xml")).SelectSingleNode("presentation/properties/audioquality").InnerText);
            // After reconversion the slides stay at three in the Slides folder, and the
            // converter's Flash folder under PowerPoint is removed.
            Assert.Equal(3, Directory.GetFiles(Path.Combine(location, "aP Lite Flash/Slides"), "Slide*.swf").Length);
            Assert.False(Directory.Exists(Path.Combine(location, "PowerPoint/Flash")));
            main.Close();
            main = Harness.StartMain();
            Assert.Equal(3, Harness.Get<AGFlowLayoutPanel>(main, "slidesFlowLayoutPanel").Controls.Count);
            main.Close();
        }

        [Fact]
        public void SaveWhileASaveIsRunningSaysSo()
        {
            Harness.ClearUserData();
            string data = Path.Combine(AddImported("deck", 2), "aP Lite Flash/Data/authorPresentation.xml");
            Main main = Harness.StartMain();
            Field<TextBox>(main, "presentationSettingsObject", "titleTextBox").Text = "First";
            // Not pumped: the save waits for the window's thread before it writes anything.
            Harness.Get<ToolStripItem>(main, "saveToolStripButton").PerformClick();
            Field<TextBox>(main, "presentationSettingsObject", "keywordsTextBox").Text = "second";
            using (Dialogs dialogs = new Dialogs())
            {
                // The menu save is made while the worker still runs, so the window answers with a
                // message instead of a second save.
                Harness.Click(main, "saveToolStripMenuItem");
                Assert.Contains("Changes are already being saved.", dialogs.Last);
            }
            WaitForSave(main);

            // Closing while a save runs: No waits for it, and the title typed as it ends is saved before the window goes.
            BackgroundWorker worker = Harness.Get<BackgroundWorker>(main, "saveChangesBackgroundWorker");
            Field<TextBox>(main, "presentationSettingsObject", "titleTextBox").Text = "Third";
            Harness.Get<ToolStripItem>(main, "saveToolStripButton").PerformClick();
            RunWorkerCompletedEventHandler typing = null;
            // Runs once, as the running save completes; it removes itself and types "Fourth".
            typing = delegate
            {
                worker.RunWorkerCompleted -= typing;
                Field<TextBox>(main, "presentationSettingsObject", "titleTextBox").Text = "Fourth";
            };
            worker.RunWorkerCompleted += typing;
            using (Dialogs dialogs = new Dialogs(DialogResult.No, DialogResult.Yes))
            {
                // The first question, about the running save, gets No, which waits for the save.
                // The second question gets Yes, which saves "Fourth" before the window closes.
                main.Close();
                Assert.Contains("Saving changes process is underway.", dialogs.Seen[0]);
                Assert.Contains("Do you wish to save the changes?", dialogs.Last);
            }
            Assert.Equal("Fourth", Load(data).SelectSingleNode("presentation/properties/presentationtitle").InnerText);
        }
    }
}

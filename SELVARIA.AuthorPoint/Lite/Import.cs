/*
 * Lets the user gather PowerPoint files and turn each into a library project. The Import click
 * asks about projects that exist, resets the per-run lists and starts the worker. The worker runs
 * ImportFile once per file, and ImportFile sorts the converter's output into the project's
 * PowerPoint and Flash folders, then adds a project node to the solution file. Slide progress goes
 * from the converter through ReportProgress to the status controls handed in, and on completion
 * the new nodes go out through PresentationImportedEvent. SetCommonFields, ConvertProgressBar and
 * ConvertStatusBar must be set before Import is clicked.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using SELVARIA.AuthorPoint.APException;
using SELVARIA.SDK07.PPT2FlashConvertor;

namespace SELVARIA.AuthorPoint.Lite
{
    /// <summary>
    /// The Import window: the user lists PowerPoint files and imports them. Each file is converted
    /// with PPT2Flash on a background worker into a new project folder beside the solution file,
    /// and its project node is added to the solution file and handed to Main.
    /// </summary>
    public class Import : Form
    {
        /// <summary>
        /// Raised with a project folder before that folder is replaced, so the owner can drop its
        /// presentation while the folder still exists.
        /// </summary>
        public delegate void DeletePresentationOnOverwright(string presentationPath);
        /// <summary>
        /// Raised once at the end of every run with the project nodes added to the solution file;
        /// the list may be empty.
        /// </summary>
        public delegate void PresentationsImported(ArrayList listOfPresentations);
        /// <summary>
        /// Raised at most once per run, when the window is minimized while the worker is busy.
        /// </summary>
        public delegate void ImportWindowMinimized();
        /// <summary>
        /// Raised at the start of each Import click that has files, before any of them is checked.
        /// </summary>
        public delegate void ChangesMade();
        public event DeletePresentationOnOverwright DeletePresentationOnOverwrightEvent;
        public event PresentationsImported PresentationImportedEvent;
        public event ImportWindowMinimized ImportWindowMinimizedEvent;
        public event ChangesMade checkChangesMade;

        private ListBox filesListBox;
        private Button addButton;
        private Button removeButton;
        private Button importButton;
        private OpenFileDialog addFileDialog;
        private BackgroundWorker importWorker;
        private Common commonFields;
        /// <summary>
        /// These three lists are filled on the worker thread and read in RunWorkerCompleted. They
        /// are recreated on every Import click, so they are null until the first run.
        /// </summary>
        private ArrayList importedProjects;
        private ArrayList importedFiles;
        private ArrayList failedFiles;
        /// <summary>
        /// Written by the worker before each file and read by ProgressChanged on the UI thread to
        /// name the file in the status text.
        /// </summary>
        private string fileBeingImported = "";
        private bool minimizeReported;
        private ToolStripProgressBar convertProgressBar;
        private ToolStripLabel convertStatusBar;

        public ToolStripProgressBar ConvertProgressBar
        {
            get { return convertProgressBar; }
            set { convertProgressBar = value; }
        }

        public ToolStripLabel ConvertStatusBar
        {
            get { return convertStatusBar; }
            set { convertStatusBar = value; }
        }

        /// <summary>
        /// This property is write-only, and it must be set first: the log path, the install path
        /// and the solution path are all read through it.
        /// </summary>
        public Common SetCommonFields { set { commonFields = value; } }

        public Import()
        {
            importWorker = new BackgroundWorker();
            importWorker.WorkerReportsProgress = true;
            importWorker.WorkerSupportsCancellation = true;
            importWorker.DoWork += new DoWorkEventHandler(importWorker_DoWork);
            importWorker.ProgressChanged += new ProgressChangedEventHandler(importWorker_ProgressChanged);
            importWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(importWorker_RunWorkerCompleted);
            addFileDialog = new OpenFileDialog();
            addFileDialog.Title = "Add PowerPoint files";
            addFileDialog.Filter = "PowerPoint files (*.ppt;*.pps;*.pptx;*.ppsx)|*.ppt;*.pps;*.pptx;*.ppsx";
            addFileDialog.Multiselect = true;

            Label filesLabel = new Label();
            filesLabel.Text = "PowerPoint files to import:";
            filesLabel.SetBounds(12, 12, 340, 16);
            filesListBox = new ListBox();
            filesListBox.SetBounds(12, 32, 340, 200);
            // MultiExtended selection lets Shift and Ctrl pick several files, so Remove can take
            // them all at once.
            filesListBox.SelectionMode = SelectionMode.MultiExtended;
            filesListBox.HorizontalScrollbar = true;
            addButton = new Button();
            addButton.Text = "&Add...";
            addButton.SetBounds(364, 32, 80, 26);
            addButton.Click += new EventHandler(addButton_Click);
            removeButton = new Button();
            removeButton.Text = "&Remove";
            removeButton.SetBounds(364, 64, 80, 26);
            removeButton.Click += new EventHandler(removeButton_Click);
            importButton = new Button();
            importButton.Text = "&Import";
            importButton.SetBounds(364, 206, 80, 26);
            importButton.Click += new EventHandler(importButton_Click);
            Controls.AddRange(new Control[] { filesLabel, filesListBox, addButton, removeButton, importButton });
            Text = "Import";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(456, 246);
            this.Resize += new EventHandler(Import_Resize);
        }

        /// <summary>Stops the running import after the file being converted.</summary>
        public void CancelImport()
        {
            importWorker.CancelAsync();
        }

        private void addButton_Click(object sender, EventArgs e)
        {
            if (addFileDialog.ShowDialog(this) == DialogResult.OK) AddFiles(addFileDialog.FileNames);
        }

        /// <summary>Adds the chosen PowerPoint files to the list, each once.</summary>
        public void AddFiles(string[] files)
        {
            foreach (string file in files)
            {
                // Contains compares the path strings by value, so a path chosen twice is listed
                // once; paths that differ only in letter case count as different.
                if (!filesListBox.Items.Contains(file)) filesListBox.Items.Add(file);
            }
        }

        /// <summary>
        /// The handler removes the first selected item until none are left, because each removal
        /// changes SelectedItems.
        /// </summary>
        private void removeButton_Click(object sender, EventArgs e)
        {
            while (filesListBox.SelectedItems.Count > 0) filesListBox.Items.Remove(filesListBox.SelectedItems[0]);
        }

        /// <summary>
        /// Asks before replacing a presentation that exists (No skips the file), then converts the
        /// files on the worker, showing the progress in Main's status strip.
        /// </summary>
        private void importButton_Click(object sender, EventArgs e)
        {
            if (filesListBox.Items.Count == 0)
            {
                MessageBox.Show(this, "There are no PowerPoint files to import.\r\nClick Add to choose the files you want to import.", "Import", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (checkChangesMade != null) checkChangesMade();
            ArrayList filesToImport = new ArrayList();
            foreach (string file in filesListBox.Items)
            {
                // A folder named after the file's base name counts as an existing presentation.
                // Two files with the same name in different folders therefore map to one project.
                if (Directory.Exists(ProjectFolder(file)))
                {
                    if (MessageBox.Show(this, "The presentation \"" + Path.GetFileNameWithoutExtension(file) + "\" exists in the library.\r\nDo you wish to replace it?", "Import", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) continue;
                    // ImportFile deletes the folder as well if it is still there, so the owner's
                    // handler does not have to remove it.
                    if (DeletePresentationOnOverwrightEvent != null) DeletePresentationOnOverwrightEvent(ProjectFolder(file));
                }
                filesToImport.Add(file);
            }
            importedProjects = new ArrayList();
            importedFiles = new ArrayList();
            failedFiles = new ArrayList();
            minimizeReported = false;
            // The buttons stay off until RunWorkerCompleted, so the list cannot change and a
            // second run cannot start while the worker is busy.
            addButton.Enabled = removeButton.Enabled = importButton.Enabled = false;
            ConvertProgressBar.Value = 0;
            ConvertProgressBar.Visible = true;
            // Files the user declined are left out of the worker's list but stay in the list box,
            // since only imported files are removed at the end.
            importWorker.RunWorkerAsync(filesToImport);
        }

        private void importWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            foreach (string file in (ArrayList)e.Argument)
            {
                // Cancellation is checked only here, between files, so the current conversion
                // always finishes.
                if (importWorker.CancellationPending) break;
                fileBeingImported = Path.GetFileName(file);
                try
                {
                    XmlNode project = ImportFile(file);
                    if (project == null) failedFiles.Add(file);
                    else
                    {
                        importedProjects.Add(project);
                        importedFiles.Add(file);
                    }
                }
                catch (Exception ex)
                {
                    // A failure is logged and recorded, and the loop goes on, so one bad file does
                    // not stop the other files.
                    new AuthorPointException().WriteLog(commonFields.LogFilePath, "Import of " + file + " failed in Import class: " + ex.ToString());
                    failedFiles.Add(file);
                }
            }
        }

        /// <summary>
        /// Converts one PowerPoint file into its project folder (replacing an old one) and adds the
        /// project to the solution file; null when the converter cannot read the file.
        /// </summary>
        private XmlNode ImportFile(string file)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            string projectFolder = ProjectFolder(file);
            // Example: "D:\talks\Intro.pptx" gives the project folder "Intro" beside the solution
            // file. It holds "PowerPoint", with a copy of the file and an Images folder, and "aP
            // Lite Flash", with Images, Slides and Data.
            string powerPointFolder = projectFolder + "\\PowerPoint";
            string flashFolder = projectFolder + "\\aP Lite Flash";
            string templates = commonFields.ProductInstallPath + "\\Common\\Templates\\";
            if (Directory.Exists(projectFolder)) Directory.Delete(projectFolder, true);
            foreach (string folder in new string[] { powerPointFolder + "\\Images", flashFolder + "\\Images", flashFolder + "\\Slides", flashFolder + "\\Data" })
            {
                Directory.CreateDirectory(folder);
            }
            File.Copy(file, powerPointFolder + "\\" + Path.GetFileName(file));

            PPT2Flash converter = new PPT2Flash();
            converter.FrameRate = 20;
            converter.SetImageQuality = 80;
            converter.SlideProcessedEvent += new PPT2Flash.SlideProcessed(converter_SlideProcessedEvent);
            // On failure the partly built folder is removed and null is returned, which DoWork
            // records as a failed file.
            if (!converter.ConvertPPT2Flash(powerPointFolder + "\\" + Path.GetFileName(file), powerPointFolder, true, PPT2Flash.AudioQualitySettings.High, null))
            {
                Directory.Delete(projectFolder, true);
                return null;
            }
            // The output folder is the part of PresentationFilePath before its last backslash.
            string outputFolder = converter.PresentationFilePath.Substring(0, converter.PresentationFilePath.LastIndexOf("\\"));
            foreach (string outputFile in Directory.GetFiles(outputFolder))
            {
                string fileName = Path.GetFileName(outputFile);
                string target = powerPointFolder;
                // The "-600,400.jpg" suffix is tested before the general ".jpg", so those images
                // go to PowerPoint\Images and the other JPEGs go to the Flash Images.
                // authorPresentation.xml stays put to be read below. Any file matching no test
                // goes to the PowerPoint folder.
                if (fileName.EndsWith(".swf") || fileName == "Slides.xml") target = flashFolder + "\\Slides";
                else if (fileName.EndsWith("-600,400.jpg")) target = powerPointFolder + "\\Images";
                else if (fileName.EndsWith(".jpg")) target = flashFolder + "\\Images";
                else if (fileName == "authorPresentation.xml") continue;
                File.Move(outputFile, target + "\\" + fileName);
            }
            XmlDocument data = new XmlDocument();
            data.Load(converter.PresentationFilePath);
            // The array holds pairs of an element name and its starting text. For example, entries
            // 0 and 1 become <presentationtitle>Intro</presentationtitle>.
            string[] properties = { "presentationtitle", name, "powerpointfile", Path.GetFileName(file), "presentationdescription", "",
                "presentationkeywords", "", "templatecolor", "blue", "layout", "E-Learning Standard", "audioquality", "Medium",
                "imagequality", "8", "showslidenotesinoutput", "True", "usenarrations", "True", "presentertitle", "", "presentername", "",
                "presentercompany", "", "presenteremail", "", "presenterphoto", "", "presenterphotoheight", "", "presenterphotowidth", "",
                "presentationlogo", "", "presentationlogoheight", "", "presentationlogowidth", "" };
            // The loop steps by two through the pairs. The converter's file must already contain
            // presentation/properties for the append to work.
            for (int property = 0; property < properties.Length; property += 2)
            {
                data.SelectSingleNode("presentation/properties").AppendChild(data.CreateElement(properties[property])).InnerText = properties[property + 1];
            }
            // The data is saved into Data before the output folder, with the converter's copy, is
            // deleted on the next line.
            data.Save(flashFolder + "\\Data\\authorPresentation.xml");
            Directory.Delete(outputFolder, true);
            // The template files copied here match the defaults written above, the colour blue and
            // the layout E-Learning Standard.
            File.Copy(templates + "blue.xml", flashFolder + "\\Data\\color.xml");
            File.Copy(templates + "E-Learning Standard.xml", flashFolder + "\\Data\\layout.xml");
            File.Copy(templates + "index.html", flashFolder + "\\index.html");
            File.Copy(templates + "index.swf", flashFolder + "\\index.swf");

            XmlDocument info = new XmlDocument();
            info.Load(powerPointFolder + "\\PresentationInfo.xml");
            // The result is "True" only when the trimmed text is exactly "false"; any other text,
            // including "False", gives "False".
            string rehearsed = (info.SelectSingleNode("presentation/properties/navigationonclick").InnerText.Trim() == "false").ToString();
            XmlDocument solution = new XmlDocument();
            if (File.Exists(commonFields.ProjectsSolutionPath)) solution.Load(commonFields.ProjectsSolutionPath);
            else solution.AppendChild(solution.CreateElement("solution"));
            // A project with the same location is removed first, so the solution keeps one node
            // per project folder.
            XmlNode oldProject = solution.SelectSingleNode("solution/project[@location=\"" + projectFolder + "\"]");
            if (oldProject != null) solution.DocumentElement.RemoveChild(oldProject);
            XmlElement project = solution.CreateElement("project");
            project.SetAttribute("name", name);
            project.SetAttribute("location", projectFolder);
            // The dates are stored through DateToStore so that ArrangeDateIntoSystemDateFormat can
            // parse them back for sorting.
            project.SetAttribute("dateofbuild", Common.DateToStore(DateTime.Now));
            project.SetAttribute("lastaccessdate", Common.DateToStore(DateTime.Now));
            project.SetAttribute("isRehearsed", rehearsed);
            project.SetAttribute("isNarrated", rehearsed);
            // A presentation counts as animated when any slide node has an animations child.
            project.SetAttribute("isAnimated", (info.SelectSingleNode("presentation/slides/slide/animations") != null).ToString());
            // totaltime is read as seconds; for example, 3725 becomes "01:02:05".
            project.SetAttribute("duration", TimeSpan.FromSeconds(Convert.ToDouble(info.SelectSingleNode("presentation/properties/totaltime").InnerText)).ToString(@"hh\:mm\:ss"));
            solution.DocumentElement.AppendChild(project);
            // The solution is saved after every file, so projects imported before a later failure
            // or cancel stay in the file.
            solution.Save(commonFields.ProjectsSolutionPath);
            return project;
        }

        /// <summary>
        /// The project folder of a PowerPoint file, named after it beside the solution file; a native
        /// path, as Main reads it back through Directory.GetParent.
        /// </summary>
        private string ProjectFolder(string file)
        {
            return Path.Combine(Path.GetDirectoryName(commonFields.ProjectsSolutionPath), Path.GetFileNameWithoutExtension(file));
        }

        /// <summary>
        /// This runs on the worker thread inside ConvertPPT2Flash, and ReportProgress carries the
        /// values to the UI thread. For example, slide 3 of 12 reports (int)(300 / 12) = 25
        /// percent.
        /// </summary>
        private void converter_SlideProcessedEvent(double currentslide, double totalslides, string msg)
        {
            ProcessSlideEventArgs slideArgs = new ProcessSlideEventArgs();
            slideArgs.ProcessSlideFireEventArgs((int)currentslide);
            slideArgs.totalSlides = totalslides;
            importWorker.ReportProgress((int)(currentslide * 100 / totalslides), slideArgs);
        }

        private void importWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The status text names whatever fileBeingImported holds when the handler runs on the
            // UI thread.
            ProcessSlideEventArgs slideArgs = (ProcessSlideEventArgs)e.UserState;
            ConvertProgressBar.Value = e.ProgressPercentage;
            ConvertStatusBar.Text = "Importing " + fileBeingImported + ": slide " + slideArgs.presentSlide + " of " + slideArgs.totalSlides;
        }

        /// <summary>Hands Main the imported projects and reports the files that failed.</summary>
        private void importWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Only imported files leave the list, so failed and declined files stay for another
            // try.
            foreach (string file in importedFiles) filesListBox.Items.Remove(file);
            addButton.Enabled = removeButton.Enabled = importButton.Enabled = true;
            // The event is raised even after a cancel or when nothing was imported, in which case
            // the list is empty.
            if (PresentationImportedEvent != null) PresentationImportedEvent(importedProjects);
            if (failedFiles.Count > 0)
            {
                MessageBox.Show(this, "These files could not be imported:\r\n" + string.Join("\r\n", (string[])failedFiles.ToArray(typeof(string))), "Import", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void Import_Resize(object sender, EventArgs e)
        {
            // The flag is reset only by the Import click, so repeated minimizes within one run
            // raise the event once.
            if (WindowState == FormWindowState.Minimized && importWorker.IsBusy && !minimizeReported)
            {
                minimizeReported = true;
                if (ImportWindowMinimizedEvent != null) ImportWindowMinimizedEvent();
            }
        }
    }
}

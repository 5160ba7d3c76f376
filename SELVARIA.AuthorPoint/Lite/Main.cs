/*
 * Runs the main window of the Lite application: it loads the imported presentations, wires the
 * slide and settings panels to the form, and on first display opens the import window or the
 * quick-start guide. Uploading and signing in each run on their own single-threaded apartment
 * worker behind a modal wait dialog. That worker starts a separate message loop for the Upload and
 * Share window and sends toolbar changes back to the form through Invoke. The upload window
 * reports results through events that are re-invoked on the form's thread, which then update the
 * presentation thumbnails and the settings panel. Config settings hold the chosen sharing server,
 * a comma-separated user list for each server and each user's password, stored under the user name
 * plus a server suffix.
 */
using System;
using System.Collections;
using System.Threading;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.Win32;

using SELVARIA.AuthorPoint.Common;
using FarsiLibrary.Win;

namespace SELVARIA.AuthorPoint.Lite
{
    public partial class Main : Form
    {
        private const int logoWidth = 200;
        private const int logoHeight = 55;
        private const int presenterImageWidth = 180;
        private const int presenterImageHeight = 240;

        private Form splashScreenObject = null;
        private Options optionWindow;
        private Upload uploadOptions;
        private SELVARIA.AuthorPoint.Common.Config configSettings;

        /// <summary>
        /// LoadPresentations, Main_Load and the upload paths dereference commonFields and
        /// exceptionLog, and only the three-argument constructor sets them, so the form must be
        /// built through that constructor before those run.
        /// </summary>
        private Common commonFields = null;
        private SELVARIA.AuthorPoint.APException.AuthorPointException exceptionLog = null;
        private SortedList latestAccessedPresentations = null;
        private ToolStripSplitButton importWindowToolStripButton;
        private ToolStripMenuItem importCancelToolStripMenu;
        private Import importWindow = null;        
        private string currentPresentationSelected = "";
        private string authorstreamUsers = "";
        private string wiziqUsers = "";
        private aGAlert updatesAlert  = null;
        /// <summary>
        /// Shared by the upload path and the sign-in path; each click replaces it with a fresh
        /// thread, so it only ever refers to the most recent worker.
        /// </summary>
        private Thread uploadShareThread = null;
        private Hashtable slidesInSelectedPresentation;
        private PresentationThumbnail selectedPresentationControl;
        private Common.PresenationsInfo selectedPresentation;
        /// <summary>
        /// Handed to the Upload and Share window as its SelectedPresentations; the upload-success
        /// handler later gets a table back and looks up thumbnails in it by presentation name.
        /// </summary>
        private Hashtable selectedPresentationControls;
        private string presenterProfileUsed = "";
        /// <summary>
        /// Recreated empty in LoadPresentations and passed to the upload window through
        /// LoadPresentationsnfo, so the upload window reads the same instance the form holds.
        /// </summary>
        private Dictionary<string, Common.PresenationsInfo> selectedPresentationInfoStructures;
        private ArrayList currentSelectedPresentationsNames;
        private PresentationThumbnail lastClickedPresentation;
        private SlideThumbnail selectedSlideControl;
        private Keys keyPressed = Keys.None;
        private bool isSavingChanges = false;
        private bool mainFormIsActive = true;
        private int progressValue = 0;
        int frameRate = 20;
        private QuickStart quickStartWindow = null;
        private string presentationBeingSaved="";
        private Options optionsObject=null;
        private string serverConnectionMessage = "";
        private string currentUserName;
        private string currentUserPassword;
        /// <summary>
        /// Comma-separated user names for the current server, read from the "aSUsersList" or
        /// "wiziqUsersList" setting; sign-in appends to it and writes it back.
        /// </summary>
        private string usersList;
        /// <summary>
        /// Maps each user name in usersList to the password stored under that name plus
        /// appendValue; it is rebuilt on each upload run and created on demand by sign-in if still
        /// null.
        /// </summary>
        private Hashtable listofUsers;
        /// <summary>
        /// LoadPresentations sets this back to true each time it runs.
        /// </summary>
        private bool raisePresentationClick = true;
        /// <summary>
        /// Worker threads close this dialog by setting ShouldCloseNow; every exit path of both
        /// worker methods, the exception handlers included, sets it, so the modal dialog does not
        /// stay open after the worker ends.
        /// </summary>
        private WaitDialog openWaitDialog;
        /// <summary>
        /// Either "authorSTREAM" or another value meaning WizIQ; each comparison in this class
        /// checks only for "authorSTREAM", so any other string, including the initial empty one,
        /// follows the WizIQ branch.
        /// </summary>
        private string currentSelectedServer = "";
        /// <summary>
        /// Suffix added to a user name to form the config key of that user's password: "_AS" for
        /// authorSTREAM and "_WZ" for WizIQ, so user "u1" is stored as "u1_AS" or "u1_WZ".
        /// </summary>
        private string appendValue = "";
        private bool updatesButtonClicked = false;

        private NewUploadShare uploadShare = null;

        internal RemovePresentation RemovePresentationObject;
        internal SetMenusItems SetMenusItemsObject;
        internal ClearSlides ClearSlidesObject;
        /// <summary>
        /// Built from UpdateStatusMethod in both constructors; worker threads pass it to Invoke
        /// with a key string such as "logintoolstrip" so that toolbar changes run on the form's own
        /// thread.
        /// </summary>
        public UpdateStatusOnUI updateStatusObject;

        #region Controls
        private System.ComponentModel.IContainer components = null;
        private MenuStrip mainMenuStrip;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem importToolStripMenuItem;
        private ToolStripMenuItem viewToolStripMenuItem;
        private ToolStripSeparator firstToolStripSeparator;
        private ToolStripMenuItem saveToolStripMenuItem;
        private ToolStripSeparator secondToolStripSeparator;
        private ToolStripMenuItem deleteToolStripMenuItem;
        private ToolStripSeparator thirdToolStripSeparator;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem toolsToolStripMenuItem;
        private ToolStripMenuItem uploadAndShareToolStripMenuItem;
        private ToolStripMenuItem refreshToolStripMenuItem;
        private ToolStripSeparator fourthToolStripSeparator;
        private ToolStripMenuItem optionsToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem upgradeToolStripMenuItem;
        private ToolStripMenuItem installAuthorPOINTToolStripMenuItem;
        private ToolStripMenuItem whyAuthorPOINTToolStripMenuItem;
        private ToolStripSeparator fifthToolStripSeparator;
        private ToolStripMenuItem checkForUpdatesToolStripMenuItem;
        private ToolStripMenuItem quickStartWithAuthorPOINTLiteToolStripMenuItem;
        private ToolStripMenuItem onlineHelpCenterToolStripMenuItem;
        private ToolStripMenuItem reportAProblemToolStripMenuItem;
        private ToolStripSeparator sixthToolStripSeparator;
        private ToolStripMenuItem customerExperienceProgramToolStripMenuItem;
        private ToolStripSeparator seventhToolStripSeparator;
        private ToolStripMenuItem aboutAPLiteToolStripMenuItem;
        private AGToolStripContainer mainToolStripContainer;
        private ToolStrip mainToolStrip;
        private ToolStripButton importToolStripButton;
        private ToolStripButton saveToolStripButton;
        private ToolStripButton viewToolStripButton;
        private ToolStripButton deleteToolStripButton;
        private ToolStripSeparator eightthToolStripSeparator;
        private ToolStripButton uploadAndShareToolStripButton;
        private ToolStripButton previousToolStripButton;
        private ToolStripButton nextSlideToolStripButton;
        private AGSplitContainer presentationSplitContainer;
        private FATabStrip presentationsTabStrip;
        private FATabStripItem presentationsTabStripItem;
        private AGSplitContainer slideSplitContainer;
        private FATabStrip slidesTabStrip;
        private FATabStripItem slidesTabStripItem;
        private ToolStrip loginToolStrip;
        private ToolStripLabel emailToolStripLabel;
        private ToolStripTextBox emailIDToolStripTextBox;
        private ToolStripLabel passwordToolStripLabel;
        private ToolStripTextBox pwdToolStripTextBox;
        private ToolStripButton signInToolStripButton;
        private ToolStripSeparator ninthToolStripSeparator;
        private ToolStripButton forgotPasswordToolStripButton;
        private ToolStripButton signUpToolStripButton;
        private ToolStripButton closeLoginToolStripButton;
        private BackgroundWorker saveChangesBackgroundWorker;
        private AGFlowLayoutPanel presentationsFlowLayoutPanel;
        private PresentationSettings presentationSettingsObject;
        private Slide selectedSlide;
        private ContextMenuStrip presentationsContextMenu;
        private ToolStripMenuItem viewPopUpToolStripMenuItem;
        private ToolStripMenuItem uploadToaSPopUpToolStripMenutem;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripMenuItem deletePopUpToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripMenuItem importMoreToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripMenuItem showAllToolStripMenuItem;
        private ToolStripMenuItem recentToolStripMenuItem;
        private AGFlowLayoutPanel slidesFlowLayoutPanel;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel statusToolStripLabel;
        private ToolStripProgressBar statusProgressBarObject;
        private ToolStripStatusLabel dummyToolStripStatusLabel;
        private ToolStripProgressBar progressBar;
        private BackgroundWorker backgroundWorkerObject;
        private ToolStripLabel servertoolStripLabel;
        private ToolStripComboBox servertoolStripComboBox;
        #endregion

        #region Native Methods
        /// <summary>
        /// These user32 imports take window handles as int.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern int SetForegroundWindow(int hWnd);

        [DllImport("user32.dll", EntryPoint = "IsIconic")]
        private static extern bool IsIconic(int hWnd);

        [DllImport("user32.dll", EntryPoint = "ShowWindow")]
        private static extern int ShowWindow(int hWnd, int nCmdWindow);
        #endregion

        #region Constructors
        /// <summary>
        /// Sets the paint styles before InitializeComponent and leaves commonFields and
        /// exceptionLog null, so this form cannot go through LoadPresentations.
        /// </summary>
        public Main()
        {
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            InitializeComponent();
            updateStatusObject = new UpdateStatusOnUI(UpdateStatusMethod);
            configSettings = new SELVARIA.AuthorPoint.Common.Config();
        }

        /// <summary>
        /// Sets the paint styles after InitializeComponent and adds OptimizedDoubleBuffer, which
        /// together with AllPaintingInWmPaint and UserPaint lets the form draw through an
        /// off-screen buffer.
        /// </summary>
        public Main(Form splashScreen, Common commonClassObject, SELVARIA.AuthorPoint.APException.AuthorPointException excepObject)
        {
            InitializeComponent();
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            splashScreenObject = splashScreen;
            commonFields = commonClassObject;
            exceptionLog = excepObject;
            updateStatusObject = new UpdateStatusOnUI(UpdateStatusMethod);
            configSettings = new SELVARIA.AuthorPoint.Common.Config();
        }
        #endregion
       
        #region Open Presentations Methods used while Initialization
        /// <summary>
        /// Method that loads all the presentations and the first presentation's slides
        /// </summary>
        public void LoadPresentations()
        {
            try
            {
                // Each call starts with empty selection collections, so presentations selected
                // before a reload are forgotten.
                raisePresentationClick = true;
                selectedPresentationControls = new Hashtable();
                currentSelectedPresentationsNames = new ArrayList();
                selectedPresentationInfoStructures = new Dictionary<string, Common.PresenationsInfo>();

                selectedSlide.SetCommonObject = commonFields;
                // The first presentation's slides are loaded from the Load handler wired next, not
                // here.
                selectedSlide.LoadFirstTime = false;
                //Loading The first Presentation's slides
                selectedSlide.Load += new EventHandler(selectedSlide_Load);

                presentationSettingsObject.SetCommonFieldsObject = commonFields;
                presentationSettingsObject.changeSaveStatusObject += new PresentationSettings.ChangeSaveStatus(presentationSettingsObject_changeSaveStatusObject);
                
                // Default values are applied after the common fields object is assigned, since the
                // settings panel gets its shared state from that object.
                presentationSettingsObject.SetDefaultValues();
                selectedSlide.SetSlideEvent += new Slide.SetSlide(selectedSlide_SetSlideEvent);
                selectedSlide.changeSaveStatusObject += new Slide.ChangeSaveStatus(selectedSlide_changeSaveStatusObject);                   
                
                exceptionLog.WriteLog(commonFields.LogFilePath, "Start Loading presentations in Main class.Called method FillPresentationsSortList---\r\n");
                
                // Runs before the presentation list is filled so that the "upgrade" setting and
                // the install menu items are settled first.
                CheckInstallation();
                                            
                FillPresentationsSortList();                
            }
            catch (Exception excep)
            {
                // The failure is logged and rethrown, so the caller still sees the exception after
                // the log entry is written.
                exceptionLog.WriteLog(commonFields.LogFilePath, "Exception While Loading presentations in Main class. \r\n" + excep.ToString());              
                throw;
            }
        }

        private void Main_Load(object sender, EventArgs e)
        {
            // Splitter sizes depend on selectedPresentationControl, so they can only be set after
            // LoadPresentations has picked a presentation.
            SetFormDisplay();
            if (selectedSlideControl != null)
            {
                // Clicking the selected slide's thumbnail in code makes the slide panel show that
                // slide when the form first opens.
                selectedSlideControl.RaiseClickEvent();
            }
            backgroundWorkerObject.RunWorkerAsync();

            // With no thumbnails in the flow panel there is nothing to show, so the import window
            // opens at once, as though the toolbar Import button had been pressed.
            if ((presentationsFlowLayoutPanel.Controls.Count) < 1)
            {
                importToolStripButton_Click(sender, e);
            }
            // The quick-start guide opens as an owned window only while the ShowQuickStart option
            // is on; unticking it there clears that option through the handler wired below.
            if (commonFields.ShowQuickStart)
            {
                quickStartWindow = new QuickStart();
                quickStartWindow.ShowWindowsEvent += new QuickStart.ShowWindows(quickStartWindow_ShowWindowsEvent);
                quickStartWindow.QuickStartOptionChangedEvent += new QuickStart.QuickStartOptionChanged(quickStartWindow_QuickStartOptionChangedEvent);
                quickStartWindow.Show(this);
            }
        }

        /// <summary>
        /// Sets the "upgrade" setting and the install menu items based on whether the PowerPoint
        /// add-in registry key exists under LocalMachine.
        /// </summary>
        private void CheckInstallation()
        {
            try 
            {
                RegistryKey newregkey = null;
                newregkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Office\\PowerPoint\\Addins\\selriRelPPT.Connect");
                // Key found means the full add-in is installed: "upgrade" becomes "False" and the
                // install and why-install items and their separator are hidden; otherwise all
                // three are shown and "upgrade" becomes "True".
                if (newregkey != null) //If registry key exist
                {                    
                    newregkey.Close();
                    configSettings.SetConfigSettings("upgrade", false.ToString());                    
                    installAuthorPOINTToolStripMenuItem.Visible = false;
                    whyAuthorPOINTToolStripMenuItem.Visible = false;
                    fifthToolStripSeparator.Visible = false;
                }
                else
                {
                    configSettings.SetConfigSettings("upgrade", true.ToString());
                    installAuthorPOINTToolStripMenuItem.Visible = true;
                    whyAuthorPOINTToolStripMenuItem.Visible = true;
                    fifthToolStripSeparator.Visible = true;
                }
            }
            catch
            {
            }        
        }

        #endregion

        #region Events that are invoked as a result of actions in PresentationThumbnais and SlideThumnails
        /// <summary>
        /// Maps the quick-start button names "import", "upload" and "options" to the matching
        /// actions; any other name does nothing.
        /// </summary>
        void quickStartWindow_ShowWindowsEvent(string windowName)
        {
            switch (windowName)
            {
                case "import":
                    OpenImportWindow();
                    break;
                case "upload":
                    // A disabled upload button is treated as having nothing to upload, so the user
                    // is told and sent to the import window.
                    if (!uploadAndShareToolStripButton.Enabled)
                    {
                        MessageBox.Show("There are no presentations to upload. authorPOINT Lite will now open" + "\r\n" + "the Import window in which you can Import PowerPoint files.", "Import Presentations to Upload", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        OpenImportWindow();
                    }
                    else
                    {
                        uploadShareToolStripButton_Click(this, new EventArgs());
                    }
                    break;
                case "options":
                    optionsToolStripMenuItem_Click(this, new EventArgs());
                    break;
            }
        }

        void quickStartWindow_QuickStartOptionChangedEvent(bool quickStartValue)
        {
            commonFields.ShowQuickStart = quickStartValue;
        }

        private void SetFormDisplay()
        {
            pwdToolStripTextBox.TextBox.PasswordChar = '*';

            if (selectedPresentationControl != null)
            {
                // Example: a thumbnail 150 pixels wide puts the splitter at 180; a working area
                // 1040 pixels high puts the slide splitter at 760.
                presentationSplitContainer.Visible = true;
                //This piece of code to adjust the height of the split panel

                // This statement with set the width of the presentations flow layout panel
                // to 1.2 times that of the thumbnail of the presentation
                presentationSplitContainer.SplitterDistance = (int)(selectedPresentationControl.Width * 1.2);
                slideSplitContainer.SplitterDistance = Screen.PrimaryScreen.WorkingArea.Height - 280;
            }
        } 

        private void slideObject_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs on the STA worker started by uploadShareToolStripButton_Click, which is why every
        /// change to the main form goes through Invoke.
        /// </summary>
        private void UploadAndShareOnline()
        {
            try
            {
                string serverURL = "";
                // An empty "sharingPlatform" setting falls back to authorSTREAM, so a new install
                // uploads there.
                currentSelectedServer = configSettings.GetConfigSettings("sharingPlatform");
                if (currentSelectedServer == "")
                {
                    currentSelectedServer = "authorSTREAM";
                }

                if (currentSelectedServer == "authorSTREAM")
                {
                    serverURL = "www.authorstream.com";
                }
                else
                {
                    serverURL = "www.wiziq.com";
                }
               
                // Reads the server's default user, that user's password from the key name plus
                // suffix, and the comma-separated list of known users.
                if (currentSelectedServer == "authorSTREAM")
                {
                    currentUserName = configSettings.GetConfigSettings("defaultAsUser");
                    appendValue = "_AS";
                    currentUserPassword = configSettings.GetConfigSettings(currentUserName + appendValue);
                    usersList = configSettings.GetConfigSettings("aSUsersList");
                }
                else
                {
                    currentUserName = configSettings.GetConfigSettings("defaultWiziqUser");
                    appendValue = "_WZ";
                    currentUserPassword = configSettings.GetConfigSettings(currentUserName + appendValue);
                    usersList = configSettings.GetConfigSettings("wiziqUsersList");
                }

                listofUsers = new Hashtable();

                // The empty check avoids adding a blank user, since splitting an empty string
                // gives one empty item. Duplicates are skipped, so "u1,u2,u1" yields two entries,
                // each with its password read from config.
                if (usersList != "")
                {
                    foreach (string uploadUserName in usersList.Split(','))
                    {
                        if (!listofUsers.ContainsKey(uploadUserName))
                        {
                            listofUsers.Add(uploadUserName, configSettings.GetConfigSettings(uploadUserName + appendValue));
                        }
                    }
                }

                // Without a default user for the server the window is not opened; the
                // "nodefaultuser" status is sent instead, and the wait dialog closes through the
                // assignment after this block.
                if (currentUserName != "")
                {
                    // The server must answer before any login is tried; on failure
                    // serverConnectionMessage holds the text shown to the user.
                    if (CheckServerConnections(serverURL))
                    {
                        if (currentSelectedServer == "authorSTREAM")
                        {
                            uploadOptions = new Upload(Common.SharingServer.authorSTREAM);
                        }
                        else
                        {
                            uploadOptions = new Upload(Common.SharingServer.WizIQ);
                        }
                        uploadOptions.LoginName = currentUserName;
                        uploadOptions.LoginPassword = currentUserPassword;                        

                        uploadShare = new NewUploadShare(commonFields, uploadOptions);
                        // The window still opens when validation fails, but in ValidateUser view
                        // so that the user can correct the stored login.
                        if (!uploadOptions.ValidateUser())
                        {
                            uploadShare.SetView(NewUploadShare.ViewMode.ValidateUser);
                        }
                        else
                        {
                            uploadShare.SetView(NewUploadShare.ViewMode.Normal);
                        }

                        if (currentSelectedServer == "authorSTREAM")
                        {
                            uploadShare.UploadShareServer = NewUploadShare.UploadServer.authorstream;
                        }
                        else
                        {
                            uploadShare.UploadShareServer = NewUploadShare.UploadServer.wiziq;
                        }
                        
                        this.Invoke(updateStatusObject, "uploadandsharetoolstrip", "");
                        uploadShare.StartPosition = FormStartPosition.CenterScreen;
                        uploadShare.syncPresentations += new NewUploadShare.SyncPresentationsOnline(uploadShare_syncPresentations);
                        // The upload window receives the form's own selection collections, and the
                        // two event handlers wired here write its results back onto the
                        // thumbnails.
                        uploadShare.LoadPresentationsnfo(selectedPresentationInfoStructures);
                        uploadShare.SelectedPresentations = selectedPresentationControls;
                        uploadShare.uploadedPresentationSuccessful += new NewUploadShare.UploadedPresentationSuccessful(uploadShare_uploadedPresentationSuccessful);
                        uploadShare.UserMailId = currentUserName;
                        uploadShare.UploadUsers = listofUsers;
                        uploadShare.ConfigObject = configSettings;
                        uploadShare.UploadUsersList = usersList;

                        this.Invoke(updateStatusObject, "logintoolstrip", "");                
                        // The wait dialog is told to close just before the upload window's message
                        // loop starts, because Application.Run blocks this thread until the upload
                        // window closes.
                        openWaitDialog.ShouldCloseNow = true;
                        Application.Run(uploadShare);
                    }
                    else
                    {
                        openWaitDialog.ShouldCloseNow = true;
                        this.Invoke(updateStatusObject, "uploadandsharetoolstrip", "");
                        this.Invoke(updateStatusObject, "logintoolstrip", "hide");
                        MessageBox.Show(serverConnectionMessage, "Upload and Share", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
                else
                {
                    this.Invoke(updateStatusObject, "nodefaultuser", "");
                }

                // Reached after the upload window closes or when no default user exists; it covers
                // the paths that did not close the dialog earlier.
                openWaitDialog.ShouldCloseNow = true;
            }
            catch (System.Threading.ThreadAbortException threadAbortObject)
            {
                openWaitDialog.ShouldCloseNow = true;
                threadAbortObject = null;
            }
            catch (Exception excep)
            {
                openWaitDialog.ShouldCloseNow = true;
                this.Invoke(updateStatusObject, "uploadandsharetoolstrip", "");
                MessageBox.Show("The server is not responding at the moment. Try again later." + "\r\n" + "If problem persists, Contact authorPOINT support@helpdesk.example","Upload and Share", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);            
            }
        }        

        /// <summary>
        /// The worker must start only after the wait dialog is shown, so it is started from the
        /// dialog's Shown event; ShowDialog then blocks this handler until the worker closes the
        /// dialog.
        /// </summary>
        private void uploadShareToolStripButton_Click(object sender, EventArgs e)
        {
            if (!FindWindow("Upload and Share"))
            {
                openWaitDialog = new WaitDialog();
                uploadShareThread = new Thread(new ThreadStart(UploadAndShareOnline));
                // The upload window runs its own message loop on this thread, and Windows Forms
                // needs a single-threaded apartment for that.
                uploadShareThread.SetApartmentState(ApartmentState.STA);
                openWaitDialog.Shown += delegate { uploadShareThread.Start(); };
                openWaitDialog.ShowDialog();
            }
            else
            {
                // If an Upload and Share window is already open, no second worker starts; only the
                // toolbar status is refreshed.
                this.Invoke(updateStatusObject, "uploadandsharetoolstrip", "");
            }
        }        

        private void uploadShare_syncPresentations(Hashtable missingOnAS, string serverName)
        {
            // The Upload and Share window raises this on its own thread, so the main form's
            // controls are changed on the UI thread through Invoke.
            if (this.InvokeRequired)
            {
                this.Invoke(new NewUploadShare.SyncPresentationsOnline(uploadShare_syncPresentations), missingOnAS, serverName);
                return;
            }
            PresentationThumbnail selectedControl;
            int statusVal;           
            foreach (DictionaryEntry eachMissingPresentation in missingOnAS)
            {                
                // Each entry's value is the name of a thumbnail control in the flow panel; the
                // string indexer returns null for an unknown name, and such entries are skipped.
                selectedControl = (PresentationThumbnail)presentationsFlowLayoutPanel.Controls[eachMissingPresentation.Value.ToString()];
                if (selectedControl != null)
                {
                    // Only the flags and link of the server that reported the presentation as
                    // missing are cleared; the other server's upload state stays as it was.
                    if (serverName == "authorSTREAM")
                    {
                        selectedControl.GetPresentationInfo.aSLink = "";
                        selectedControl.GetPresentationInfo.isUploadedOnaS = false;
                    }
                    else
                    {
                        selectedControl.GetPresentationInfo.wzLink = "";
                        selectedControl.GetPresentationInfo.isUploadedOnWiziq = false;
                    }

                    // The status number starts at 1 and goes up one step for animations, one for
                    // audio and one for an authorSTREAM upload. Example: animations, audio and an
                    // authorSTREAM upload give 1, 2, 3, 4. When authorSTREAM sent this event its
                    // flag was just cleared, so the last step never applies then.
                    statusVal = 1;
                    if (selectedControl.GetPresentationInfo.hasAnimations)
                    {
                        statusVal = 2;
                    }
                    if (selectedControl.GetPresentationInfo.hasAudio)
                    {
                        if (statusVal == 1)
                            statusVal = 2;
                        else
                            statusVal = 3;
                    }
                    if (selectedControl.GetPresentationInfo.isUploadedOnaS)
                    {
                        if (statusVal == 1)
                        {
                            statusVal = 2;
                        }
                        else if (statusVal == 2)
                            statusVal = 3;
                        else
                            statusVal = 4;
                    }
                    selectedControl.SyncNonExisting(statusVal);
                    // The settings panel shows the links of the selected presentation only, so its
                    // link is cleared only when the changed thumbnail is the selected one.
                    if (selectedPresentationControl.Equals(selectedControl))
                    {
                        if (serverName == "authorSTREAM")
                            presentationSettingsObject.SetASLink("");
                        else
                            presentationSettingsObject.SetWZLink("");
                    }
                }
            }
        }

        /// <summary>
        /// Raised by the upload window after each upload finishes; presentationUploaded is the key
        /// into the table the window passes back, and unknown keys are ignored.
        /// </summary>
        void uploadShare_uploadedPresentationSuccessful(Hashtable selectedPresentationForUpload, string presentationUploaded, string presentationUrl, string serverName)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new NewUploadShare.UploadedPresentationSuccessful(uploadShare_uploadedPresentationSuccessful), selectedPresentationForUpload, presentationUploaded, presentationUrl, serverName);
                return;
            }
            if (selectedPresentationForUpload.ContainsKey(presentationUploaded))
            {
                PresentationThumbnail presentationControlToModify;

                presentationControlToModify = (PresentationThumbnail)selectedPresentationForUpload[presentationUploaded];

                if (serverName == "authorSTREAM")
                {
                    presentationControlToModify.GetPresentationInfo.isUploadedOnaS = true;
                    presentationControlToModify.GetPresentationInfo.aSLink = presentationUrl;
                }
                else
                {
                    presentationControlToModify.GetPresentationInfo.isUploadedOnWiziq = true;
                    presentationControlToModify.GetPresentationInfo.wzLink = presentationUrl;
                }

                // infoVal counts animations and audio the same way as the sync handler: 1 for
                // neither, 2 for one, 3 for both.
                int infoVal = 1;
                if (presentationControlToModify.GetPresentationInfo.hasAnimations)
                {
                    infoVal = 2;
                }
                if (presentationControlToModify.GetPresentationInfo.hasAudio)
                {
                    if (infoVal == 1)
                        infoVal = 2;
                    else
                        infoVal = 3;
                }
                // The authorSTREAM status leaves out the upload flag, while the WizIQ status below
                // moves up one step when the presentation is also on authorSTREAM. Example: audio
                // only and already on authorSTREAM gives 2, then 3 for UpdateStatusWiziq.
                if (serverName == "authorSTREAM")
                {
                    presentationControlToModify.UpdateStatus(infoVal);
                    if (selectedPresentationControl.Equals(presentationControlToModify))
                    {
                        presentationSettingsObject.SetASLink(presentationUrl);
                    }                 
                }
                else
                {
                    if (presentationControlToModify.GetPresentationInfo.isUploadedOnaS)
                    {
                        switch (infoVal)
                        {
                            case 1:
                                infoVal = 2;
                                break;                            
                            case 2:
                                infoVal = 3;
                                break;
                            case 3:
                                infoVal = 4;
                                break;
                        }
                    }
                    presentationControlToModify.UpdateStatusWiziq(infoVal);
                    if (selectedPresentationControl.Equals(presentationControlToModify))
                    {
                        presentationSettingsObject.SetWZLink(presentationUrl);
                    }
                }

            }
        }

        /// <summary>
        /// Runs on the STA worker started by signInToolStripButton_Click, using the name and
        /// password already copied from the login toolbar. It uses whatever currentSelectedServer
        /// holds at that moment and does not read "sharingPlatform".
        /// </summary>
        private void SignInThread()
        {
            try
            {
                string serverURL = "";
                if (currentSelectedServer == "authorSTREAM")
                {
                    uploadOptions = new Upload(Common.SharingServer.authorSTREAM);
                    serverURL = "www.authorstream.com";
                    appendValue = "_AS";
                    usersList = configSettings.GetConfigSettings("aSUsersList");
                }
                else
                {
                    uploadOptions = new Upload(Common.SharingServer.WizIQ);
                    serverURL = "www.wiziq.com";
                    appendValue = "_WZ";
                    usersList = configSettings.GetConfigSettings("wiziqUsersList");
                }
                uploadOptions.LoginName = currentUserName;
                uploadOptions.LoginPassword = currentUserPassword;                
                // An unreachable server stops sign-in before any login is tried and shows
                // serverConnectionMessage.
                if (CheckServerConnections(serverURL))
                {
                    // A failed login closes the wait dialog and returns before anything is saved,
                    // so only logins that pass validation reach the config settings.
                    if (!uploadOptions.ValidateUser())
                    {
                        openWaitDialog.ShouldCloseNow = true;
                        this.Invoke(updateStatusObject, "usernotvalidated", "");                        
                        MessageBox.Show("Please enter a valid E-mail Id and password as on " + currentSelectedServer + "." + "\r\n" + "To create a free account, click on ‘Sign Up’.", "Invalid E-Mail Id/password", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                    else
                    {
                        // check for dictionary object

                        if (listofUsers == null)
                        { 
                            listofUsers = new Hashtable(); 
                        }
                        if (currentSelectedServer == "authorSTREAM")
                        {
                            // A new user is added to the comma-separated list, with no leading
                            // comma when the list is empty. Example: list "u1" and new user "u2"
                            // gives "u1,u2". That user then becomes the server's default, and the
                            // password is stored under the name plus suffix.
                            if (!listofUsers.ContainsKey(currentUserName))
                            {
                                if(usersList=="")
                                    usersList = currentUserName;
                                else
                                    usersList = usersList + "," + currentUserName;
                                configSettings.SetConfigSettings("aSUsersList", usersList);
                                listofUsers.Add(currentUserName, currentUserPassword);                                
                            }
                            configSettings.SetConfigSettings("defaultAsUser", currentUserName);
                            configSettings.SetConfigSettings(currentUserName+appendValue, currentUserPassword);

                        }
                        else
                        {
                            if (!listofUsers.ContainsKey(currentUserName))
                            {
                                if(usersList=="")
                                    usersList = currentUserName;
                                else
                                    usersList = usersList + "," + currentUserName;
                                configSettings.SetConfigSettings("wiziqUsersList", usersList);
                                listofUsers.Add(currentUserName, currentUserPassword);                                
                            }
                            configSettings.SetConfigSettings("defaultWiziqUser", currentUserName);
                            configSettings.SetConfigSettings(currentUserName+appendValue, currentUserPassword);
                        }                        
                        // starting new form
                        NewUploadShare signInUploadShare = new NewUploadShare(commonFields, uploadOptions);
                        if (currentSelectedServer == "authorSTREAM")
                        {
                            signInUploadShare.UploadShareServer = NewUploadShare.UploadServer.authorstream;
                        }
                        else
                        {
                            signInUploadShare.UploadShareServer = NewUploadShare.UploadServer.wiziq;
                        }
                        signInUploadShare.StartPosition = FormStartPosition.CenterScreen;
                        this.Invoke(updateStatusObject, "uploadandsharetoolstrip", "");
                        signInUploadShare.SetView(NewUploadShare.ViewMode.Normal);
                        signInUploadShare.syncPresentations += new NewUploadShare.SyncPresentationsOnline(uploadShare_syncPresentations);

                        signInUploadShare.LoadPresentationsnfo(selectedPresentationInfoStructures);
                        signInUploadShare.SelectedPresentations = selectedPresentationControls;
                        signInUploadShare.uploadedPresentationSuccessful += new NewUploadShare.UploadedPresentationSuccessful(uploadShare_uploadedPresentationSuccessful);
                        signInUploadShare.UserMailId = currentUserName;
                        signInUploadShare.UploadUsers = listofUsers;
                        signInUploadShare.ConfigObject = configSettings;
                        signInUploadShare.UploadUsersList = usersList;
                        
                        this.Invoke(updateStatusObject, "logintoolstrip", "");                
                        openWaitDialog.ShouldCloseNow = true;
                        // This thread's message loop serves the upload window until it closes; the
                        // wait dialog was told to close just before.
                        Application.Run(signInUploadShare);
                    }

                }
                else
                {
                    openWaitDialog.ShouldCloseNow = true;
                    this.Invoke(updateStatusObject, "uploadandsharetoolstrip", "");
                    this.Invoke(updateStatusObject, "logintoolstrip", "hide");
                    MessageBox.Show(serverConnectionMessage, "Upload and Share", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }

            }
            catch (System.Threading.ThreadAbortException threadAbortObject)
            {
                openWaitDialog.ShouldCloseNow = true;
                threadAbortObject = null;
            }
            catch (Exception excep)
            {
                openWaitDialog.ShouldCloseNow = true;
                MessageBox.Show("The server is not responding at the moment. Try again later." + "\r\n" + "If problem persists, Contact authorPOINT support@helpdesk.example", "Upload and Share", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);            
            }
        }

       
        /// <summary>
        /// Checks the login fields on the UI thread, then hands the server work to SignInThread
        /// behind a wait dialog, so the form stays responsive.
        /// </summary>
        private void signInToolStripButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (!FindWindow("Upload and Share"))
                {
                    // Both fields are trimmed before the checks, so input made only of spaces
                    // counts as empty.
                    currentUserName = emailIDToolStripTextBox.Text.Trim();
                    currentUserPassword = pwdToolStripTextBox.Text.Trim();

                    if (currentUserName == "")
                    {
                        MessageBox.Show("Enter your E-mail Id", "Upload and Share", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        emailIDToolStripTextBox.SelectAll();
                        return;
                    }

                    if (currentUserPassword == "")
                    {
                        MessageBox.Show("Enter Password", "Upload and Share", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        pwdToolStripTextBox.SelectAll();
                        return;
                    }

                    // The address format is checked locally before any server call is made.
                    if (!commonFields.ValidateEmail(currentUserName))
                    {
                        MessageBox.Show("Please enter a valid Login e-mail address", "Upload and Share", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        emailIDToolStripTextBox.SelectAll();
                        return;
                    }                    

                    openWaitDialog = new WaitDialog();
                    // starting new thread
                    uploadShareThread = new Thread(new ThreadStart(SignInThread));
                    // A background thread does not keep the process alive once the main window has
                    // closed.
                    uploadShareThread.IsBackground = true;
                    uploadShareThread.SetApartmentState(ApartmentState.STA);

                    // The worker is started from the dialog's Shown event so that the dialog is on
                    // screen before any close request arrives.
                    openWaitDialog.Shown += delegate { uploadShareThread.Start(); };

                    openWaitDialog.ShowDialog();
                }
                else
                {
                    this.Invoke(updateStatusObject, "uploadandsharetoolstrip", "");
                }

            }
            catch (System.Threading.ThreadAbortException threadAbortObject)
            {
                openWaitDialog.ShouldCloseNow = true;
                threadAbortObject = null;
            }
            catch (Exception excep)
            {
                openWaitDialog.ShouldCloseNow = true;
                MessageBox.Show(excep.ToString());
            }        
        }        
        
        
        #endregion       

        private void optionsObject_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Options changes reach the settings panel only when the profile changed; any error
            // goes to the console and the window still closes.
            try
            {
                if (optionsObject.ProfileHasChanged)
                {
                    presentationSettingsObject.SetOptionsWindow = optionsObject;
                }

            }
            catch (Exception excep)
            {
                Console.WriteLine(excep.ToString());
            }
        }

        private void participateInOurCustomerExperienceProgramToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SELVARIA.AuthorPoint.Common.CustomerInfo customerInfoObject;
            // commonFields is passed by reference, so the dialog can replace the form's shared
            // common object.
            customerInfoObject = new SELVARIA.AuthorPoint.Common.CustomerInfo(ref commonFields);
            customerInfoObject.ShowDialog();
        }

        private void aboutAuthorPOINTLiteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AboutUs objAboutUs = new AboutUs();
            objAboutUs.ShowDialog();
        }
        
    }       
}

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarsiLibrary.Win;

namespace SELVARIA.AuthorPoint.Lite
{
    public partial class Main
    {
        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new Container();
            this.mainMenuStrip = new MenuStrip();
            this.fileToolStripMenuItem = new ToolStripMenuItem("&File");
            this.importToolStripMenuItem = new ToolStripMenuItem("&Import...");
            this.viewToolStripMenuItem = new ToolStripMenuItem("&View");
            this.firstToolStripSeparator = new ToolStripSeparator();
            this.saveToolStripMenuItem = new ToolStripMenuItem("&Save");
            this.secondToolStripSeparator = new ToolStripSeparator();
            this.deleteToolStripMenuItem = new ToolStripMenuItem("&Delete");
            this.thirdToolStripSeparator = new ToolStripSeparator();
            this.exitToolStripMenuItem = new ToolStripMenuItem("E&xit");
            this.toolsToolStripMenuItem = new ToolStripMenuItem("&Tools");
            this.uploadAndShareToolStripMenuItem = new ToolStripMenuItem("&Upload and Share");
            this.refreshToolStripMenuItem = new ToolStripMenuItem("&Refresh");
            this.fourthToolStripSeparator = new ToolStripSeparator();
            this.optionsToolStripMenuItem = new ToolStripMenuItem("&Options...");
            this.helpToolStripMenuItem = new ToolStripMenuItem("&Help");
            this.installAuthorPOINTToolStripMenuItem = new ToolStripMenuItem("Install authorPOINT");
            this.whyAuthorPOINTToolStripMenuItem = new ToolStripMenuItem("Why authorPOINT?");
            this.fifthToolStripSeparator = new ToolStripSeparator();
            this.checkForUpdatesToolStripMenuItem = new ToolStripMenuItem("Check for updates");
            this.quickStartWithAuthorPOINTLiteToolStripMenuItem = new ToolStripMenuItem("Quick start with authorPOINT Lite");
            this.onlineHelpCenterToolStripMenuItem = new ToolStripMenuItem("Online help center");
            this.reportAProblemToolStripMenuItem = new ToolStripMenuItem("Report a problem");
            this.sixthToolStripSeparator = new ToolStripSeparator();
            this.customerExperienceProgramToolStripMenuItem = new ToolStripMenuItem("Customer experience program...");
            this.seventhToolStripSeparator = new ToolStripSeparator();
            this.aboutAPLiteToolStripMenuItem = new ToolStripMenuItem("&About aP Lite");
            this.upgradeToolStripMenuItem = new ToolStripMenuItem("&Upgrade");
            this.mainToolStripContainer = new AGToolStripContainer();
            this.mainToolStrip = new ToolStrip();
            this.importToolStripButton = new ToolStripButton("Import");
            this.saveToolStripButton = new ToolStripButton("Save");
            this.viewToolStripButton = new ToolStripButton("View");
            this.deleteToolStripButton = new ToolStripButton("Delete");
            this.eightthToolStripSeparator = new ToolStripSeparator();
            this.uploadAndShareToolStripButton = new ToolStripButton("Upload and Share");
            this.previousToolStripButton = new ToolStripButton("Previous Slide");
            this.nextSlideToolStripButton = new ToolStripButton("Next Slide");
            this.loginToolStrip = new ToolStrip();
            this.servertoolStripLabel = new ToolStripLabel("Server:");
            this.servertoolStripComboBox = new ToolStripComboBox();
            this.emailToolStripLabel = new ToolStripLabel("E-mail Id:");
            this.emailIDToolStripTextBox = new ToolStripTextBox();
            this.passwordToolStripLabel = new ToolStripLabel("Password:");
            this.pwdToolStripTextBox = new ToolStripTextBox();
            this.signInToolStripButton = new ToolStripButton("Sign In");
            this.ninthToolStripSeparator = new ToolStripSeparator();
            this.forgotPasswordToolStripButton = new ToolStripButton("Forgot password?");
            this.signUpToolStripButton = new ToolStripButton("Sign Up");
            this.closeLoginToolStripButton = new ToolStripButton("X");
            this.presentationSplitContainer = new AGSplitContainer();
            this.presentationsTabStrip = new FATabStrip();
            this.presentationsTabStripItem = new FATabStripItem();
            this.presentationsFlowLayoutPanel = new AGFlowLayoutPanel();
            this.slideSplitContainer = new AGSplitContainer();
            this.selectedSlide = new Slide();
            this.presentationSettingsObject = new PresentationSettings();
            this.slidesTabStrip = new FATabStrip();
            this.slidesTabStripItem = new FATabStripItem();
            this.slidesFlowLayoutPanel = new AGFlowLayoutPanel();
            this.presentationsContextMenu = new ContextMenuStrip(this.components);
            this.viewPopUpToolStripMenuItem = new ToolStripMenuItem("&View");
            this.uploadToaSPopUpToolStripMenutem = new ToolStripMenuItem("&Upload and Share");
            this.toolStripSeparator6 = new ToolStripSeparator();
            this.deletePopUpToolStripMenuItem = new ToolStripMenuItem("&Delete");
            this.toolStripSeparator5 = new ToolStripSeparator();
            this.importMoreToolStripMenuItem = new ToolStripMenuItem("&Import more...");
            this.toolStripSeparator7 = new ToolStripSeparator();
            this.showAllToolStripMenuItem = new ToolStripMenuItem("Show &all");
            this.recentToolStripMenuItem = new ToolStripMenuItem("&Recent");
            this.statusStrip = new StatusStrip();
            this.statusToolStripLabel = new ToolStripStatusLabel("Ready");
            this.statusProgressBarObject = new ToolStripProgressBar();
            this.dummyToolStripStatusLabel = new ToolStripStatusLabel();
            this.progressBar = new ToolStripProgressBar();
            this.saveChangesBackgroundWorker = new BackgroundWorker();
            this.backgroundWorkerObject = new BackgroundWorker();
            this.SuspendLayout();
            // 
            // mainMenuStrip
            // 
            this.mainMenuStrip.Items.AddRange(new ToolStripItem[] { this.fileToolStripMenuItem, this.toolsToolStripMenuItem, this.helpToolStripMenuItem, this.upgradeToolStripMenuItem });
            this.fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.importToolStripMenuItem, this.viewToolStripMenuItem, this.firstToolStripSeparator, this.saveToolStripMenuItem,
                this.secondToolStripSeparator, this.deleteToolStripMenuItem, this.thirdToolStripSeparator, this.exitToolStripMenuItem });
            this.importToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.I;
            this.importToolStripMenuItem.Click += new EventHandler(this.importToolStripMenuItem_Click);
            // The presentation commands stay off until a presentation is selected (SetMenus).
            this.viewToolStripMenuItem.Enabled = this.viewToolStripButton.Enabled = false;
            this.deleteToolStripMenuItem.Enabled = this.deleteToolStripButton.Enabled = false;
            this.uploadAndShareToolStripMenuItem.Enabled = this.uploadAndShareToolStripButton.Enabled = false;
            this.refreshToolStripMenuItem.Enabled = false;
            this.viewToolStripMenuItem.Click += new EventHandler(this.viewToolStripMenuItem_Click);
            this.saveToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.S;
            this.saveToolStripMenuItem.Enabled = false;
            this.saveToolStripMenuItem.Click += new EventHandler(this.saveToolStripMenuItem_Click);
            this.deleteToolStripMenuItem.Click += new EventHandler(this.deleteToolStripMainMenuItem_Click);
            this.exitToolStripMenuItem.Click += new EventHandler(this.ExitToolsStripMenuItem_Click);
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.uploadAndShareToolStripMenuItem, this.refreshToolStripMenuItem, this.fourthToolStripSeparator, this.optionsToolStripMenuItem });
            this.uploadAndShareToolStripMenuItem.Click += new EventHandler(this.uploadShareToolStripButton_Click);
            this.refreshToolStripMenuItem.ShortcutKeys = Keys.F5;
            this.refreshToolStripMenuItem.Click += new EventHandler(this.refreshToolStripMenuItem_Click);
            this.optionsToolStripMenuItem.Click += new EventHandler(this.optionsToolStripMenuItem_Click);
            this.helpToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.installAuthorPOINTToolStripMenuItem, this.whyAuthorPOINTToolStripMenuItem, this.fifthToolStripSeparator,
                this.checkForUpdatesToolStripMenuItem, this.quickStartWithAuthorPOINTLiteToolStripMenuItem, this.onlineHelpCenterToolStripMenuItem,
                this.reportAProblemToolStripMenuItem, this.sixthToolStripSeparator, this.customerExperienceProgramToolStripMenuItem,
                this.seventhToolStripSeparator, this.aboutAPLiteToolStripMenuItem });
            this.installAuthorPOINTToolStripMenuItem.Click += new EventHandler(this.installAuthorPOINTToolStripMenuItem_Click);
            this.whyAuthorPOINTToolStripMenuItem.Click += new EventHandler(this.whyAuthorPOINTToolStripMenuItem_Click);
            this.checkForUpdatesToolStripMenuItem.Click += new EventHandler(this.updatesButton_Click);
            this.quickStartWithAuthorPOINTLiteToolStripMenuItem.Click += new EventHandler(this.quickStartToolStripMenuItem_Click);
            this.onlineHelpCenterToolStripMenuItem.Click += new EventHandler(this.onlineHelpCenterToolStripMenuItem_Click);
            this.reportAProblemToolStripMenuItem.Click += new EventHandler(this.reportAProblemToolStripMenuItem_Click);
            this.customerExperienceProgramToolStripMenuItem.Click += new EventHandler(this.participateInOurCustomerExperienceProgramToolStripMenuItem_Click);
            this.aboutAPLiteToolStripMenuItem.Click += new EventHandler(this.aboutAuthorPOINTLiteToolStripMenuItem_Click);
            this.upgradeToolStripMenuItem.Click += new EventHandler(this.indexToolStripMenuItem_Click);
            // 
            // mainToolStrip
            // 
            this.mainToolStrip.Items.AddRange(new ToolStripItem[] {
                this.importToolStripButton, this.saveToolStripButton, this.viewToolStripButton, this.deleteToolStripButton,
                this.eightthToolStripSeparator, this.uploadAndShareToolStripButton, this.previousToolStripButton, this.nextSlideToolStripButton });
            this.previousToolStripButton.Click += new EventHandler(this.previousToolStripButton_Click);
            this.nextSlideToolStripButton.Click += new EventHandler(this.nextSlideToolStripButton_Click);
            this.importToolStripButton.Click += new EventHandler(this.importToolStripButton_Click);
            this.saveToolStripButton.Enabled = false;
            this.saveToolStripButton.Click += new EventHandler(this.saveToolStripButton_Click);
            this.viewToolStripButton.Click += new EventHandler(this.viewToolStripButton_Click);
            this.deleteToolStripButton.Click += new EventHandler(this.deleteToolStripButton_Click);
            this.uploadAndShareToolStripButton.CheckOnClick = true;
            this.uploadAndShareToolStripButton.Click += new EventHandler(this.uploadShareToolStripButton_Click);
            // 
            // loginToolStrip
            // 
            this.loginToolStrip.Items.AddRange(new ToolStripItem[] {
                this.servertoolStripLabel, this.servertoolStripComboBox, this.emailToolStripLabel, this.emailIDToolStripTextBox,
                this.passwordToolStripLabel, this.pwdToolStripTextBox, this.signInToolStripButton, this.ninthToolStripSeparator,
                this.forgotPasswordToolStripButton, this.signUpToolStripButton, this.closeLoginToolStripButton });
            this.loginToolStrip.Visible = false;
            this.servertoolStripComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.servertoolStripComboBox.Items.AddRange(new object[] { "authorSTREAM", "WiZiQ" });
            this.servertoolStripComboBox.SelectedIndexChanged += new EventHandler(this.servertoolStripComboBox_SelectedIndexChanged);
            // Mono lays an empty tool strip text box out at no width: the minimum size keeps it.
            this.emailIDToolStripTextBox.TextBox.MinimumSize = new Size(160, 0);
            this.emailIDToolStripTextBox.KeyUp += new KeyEventHandler(this.emailIDToolStripTextBox_KeyUp);
            this.pwdToolStripTextBox.TextBox.MinimumSize = new Size(120, 0);
            this.pwdToolStripTextBox.KeyUp += new KeyEventHandler(this.pwdToolStripTextBox_KeyUp);
            this.signInToolStripButton.Click += new EventHandler(this.signInToolStripButton_Click);
            this.forgotPasswordToolStripButton.Click += new EventHandler(this.forgotPasswordToolStripButton_Click);
            this.signUpToolStripButton.Click += new EventHandler(this.signUpToolStripButton_Click);
            this.closeLoginToolStripButton.Alignment = ToolStripItemAlignment.Right;
            this.closeLoginToolStripButton.Click += new EventHandler(this.closeLoginToolStripButton_Click);
            // 
            // presentationsContextMenu
            // 
            this.presentationsContextMenu.Items.AddRange(new ToolStripItem[] {
                this.viewPopUpToolStripMenuItem, this.uploadToaSPopUpToolStripMenutem, this.toolStripSeparator6, this.deletePopUpToolStripMenuItem,
                this.toolStripSeparator5, this.importMoreToolStripMenuItem, this.toolStripSeparator7, this.showAllToolStripMenuItem, this.recentToolStripMenuItem });
            this.presentationsContextMenu.Opening += new CancelEventHandler(this.presentationsContextMenu_Opening);
            this.viewPopUpToolStripMenuItem.Click += new EventHandler(this.viewToolStripButton_Click);
            this.uploadToaSPopUpToolStripMenutem.Click += new EventHandler(this.uploadShareToolStripButton_Click);
            this.deletePopUpToolStripMenuItem.Click += new EventHandler(this.deleteToolStripButton_Click);
            this.importMoreToolStripMenuItem.Click += new EventHandler(this.importToolStripButton_Click);
            this.showAllToolStripMenuItem.Click += new EventHandler(this.showAllToolStripMenuItem_Click);
            this.recentToolStripMenuItem.Enabled = false;
            this.recentToolStripMenuItem.Click += new EventHandler(this.recentToolStripMenuItem_Click);
            // 
            // presentationsFlowLayoutPanel
            // 
            this.presentationsFlowLayoutPanel.Dock = DockStyle.Fill;
            this.presentationsFlowLayoutPanel.AutoScroll = true;
            this.presentationsFlowLayoutPanel.FlowDirection = FlowDirection.TopDown;
            this.presentationsFlowLayoutPanel.WrapContents = false;
            this.presentationsFlowLayoutPanel.ContextMenuStrip = this.presentationsContextMenu;
            this.presentationsFlowLayoutPanel.MouseEnter += new EventHandler(this.presentationsFlowLayoutPanel_MouseEnter);
            this.presentationsFlowLayoutPanel.MouseDown += new MouseEventHandler(this.presentationsFlowLayoutPanel_MouseDown);
            this.presentationsTabStripItem.Title = "Presentations";
            this.presentationsTabStripItem.Controls.Add(this.presentationsFlowLayoutPanel);
            this.presentationsTabStrip.Dock = DockStyle.Fill;
            this.presentationsTabStrip.Items.Add(this.presentationsTabStripItem);
            // 
            // slidesFlowLayoutPanel
            // 
            this.slidesFlowLayoutPanel.Dock = DockStyle.Fill;
            this.slidesFlowLayoutPanel.AutoScroll = true;
            this.slidesFlowLayoutPanel.WrapContents = false;
            this.slidesFlowLayoutPanel.MouseEnter += new EventHandler(this.slidesFlowLayoutPanel_MouseEnter);
            this.slidesTabStripItem.Title = "Slides";
            this.slidesTabStripItem.Controls.Add(this.slidesFlowLayoutPanel);
            this.slidesTabStrip.Dock = DockStyle.Fill;
            this.slidesTabStrip.Items.Add(this.slidesTabStripItem);
            // 
            // slideSplitContainer
            // 
            this.selectedSlide.Dock = DockStyle.Fill;
            this.presentationSettingsObject.Dock = DockStyle.Right;
            this.presentationSettingsObject.Width = 340;
            this.slideSplitContainer.Dock = DockStyle.Fill;
            this.slideSplitContainer.Orientation = Orientation.Horizontal;
            this.slideSplitContainer.Panel1.Controls.Add(this.selectedSlide);
            this.slideSplitContainer.Panel1.Controls.Add(this.presentationSettingsObject);
            this.slideSplitContainer.Panel1.MouseEnter += new EventHandler(this.slideSplitContainer_Panel1_MouseEnter);
            this.slideSplitContainer.Panel2.Controls.Add(this.slidesTabStrip);
            // 
            // presentationSplitContainer
            // 
            this.presentationSplitContainer.Dock = DockStyle.Fill;
            this.presentationSplitContainer.Panel1.Controls.Add(this.presentationsTabStrip);
            this.presentationSplitContainer.Panel2.Controls.Add(this.slideSplitContainer);
            this.presentationSplitContainer.SplitterMoved += new SplitterEventHandler(this.presentationSplitContainer_SplitterMoved);
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new ToolStripItem[] { this.statusToolStripLabel, this.statusProgressBarObject, this.dummyToolStripStatusLabel, this.progressBar });
            this.statusProgressBarObject.Visible = false;
            this.dummyToolStripStatusLabel.Spring = true;
            this.dummyToolStripStatusLabel.TextAlign = ContentAlignment.MiddleRight;
            this.progressBar.Visible = false;
            // 
            // mainToolStripContainer
            // 
            this.mainToolStripContainer.Dock = DockStyle.Fill;
            this.mainToolStripContainer.TopToolStripPanel.Controls.Add(this.mainToolStrip);
            this.mainToolStripContainer.BottomToolStripPanel.Controls.Add(this.statusStrip);
            this.mainToolStripContainer.ContentPanel.Controls.Add(this.presentationSplitContainer);
            // 
            // saveChangesBackgroundWorker
            // 
            this.saveChangesBackgroundWorker.WorkerReportsProgress = true;
            this.saveChangesBackgroundWorker.WorkerSupportsCancellation = true;
            this.saveChangesBackgroundWorker.DoWork += new DoWorkEventHandler(this.saveChangesBackgroundWorker_DoWork);
            this.saveChangesBackgroundWorker.ProgressChanged += new ProgressChangedEventHandler(this.saveChangesBackgroundWorker_ProgressChanged);
            this.saveChangesBackgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.saveChangesBackgroundWorker_RunWorkerCompleted);
            // 
            // backgroundWorkerObject
            // 
            this.backgroundWorkerObject.DoWork += new DoWorkEventHandler(this.backgroundWorkerObject_DoWork);
            this.backgroundWorkerObject.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.backgroundWorkerObject_RunWorkerCompleted);
            // 
            // Main
            // 
            this.Bounds = Screen.PrimaryScreen.WorkingArea;
            this.Controls.Add(this.mainToolStripContainer);
            this.Controls.Add(this.loginToolStrip);
            this.Controls.Add(this.mainMenuStrip);
            this.MainMenuStrip = this.mainMenuStrip;
            this.KeyPreview = true;
            this.Name = "Main";
            this.Text = "authorPOINT Lite";
            this.StartPosition = FormStartPosition.Manual;
            this.WindowState = FormWindowState.Maximized;
            this.Load += new EventHandler(this.Main_Load);
            this.Activated += new EventHandler(this.Main_Activated);
            this.Deactivate += new EventHandler(this.Main_Deactivate);
            this.KeyDown += new KeyEventHandler(this.Main_KeyDown);
            this.KeyUp += new KeyEventHandler(this.Main_KeyUp);
            this.FormClosing += new FormClosingEventHandler(this.Main_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}

#region Using

using System;
using System.IO;
using System.Xml;
using System.Data;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Collections;

using SELVARIA.AuthorPoint.APException;
#endregion
namespace SELVARIA.AuthorPoint.Lite
{
    public partial class Main : Form
    {
        #region Private Functions and methods

        #region Window Focusing
        //Get the handle of a window with specified class and caption
        [DllImport("user32.dll")]
        private static extern int FindWindow(string lpClassName, string lpWindowName);
        /// <summary>
        /// Overload that takes an int for the class, so passing 0 gives the native call no class
        /// name and the window is matched by caption alone.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int FindWindow(int lpClassName, string lpWindowName);

        #endregion

        /// <summary>
        /// Shows the import window, reusing one that is already open; failures are logged to the
        /// log file and not passed on to the caller.
        /// </summary>
        private void OpenImportWindow()
        {
            try
            {
                // The string overload below both detects an open window captioned "Import" and
                // brings it forward, so a second import window is not created while one is
                // showing.
                if (!FindWindow("Import"))
                {
                    // Each new Import gets its own subscriptions; the previous importWindow
                    // reference is simply replaced.
                    importWindow = new Import();
                    importWindow.DeletePresentationOnOverwrightEvent += new Import.DeletePresentationOnOverwright(importWindow_DeletePresentationOnOverwrightEvent);
                    importWindow.PresentationImportedEvent += new Import.PresentationsImported(importWindow_PresentationImportedEvent);
                    importWindow.ImportWindowMinimizedEvent += new Import.ImportWindowMinimized(importWindow_ImportWindowMinimizedEvent);
                    importWindow.checkChangesMade += new Import.ChangesMade(importWindow_checkChangesMade);
                    // The import window reports conversion progress through the main form's own
                    // progress bar and status label, which importWindow_PresentationImportedEvent
                    // later clears and hides.
                    importWindow.ConvertProgressBar = progressBar;
                    importWindow.ConvertStatusBar = dummyToolStripStatusLabel;
                    importWindow.SetCommonFields = commonFields; //setting Common fields in Import screen
                    importWindow.Show(this);
                }
                // Cleared even when an existing window was reused; the MouseEnter handlers below
                // check this flag before moving focus into the main form's panels.
                mainFormIsActive = false;

            }
            catch (Exception exceptionObject)
            {
                exceptionLog.WriteLog(commonFields.LogFilePath, "Opening the Import window failed in Main class.----" + exceptionObject.ToString() + "\r\n");
            }
        }

        /// <summary>
        /// Returns true and the native handle through windowHandle when a top-level window with
        /// this caption exists; a handle of 0 means none was found and gives false.
        /// </summary>
        private bool FindUploadShare(string windowName, out int windowHandle)
        {

            try
            {
                windowHandle = FindWindow(0, windowName);
                if (windowHandle == 0)
                    return false;
                else
                    return true;
        
            }
            catch (Exception)
            {
                throw;
            }
        }
        //Check if the Given Form is already Opened

        private bool FindWindow(string windowName)
        {

            try
            {
                // Looks the window up by caption only, then brings it forward.
                int windowHandle = FindWindow(0, windowName);
                if (windowHandle == 0)
                    return false;
                else
                {
                    //opening an already running window.
                    SetForegroundWindow(windowHandle);
                    // A minimized window is restored with command 9 so it reappears at its last
                    // size; otherwise command 5 just shows it. Either way the method reports true.
                    if (IsIconic(windowHandle))
                    {
                        ShowWindow(windowHandle, 9);//9 -WindowState.Restored
                    }
                    else
                        ShowWindow(windowHandle, 5);//5 - WindowState.Normal
                    return true;
                }
            }
            catch (Exception)
            {
                throw;
            }
           
            
        }


        #endregion
        #region Event Handlers for Import Window.
        /// <summary>
        /// Subscribed to the import window's ChangesMade event in OpenImportWindow but takes no
        /// action.
        /// </summary>
        private void importWindow_checkChangesMade()
        {
        }
        #endregion
        #region Clear Slides delegates
        //Delegate for Clearing the slideslide flowlayout panel cross thread
        public delegate void ClearSlides();
        /// <summary>
        /// Runs on the UI thread through Invoke from DeleteSelectedPresentation; it empties the
        /// slide panel and selects a neighbouring presentation, or blanks the slide and settings
        /// views when none is left.
        /// </summary>
        private void ClearSlidesMethod()
        {

            try
            {
                slidesFlowLayoutPanel.Controls.Clear();
                slidesFlowLayoutPanel.Controls.Clear();
                
                // GetNextControl with false returns the presentation before the selected one in
                // tab order; only the previous neighbour is tried here, so deleting the first item
                // leaves the views cleared.
                PresentationThumbnail control = (PresentationThumbnail)presentationsFlowLayoutPanel.GetNextControl(selectedPresentationControl, false);
                if (control != null)
                    control.RaiseClickEvent();
                else
                {
                    selectedSlide.ClearSlide();
                    presentationSettingsObject.ClearSettings();
                }
               
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
        #region Delete Presentation delegates
        //Delegate for Clearing the presenation panel flowlayout panel cross thread
        public delegate void RemovePresentation(PresentationThumbnail presentationToRemove);
        /// <summary>
        /// Called through Invoke so the panel is changed on its owning thread; the control is taken
        /// out of the panel before it is disposed.
        /// </summary>
        private void RemovePresentationMethod(PresentationThumbnail presentationObjectToRemove)
        {
            try
            {
                presentationsFlowLayoutPanel.Controls.Remove(presentationObjectToRemove);
                presentationObjectToRemove.Dispose();
                
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
        //Import form Event handlers
        private void importWindow_DeletePresentationOnOverwrightEvent(string presentationPath)
        {
            try
            {
                // Thumbnails are looked up by name, which is their presentation path; the indexer
                // returns null when no control has that key.
                PresentationThumbnail presentationControl=(PresentationThumbnail)presentationsFlowLayoutPanel.Controls[presentationPath];
                if (presentationControl == null)
                { //convert into flash
                    // Falls back to the Flash output subfolder. Example: "C:\P\Deck" is not found,
                    // so "C:\P\Deck\aP Lite Flash" is tried; if that is also missing the handler
                    // returns without doing anything.
                    if (!( presentationPath.EndsWith("aP Lite Flash")))
                    {
                        presentationPath += "\\aP Lite Flash";
                        presentationControl = (PresentationThumbnail)presentationsFlowLayoutPanel.Controls[presentationPath];
                    }
                    if (presentationControl == null)
                        return;
                }
                // When the overwritten presentation is the one currently selected and a selection
                // path is set, the full deletion path runs, including the .agn prompt, moving the
                // selection and deleting its folder.
                if (presentationControl == selectedPresentationControl && currentPresentationSelected.Trim().Length > 0)
                {
                    DeleteSelectedPresentation();
                }
                else
                {
                    // Assumes the thumbnail image is set; the image is disposed and detached
                    // before the control itself is disposed.
                    presentationControl.slideImagePictureBox.Image.Dispose();
                    presentationControl.slideImagePictureBox.Image = null;
                    // This branch removes the thumbnail and the solution entry only; it does not
                    // delete the presentation folder.
                    RemovePresentationObject = new RemovePresentation(RemovePresentationMethod);
                    this.Invoke(RemovePresentationObject, presentationControl);
                    // Folder rule: with the Flash suffix added above and no "PowerPoint" subfolder
                    // inside it, the parent ("C:\P\Deck") is the project location removed from the
                    // solution file.
                    if (!Directory.Exists(presentationPath + "\\PowerPoint"))
                    {
                        RemoveProjectFromSolutionFile(Directory.GetParent(presentationPath).ToString());
                    }
                    else
                    {
                        RemoveProjectFromSolutionFile(presentationPath);
                    }
                }

            }
            catch (Exception)
            {
                throw;
            }
        }

        // display the progress bar and the labels when importing is started in minimized state
        private void importWindow_ImportWindowMinimizedEvent()
        {
            // The status button and its Cancel item are built once and kept in fields, so repeated
            // minimizing reuses the same objects and event subscriptions.
            if(importWindowToolStripButton == null)
            {  
                importWindowToolStripButton = new ToolStripSplitButton("Adding presentations");
                importWindowToolStripButton.TextAlign = ContentAlignment.MiddleCenter; 
                importCancelToolStripMenu = new ToolStripMenuItem("Cancel");
                importCancelToolStripMenu.Click += new System.EventHandler(importCancelToolStripMenu_Click);
                importWindowToolStripButton.DropDownItems.Add(importCancelToolStripMenu);
                importWindowToolStripButton.Click += new System.EventHandler(importWindowToolStripButton_Click);

            }
            // Inserted at index 4, so the status strip needs at least four items already or Insert
            // throws.
            statusStrip.Items.Insert(4,importWindowToolStripButton); 
        }
        // Event handler for import window tool strip Button
        private void importWindowToolStripButton_Click(object sender, EventArgs e)
        {
            OpenImportWindow();
        }

        private void importCancelToolStripMenu_Click(object sender, EventArgs e)
        {

            try
            {
                // Any error raised while cancelling is ignored, so the menu click never fails.
                importWindow.CancelImport();
            }
            catch
            {
            }
          
        }
       
        /// <summary>
        /// Wraps the project nodes handed back by the import in a new document and passes them to
        /// AddPresentationsToTheList; any failure, such as an item that is not an XmlNode, is
        /// logged and written to the console instead of thrown.
        /// </summary>
        public void AddConvertedPresentations(ArrayList listOfPresentations) 

        {
            XmlDocument projectsXmlDocument = new XmlDocument();

            XmlElement rootNode = projectsXmlDocument.CreateElement("root");
            exceptionLog.WriteLog(commonFields.LogFilePath, "Start adding converted presentations to the list in Main class. \r\n");
       
            try
            {
                foreach (object xmlNodeOfPresentation in listOfPresentations)
                {
                    // ImportNode with deep set to true copies each node and its children into this
                    // document, because nodes owned by another document cannot be appended here.
                    XmlNode importedNode = projectsXmlDocument.ImportNode((XmlNode)xmlNodeOfPresentation, true);
                    rootNode.AppendChild(importedNode);
                }
                projectsXmlDocument.AppendChild(rootNode);

                // Only direct children named "project" are selected, so other nodes in the list
                // are carried into the document but never added.
                XmlNodeList xmlNodeListOfPresentations = rootNode.SelectNodes("project");
                AddPresentationsToTheList(xmlNodeListOfPresentations, false);
            }
                
            catch(Exception ex)
           { 
               exceptionLog.WriteLog(commonFields.LogFilePath, "Failed adding converted presentations to the list in Main class. \r\n");
               Console.WriteLine(ex.ToString());

           }
        }
        private void importWindow_PresentationImportedEvent(ArrayList listOfPresentations)
        {
            // A null or empty list skips adding, but the status button is still removed and the
            // import window restored below.
            if (listOfPresentations != null && listOfPresentations.Count > 0)
            {
                AddConvertedPresentations(listOfPresentations);
                SetFormDisplay();


            }
            // The button exists only if the import window was minimized at some point, hence the
            // null check.
            if(importWindowToolStripButton != null  )
            {
                statusStrip.Items.Remove(importWindowToolStripButton);

            }

            // Returns the import window to normal state and focus; importWindow must still refer
            // to the window that raised the event.
            importWindow.BringToFront();
            importWindow.WindowState = FormWindowState.Normal;
            importWindow.Activate();
            dummyToolStripStatusLabel.Text = "";
            progressBar.Visible = false;

            
            
        }



        #region Menu Event handlers

        private void viewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ViewSelectedPresentation("");
        }

        private void startUpload_checkChangesMade()
        {
        }

        private void importToolStripButton_Click(object sender, EventArgs e)
        {
            OpenImportWindow();
        }


        #endregion

        /// <summary>
        /// missingOnAS maps entries to thumbnail keys (paths); for each thumbnail still in the
        /// panel the upload link and flag are cleared and its status redrawn. Keys with no matching
        /// control are skipped.
        /// </summary>
        private void startUpload_syncWithAStream(Hashtable missingOnAS)
        {
            PresentationThumbnail currentControl;
            foreach (DictionaryEntry missingControls in missingOnAS)
            {
                currentControl = (PresentationThumbnail)presentationsFlowLayoutPanel.Controls[missingControls.Value.ToString()];
                if (currentControl != null)
                {
                    currentControl.GetPresentationInfo.aSLink = "";
                    currentControl.GetPresentationInfo.isUploadedOnaS = false;
                    // Status code: 1 for a plain presentation, 2 when it has animations or audio,
                    // 3 when it has both. Example: hasAnimations sets 2, then hasAudio finds 2 and
                    // moves it to 3.
                    int presentationStatus = 1;
                    if (currentControl.GetPresentationInfo.hasAnimations)
                    {
                        presentationStatus = 2;
                    }
                    if (currentControl.GetPresentationInfo.hasAudio)
                    {
                        if (presentationStatus == 1)
                            presentationStatus = 2;
                        else
                            presentationStatus = 3;
                    }
                    currentControl.SyncNonExisting(presentationStatus);
                    // Expects a selected presentation; when the cleared thumbnail is that one, the
                    // settings panel's link is blanked as well.
                    if (selectedPresentationControl.Equals(currentControl))
                    {
                        presentationSettingsObject.SetASLink("");
                    }
                }
            }

        }
        /// <summary>
        /// Marks one uploaded presentation: the table maps presentation identifiers to thumbnails,
        /// and an identifier not in the table is ignored.
        /// </summary>
        private void startUpload_uploadedPresentation(Hashtable selectedPresentationForUpload, String presentationUploaded, String presentationUrl)
        {
            if (selectedPresentationForUpload.ContainsKey(presentationUploaded))
            {
                PresentationThumbnail currentControl = (PresentationThumbnail)selectedPresentationForUpload[presentationUploaded];
                currentControl.GetPresentationInfo.isUploadedOnaS = true;
                currentControl.GetPresentationInfo.aSLink = presentationUrl;
                // Same 1/2/3 status rule as startUpload_syncWithAStream, but applied through
                // UpdateStatus, and the thumbnail keeps the new URL.
                int presentationStatus = 1;
                if (currentControl.GetPresentationInfo.hasAnimations)
                {
                    presentationStatus = 2;
                }
                if (currentControl.GetPresentationInfo.hasAudio)
                {
                    if (presentationStatus == 1)
                        presentationStatus = 2;
                    else
                        presentationStatus = 3;
                }
                currentControl.UpdateStatus(presentationStatus);
                if (selectedPresentationControl.Equals(currentControl))
                {
                    presentationSettingsObject.SetASLink(presentationUrl);
                }
            }
        }



        private void selectedSlide_Load(object sender, EventArgs e)
        {

        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void presentationDetailsToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void optionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A new Options window is created for each click and shown modally, so this handler
            // returns only after it closes.
            optionsObject = new Options(0);
            optionsObject.SetCommonFields = commonFields;
            optionsObject.FormClosed += new FormClosedEventHandler(optionsObject_FormClosed);
            optionsObject.ShowDialog();
        }

        #region Enable/Disable Tool Strip and Main Menu Items
        /// <summary>
        /// Enables or disables the view, upload, delete and refresh commands together; Save is
        /// turned off in both cases.
        /// </summary>
        private void SetMenus(bool enable)
        {
            exceptionLog.WriteLog(commonFields.LogFilePath, "Start setting Menus in Main class. \r\n");
            if (enable)
            {
                uploadAndShareToolStripButton.Enabled = viewToolStripButton.Enabled = true;
                viewToolStripMenuItem.Enabled = true;
                uploadAndShareToolStripMenuItem.Enabled = true;
                deleteToolStripButton.Enabled = deleteToolStripMenuItem.Enabled = true;
                // Enabling the other commands still leaves Save off until a later change turns it
                // on elsewhere.
                saveToolStripButton.Enabled = saveToolStripMenuItem.Enabled = false;
                refreshToolStripMenuItem.Enabled = true;
            }
            else
            {
                uploadAndShareToolStripButton.Enabled = false;
                uploadAndShareToolStripMenuItem.Enabled = false;
                viewToolStripButton.Enabled = viewToolStripMenuItem.Enabled = false;
                deleteToolStripButton.Enabled = deleteToolStripMenuItem.Enabled = false;
                saveToolStripButton.Enabled = saveToolStripMenuItem.Enabled = false;
                refreshToolStripMenuItem.Enabled = false;
            }
        }



        #endregion

        private void viewToolStripButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Pending changes are saved before launching.
                SaveChanges();
                // Launch is skipped when the selected presentation is the one being saved,
                // compared case-insensitively; any error is logged and reported in a warning box
                // with the log location.
                if (!presentationBeingSaved.Equals(selectedPresentation.presentationPath, StringComparison.CurrentCultureIgnoreCase))
                {
                    ViewSelectedPresentation("");
                }
                 
            }
            catch (Exception es)
            {
                exceptionLog.WriteLog(commonFields.LogFilePath, es.ToString());
                MessageBox.Show("aP lite could not launch the Presentation.\r\nRefer to log files at " + commonFields.LogFilePath + " for more details.", "Presentation launch", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        /// <summary>
        /// A non-empty path is opened when the file exists; an empty string opens
        /// currentPresentationSelected instead. Process.Start hands the file to the shell, so it
        /// opens in the application associated with its extension, and a missing file does nothing.
        /// </summary>
        private void ViewSelectedPresentation(string presentationPath) 
        {
            if (presentationPath.Length > 0)
            {
                if(File.Exists(presentationPath))
                {
                    Process.Start(presentationPath);
                }
            }
            else

            if (File.Exists(currentPresentationSelected))
            {
                Process.Start(currentPresentationSelected);
            }
        }
        #region next and previous slide events for accessibility
        private void nextSlideToolStripButton_Click(object sender, EventArgs e)
        {
            try
            {
                // GetNextControl with true returns the slide after the selected one in tab order;
                // at the last slide it gives null and the click is not raised.
                SlideThumbnail control = (SlideThumbnail)slidesFlowLayoutPanel.GetNextControl(selectedSlideControl, true);
                if(control!= null)
                control.RaiseClickEvent();
            }
            catch (Exception ex)
            {
                exceptionLog.WriteLog(commonFields.LogFilePath, "Select next slide. Error Message :" + ex.ToString() + "----\r\n");
                Console.WriteLine(ex.ToString());
            }
           
        }

        private void previousToolStripButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Same as the next-slide button but with false, so it steps back; at the first
                // slide nothing happens.
                SlideThumbnail control = (SlideThumbnail)slidesFlowLayoutPanel.GetNextControl(selectedSlideControl, false);
                if(control !=null)
                control.RaiseClickEvent();
            }
            catch (Exception ex)
            {
                exceptionLog.WriteLog(commonFields.LogFilePath, "Select previous slide. Error Message :" + ex.ToString() + "----\r\n");
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// forSlide picks the slide panel or the presentations panel, and next picks the direction;
        /// the chosen neighbour is selected by raising its click, and a missing neighbour leaves
        /// the selection unchanged.
        /// </summary>
        private void ChangeSelectedThumbnail(bool forSlide,bool next)
        {
            exceptionLog.WriteLog(commonFields.LogFilePath, "Start changing slideThumbnails in ChangeSelectedThumbnail method in Main class. \r\n");
            if (forSlide)
            {
                SlideThumbnail control;
                if (next)
                {
                    control = (SlideThumbnail)slidesFlowLayoutPanel.GetNextControl(selectedSlideControl, true);
                }
                else
                {
                    control = (SlideThumbnail)slidesFlowLayoutPanel.GetNextControl(selectedSlideControl, false);
                }
                if(control !=null)
                control.RaiseClickEvent();
            }
            else
            {
                PresentationThumbnail control;
                if (next)
                {
                    control = (PresentationThumbnail)presentationsFlowLayoutPanel.GetNextControl(selectedPresentationControl, true);
                }
                else
                {
                    control = (PresentationThumbnail)presentationsFlowLayoutPanel.GetNextControl(selectedPresentationControl, false);
                }
                if (control != null)
                    control.RaiseClickEvent();
            }
        }
        #endregion
        /// <summary>
        /// While the import window is open mainFormIsActive is false, so hovering over these panels
        /// does not move focus into them.
        /// </summary>
        private void slidesFlowLayoutPanel_MouseEnter(object sender, EventArgs e)
        {
            if (mainFormIsActive)
                slidesFlowLayoutPanel.Focus();
        }
        private void presentationsFlowLayoutPanel_MouseEnter(object sender, EventArgs e)
        {
            if (mainFormIsActive)
                presentationsFlowLayoutPanel.Focus();
        }
        private void slideSplitContainer_Panel1_MouseEnter(object sender, EventArgs e)
        {
            if (mainFormIsActive)
                slideSplitContainer.Panel1.Focus();
        }
        #region Deletion of Presentation methods 

        private void deleteToolStripButton_Click(object sender, EventArgs e)
        {
            try
            {
                string messageToDisplay="";
                // With no selected presentations the message stays empty, but the confirmation box
                // is still shown and Yes still runs the deletion.
                if(selectedPresentationControls.Count==1)
                    messageToDisplay="Are you sure you want to delete the selected presentation?";
                else if(selectedPresentationControls.Count>1)
                    messageToDisplay="Are you sure you want to delete the selected presentations?";

                // Only Yes deletes; afterwards Save is disabled, and any error is logged and its
                // full text shown in a message box.
                if (MessageBox.Show(messageToDisplay, "Delete confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    DeleteMultipleSelectedPresentations();
                    saveToolStripMenuItem.Enabled = false;
                    saveToolStripButton.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                exceptionLog.WriteLog(commonFields.LogFilePath, "Cannot delete presentation in Main class.Exclamation Message : " + ex.ToString() + "\r\n");
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Deletes every presentation in selectedPresentationControls from the panel, from disk and
        /// from the solution file, then either moves the selection or reloads the list depending on
        /// the showAll menu item's state.
        /// </summary>
        private void DeleteMultipleSelectedPresentations()
        {
            try
            {
                if (selectedPresentationControls != null)
                {
                   
                    PresentationThumbnail currentControl;
                    PresentationThumbnail nextControl=null;
                    // Each key is the presentation path that also names the thumbnail control in
                    // the panel; each value is that thumbnail.
                    foreach (DictionaryEntry eachPresentationControl in selectedPresentationControls)
                    {
                        
                        currentControl = (PresentationThumbnail)eachPresentationControl.Value;

                        // The thumbnail image is disposed and detached first, then the control
                        // found by key is disposed, which takes it out of the panel.
                        currentControl.slideImagePictureBox.Image.Dispose();
                        currentControl.slideImagePictureBox.Image = null;
                        presentationsFlowLayoutPanel.Controls[eachPresentationControl.Key.ToString()].Dispose();
                        // Folder rule again. Example: key "C:\P\Deck\aP Lite Flash" with no
                        // "PowerPoint" subfolder deletes "C:\P\Deck" with everything under it and
                        // removes that path from the solution file.
                        if (!Directory.Exists(eachPresentationControl.Key.ToString() + "\\PowerPoint"))
                        {
                            Directory.Delete(Directory.GetParent(eachPresentationControl.Key.ToString()).ToString(), true);
                            RemoveProjectFromSolutionFile(Directory.GetParent(eachPresentationControl.Key.ToString()).ToString());
                        }
                        else
                        {
                            Directory.Delete(eachPresentationControl.Key.ToString(), true);
                            RemoveProjectFromSolutionFile(eachPresentationControl.Key.ToString());         
                        }
                        // nextControl is recomputed on every pass, so only the value from the last
                        // entry is used after the loop; when the panel becomes empty the panel's
                        // context menu is reassigned instead.
                        if (presentationsFlowLayoutPanel.Controls.Count > 0)
                        {
                            nextControl = (PresentationThumbnail)presentationsFlowLayoutPanel.GetNextControl(currentControl, false);
                        }
                        else
                        {
                            nextControl = null;
                            presentationsFlowLayoutPanel.ContextMenuStrip = presentationsContextMenu;
                        }
                    }
                    // With the showAll item disabled the surviving neighbour is selected in place;
                    // with it enabled the views are cleared and the whole list is reloaded by
                    // LoadPresentations.
                    if (!showAllToolStripMenuItem.Enabled)
                    {
                        // Menus are disabled before the neighbour's click is raised.
                        if (nextControl != null)
                        {
                            SetMenus(false);
                            nextControl.RaiseClickEvent();
                        }
                        else
                        {
                            selectedSlide.ClearSlide();
                            presentationSettingsObject.ClearSettings();

                            slidesFlowLayoutPanel.Controls.Clear();
                            presentationSettingsObject.SetFieldStatus(false);
                            selectedSlide.SetFieldStatus(false);
                        }
                        if (presentationsFlowLayoutPanel.Controls.Count < 1)
                        {
                            // With no thumbnails left the commands are disabled, marshalled
                            // through Invoke when called from another thread.
                            if (presentationsFlowLayoutPanel.InvokeRequired)
                            {
                                SetMenusItemsObject = new SetMenusItems(SetMenus);
                                this.Invoke(SetMenusItemsObject, new object[] { false });
                            }
                            else
                                SetMenus(false);
                        }
                    }
                    else
                    {
                        //this is done to clear the slides for the selected prsentation control
                        try
                        {
                            // Errors while clearing the slide and settings views are ignored so
                            // the reload below still runs.
                            selectedSlide.ClearSlide();
                            presentationSettingsObject.ClearSettings();

                            slidesFlowLayoutPanel.Controls.Clear();
                            presentationSettingsObject.SetFieldStatus(false);
                            selectedSlide.SetFieldStatus(false);
                        }
                        catch { }
                        LoadPresentations();
                        if (presentationsFlowLayoutPanel.Controls.Count < 1)
                        {
                            if (presentationsFlowLayoutPanel.InvokeRequired)
                            {
                                SetMenusItemsObject = new SetMenusItems(SetMenus);
                                this.Invoke(SetMenusItemsObject, new object[] { false });
                            }
                            else
                                SetMenus(false);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Deletes the currently selected presentation: confirms when an .agn project exists, picks
        /// a neighbour before removing the thumbnail, disposes slide images, moves the selection,
        /// deletes the folder and removes the solution entry. If nothing is selected it does
        /// nothing.
        /// </summary>
        private void DeleteSelectedPresentation()
        {
                try
                {

                    if (selectedPresentationControl != null)
                    {
                        // currentPresentationSelected is a file path; cutting at the last
                        // backslash leaves its folder.
                        string selectedPresentationPath = currentPresentationSelected.Substring(0, currentPresentationSelected.LastIndexOf("\\"));
                    // Folder rule. Example: "C:\P\Deck\aP Lite Flash\deck.htm" gives "C:\P\Deck\aP
                    // Lite Flash"; with no "PowerPoint" subfolder there the path becomes
                    // "C:\P\Deck".
                    if (!Directory.Exists(selectedPresentationPath + "\\PowerPoint"))
                    {
                        selectedPresentationPath = Directory.GetParent(selectedPresentationPath).ToString();
                    }
                        // Checks for a project file named after the folder, here
                        // "C:\P\Deck\Deck.agn".
                        if (File.Exists(selectedPresentationPath + "\\" + selectedPresentationPath.Substring(selectedPresentationPath.LastIndexOf("\\") + 1) + ".agn"))
                        {
                            // Answering No returns before anything is removed or deleted.
                            if (MessageBox.Show("An authorPOINT Project exists at the location you specified.\r\nDo you wish to delete it?", "Delete Presentation !", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                            {
                                return;
                            }
                        }
                        // The neighbour is found while the selected thumbnail is still in the
                        // panel: the previous one first, and the following one only when there is
                        // no previous.
                        PresentationThumbnail nextControl = (PresentationThumbnail)presentationsFlowLayoutPanel.GetNextControl(selectedPresentationControl, false);
                        if (nextControl == null)
                        {
                            nextControl = (PresentationThumbnail)presentationsFlowLayoutPanel.GetNextControl(selectedPresentationControl, true);
                        }
                        // Assumes the selected thumbnail has an image; it is released before the
                        // control is removed.
                        selectedPresentationControl.slideImagePictureBox.Image.Dispose();
                        selectedPresentationControl.slideImagePictureBox.Image = null;

                        // These two flags are set before the selected thumbnail is removed and the
                        // neighbour's click is raised below.
                        selectedSlide.LoadFirstTime = false;
                        raisePresentationClick = true;
                        // Off the UI thread the removal goes through RemovePresentationMethod via
                        // Invoke; on it, Dispose alone takes the control out of the panel.
                        if (presentationsFlowLayoutPanel.InvokeRequired)
                        {
                            RemovePresentationObject = new RemovePresentation(RemovePresentationMethod);
                            this.Invoke(RemovePresentationObject, selectedPresentationControl);

                        }
                        else
                            selectedPresentationControl.Dispose();

                        

                        exceptionLog.WriteLog(commonFields.LogFilePath, "Deleted selected Presentation thumbnail in Main class.----\r\n");

                        exceptionLog.WriteLog(commonFields.LogFilePath, "Start deleting slide thumbnails in Main class.----\r\n");
                        // Releases every slide thumbnail image while the controls still exist,
                        // since Controls.Clear below only detaches them.
                        for (int slideCount = 0; slideCount < slidesFlowLayoutPanel.Controls.Count; slideCount++)
                        {
                            SlideThumbnail slideControl = (SlideThumbnail)slidesFlowLayoutPanel.Controls[slideCount];

                            if (slideControl != null && slideControl.slidePictureBox.Image != null)
                            {
                                slideControl.slidePictureBox.Image.Dispose();
                                slideControl.slidePictureBox.Image = null;
                            }
                        }
                        exceptionLog.WriteLog(commonFields.LogFilePath, "Slide thumbnails deleted successfully in Main class.----\r\n");
                        // Off the UI thread ClearSlidesMethod clears the slides and chooses its
                        // own neighbour; on the UI thread the neighbour found earlier is clicked
                        // or the views are blanked.
                        if (slidesFlowLayoutPanel.InvokeRequired)
                        {
                            ClearSlidesObject = new ClearSlides(ClearSlidesMethod);
                            this.Invoke(ClearSlidesObject);
                            
                        }
                        else
                        {
                            slidesFlowLayoutPanel.Controls.Clear();
                            if (nextControl != null)
                            {
                                nextControl.RaiseClickEvent();
                            }
                            else
                            {
                                selectedSlide.ClearSlide();
                                presentationSettingsObject.ClearSettings();
                            }
                        }

                        // A failed folder deletion is logged with its details and does not stop
                        // the solution entry from being removed.
                        try
                        {
                            Directory.Delete(selectedPresentationPath, true);
                        }
                        catch (Exception ex)
                        {
                            // The exception text goes into Description and the log line carries
                            // only a fixed code.
                            exceptionLog.Description = ex.ToString();
                            exceptionLog.WriteLog(commonFields.LogFilePath, "aPMA_1281");

                        }


                        exceptionLog.WriteLog(commonFields.LogFilePath, "Deleted presentation directory.----\r\n");
                        // Removed by the same folder path that was deleted, which must match the
                        // entry's location attribute exactly.
                        RemoveProjectFromSolutionFile(selectedPresentationPath);
                        //if after delete there are no primary project left in PP2Flash folder set the menu items
                        if (presentationsFlowLayoutPanel.Controls.Count < 1)
                        {
                            if (presentationsFlowLayoutPanel.InvokeRequired)
                            {
                                SetMenusItemsObject = new SetMenusItems(SetMenus);
                                this.Invoke(SetMenusItemsObject, new object[] { false });
                            }
                            else
                                SetMenus(false);
                        }

                    }                  
                }

            catch (Exception)
                {
                    
                    throw;
                }
            

        }
       
        /// <summary>
        /// Removes the project entry whose location equals the given path from the projects
        /// solution XML; when the file is missing nothing happens, and errors propagate to the
        /// caller.
        /// </summary>
        private void RemoveProjectFromSolutionFile(string selectedPresentationPath)
        {
            try
            {
                if (File.Exists(commonFields.ProjectsSolutionPath))
                {
                    XmlDocument projectsSolution = new XmlDocument();

                    projectsSolution.Load(commonFields.ProjectsSolutionPath);
                    XmlNode solutionRoot = projectsSolution.SelectSingleNode("solution");
                    // Selects a "project" child of the "solution" root whose location attribute is
                    // exactly this path, so case or a trailing backslash difference finds nothing.
                    XmlNode projectNode = projectsSolution.SelectSingleNode("solution/project[@location=\"" + selectedPresentationPath + "\"]");
                    if (projectNode != null)
                    {
                        solutionRoot.RemoveChild(projectNode);
                        projectsSolution.Save(commonFields.ProjectsSolutionPath);
                    }
                    // The file is saved only when an entry was removed, but this line is logged in
                    // both cases.
                    exceptionLog.WriteLog(commonFields.LogFilePath, "Updated solution file.----\r\n");
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
    }
}

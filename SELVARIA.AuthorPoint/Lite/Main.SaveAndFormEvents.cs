/*
 * Handles saving edited presentations in the background, along with form closing, keyboard
 * navigation, the sign-in strip, the update check and help links for the main library window. A
 * save starts from the toolbar, the menu or the closing prompt and goes through SaveDetails, which
 * starts saveChangesBackgroundWorker; its DoWork calls StartSaveThread, each converted slide bumps
 * the progress bar through ppt2flash_SlideFlashCreatedEvent, and RunWorkerCompleted resets the
 * status bar and the save flags. The handlers share form-level state such as isSavingChanges,
 * presentationBeingSaved, progressValue, keyPressed, mainFormIsActive and currentSelectedServer. A
 * second worker runs the update check, creating its alert window on the UI thread and showing it
 * only after the check completes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.IO;
using System.Net;
using System.Resources;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using System.Xml;
using SELVARIA.AuthorPoint.APException;
using SELVARIA.AuthorPoint.Common;
using Ionic.Zip;
namespace SELVARIA.AuthorPoint.Lite
{
    /// <summary>
    /// Type		: Windows Form Class
    /// File Name   : Main.cs
    /// Package		: AG.AuthorPoint.Lite
    /// Summary     : It is used for displaying all the existing presentation in AP Library by creating user controls.
    /// 			  Also enables the user to add the new presentation into the AP library and upload into the authorSTREAM Account and WiZiQ account.
    /// </summary>
    public partial class Main : Form
    {
        #region User Defined Methods
        /// <summary>
        /// Writes the new duration and narration flag into the project entry of the solution XML
        /// file after a save. The entry is found by an exact match of its location attribute, so
        /// the path used must be spelled the same way as when the project was added. Any failure is
        /// swallowed, so a caller gets no sign that the update did not happen.
        /// </summary>
        private void UpdateSolutionAfterSave(String path, String duration, String isNarratedAfterSave)
        {
            XmlDocument solutionReader = new XmlDocument();
            try
            {
                if (File.Exists(commonFields.ProjectsSolutionPath))
                {
                    solutionReader.Load(commonFields.ProjectsSolutionPath);
                    String presentationFindInXml = "";
                    // A folder that has a PowerPoint subfolder is itself the project location;
                    // otherwise its parent is used. For example, C:\Lib\Deck with
                    // C:\Lib\Deck\PowerPoint present is looked up as C:\Lib\Deck, while
                    // C:\Lib\Deck\Slides with no such subfolder is also looked up as C:\Lib\Deck.
                    if (!Directory.Exists(path + @"\PowerPoint"))
                    {
                        presentationFindInXml = Directory.GetParent(path).ToString();
                    }
                    else
                        presentationFindInXml = path;
                    XmlNode presentationNode = solutionReader.SelectSingleNode("solution/project[@location=\"" + presentationFindInXml + "\"]");
                    if (presentationNode != null)
                    {
                        // Only attributes that already exist are updated; a project entry without
                        // duration or isNarrated is left without them, because nothing here
                        // creates attributes.
                        if (presentationNode.Attributes["duration"] != null)
                        {
                            presentationNode.Attributes["duration"].Value = duration;
                        }
                        if (presentationNode.Attributes["isNarrated"] != null)
                        {
                            presentationNode.Attributes["isNarrated"].Value = isNarratedAfterSave;
                        }
                    }
                }
                solutionReader.Save(commonFields.ProjectsSolutionPath); ;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Formats a millisecond count as "hh:mm:ss". For example 3725000 gives "01:02:05".
        /// Milliseconds are dropped from the result. Whole days are ignored, so
        /// 90000000 (25 hours) gives "01:00:00".
        /// </summary>
        private String ConvertMilliSecondsToString(long milliSeconds)
        {
            try
            {
                // The long is cast to int before building the TimeSpan. A negative count gives
                // negative components that the padding below does not treat specially, so -5000
                // gives "00:00:-5".
                TimeSpan durationTimeSpan = new TimeSpan(0, 0, 0, 0, (int)milliSeconds);

                string hours = durationTimeSpan.Hours.ToString();
                string minutes = durationTimeSpan.Minutes.ToString();
                string seconds = durationTimeSpan.Seconds.ToString();
                // Each part is padded to two digits only when it has a single character, so 7
                // becomes "07" and 12 stays "12".
                if (hours.Length == 1)
                {
                    hours = "0" + hours;
                }
                if (minutes.Length == 1)
                {
                    minutes = "0" + minutes;
                }
                if (seconds.Length == 1)
                {
                    seconds = "0" + seconds;
                }

                string presentationDuration = hours + ":" + minutes + ":" + seconds;
                return presentationDuration;

            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                return null;
            }
        }
       
        /// <summary>
        /// Raised once per converted slide; the slide numbers are not used. Progress is just a
        /// counter that goes up by one per event and is reported before it is incremented, and
        /// ProgressChanged caps the bar at 100 however far the counter goes.
        /// </summary>
        private void ppt2flash_SlideFlashCreatedEvent(double currentslide, double totalslides)
        {
            saveChangesBackgroundWorker.ReportProgress(progressValue++);
        }

        /// <summary>
        /// Turns off every command that could act on the library while a save runs: save, delete,
        /// upload and share, and view, on both the toolbar and the menu.
        /// </summary>
        private void DisableMenuItemsOnSave()
        {
            try
            {
                saveToolStripMenuItem.Enabled = false;
                saveToolStripButton.Enabled = false;
                deleteToolStripButton.Enabled = false;
                deleteToolStripMenuItem.Enabled = false;
                uploadAndShareToolStripButton.Enabled = false;
                uploadAndShareToolStripMenuItem.Enabled = false;
                viewToolStripButton.Enabled = false;
                viewToolStripMenuItem.Enabled = false;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Starts a background save unless one is already running, in which case the user is told
        /// to wait and nothing else changes. The path of the selected presentation is recorded in
        /// presentationBeingSaved before the worker starts, so the rest of the form can tell which
        /// presentation is being written.
        /// </summary>
        private void SaveDetails()
        {
            try
            {
                if (saveChangesBackgroundWorker.IsBusy != true)
                {
                    DisableMenuItemsOnSave();
                    
                    statusProgressBarObject.Visible = true;
                    raisePresentationClick = true;
                    presentationBeingSaved = selectedPresentation.presentationPath;
                    // Cancellation has to be enabled before RunWorkerAsync, because
                    // Main_FormClosing calls CancelAsync, which throws when the worker does not
                    // support cancellation.
                    saveChangesBackgroundWorker.WorkerSupportsCancellation = true;
                    // RunWorkerAsync returns at once; the actual save happens in
                    // saveChangesBackgroundWorker_DoWork on a worker thread.
                    saveChangesBackgroundWorker.RunWorkerAsync();
                }
                else
                {
                    MessageBox.Show("Changes are already being saved.\n\rYou can save the current changes once the earlier changes made are saved successfully.","Save Changes failed", MessageBoxButtons.OK,MessageBoxIcon.Warning);
                }
            }
            catch (System.Threading.ThreadAbortException threadAbortExceptionObject)
            {
                exceptionLog.WriteLog(commonFields.LogFilePath, "Save changes failed with the Error Message.----" + threadAbortExceptionObject.ToString() + " \r\n");
                MessageBox.Show("Changes made to the presentations were not saved.\n\rPlease check the log file for the error in the settings folder.", "Save Changes failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // After a failed start, isSavingChanges is set so that the next RunWorkerCompleted
                // keeps presentationBeingSaved, and that handler then clears the flag again.
                isSavingChanges = true;
            }
            catch (Exception exceptionObject)
            {
                exceptionLog.WriteLog(commonFields.LogFilePath, "Save changes failed with the Error Message.----" + exceptionObject.ToString() + " \r\n");
                MessageBox.Show("Changes made to the presentations were not saved. \n\r Please check the log file for the error in the settings folder.", "Save Changes failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                isSavingChanges = true;
            }
        }

        #endregion

        /// <summary>
        /// Enables a user to save the changed slideshow into Application path/Library where it is stored.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void saveToolStripButton_Click(object sender, EventArgs e)
        {
            // Moving focus to the panel first makes whichever control had focus lose it before the
            // save starts.
            presentationsFlowLayoutPanel.Focus();
            SaveDetails();
        }

        /// <summary>
        /// Enables a user to save the changed slideshow into Application path/Library where it is stored.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            presentationsFlowLayoutPanel.Focus();
            SaveDetails();
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Shown modally, so the main form waits until the About box is closed.
            AboutUs aboutUs = new AboutUs();
            aboutUs.ShowDialog();
        }



        /// <summary>
        /// Follows the settings panel's request to show or hide save. The request is ignored when
        /// no presentation thumbnail is selected, so save stays in whatever state it had.
        /// </summary>
        private void presentationSettingsObject_changeSaveStatusObject(Boolean showHide)
        {
            if (this.selectedPresentationControl != null)
            {
                saveToolStripMenuItem.Enabled = showHide;
                saveToolStripButton.Enabled = showHide;
            }
        }

        /// <summary>
        /// Same rule as the settings handler above, for requests coming from the selected slide.
        /// </summary>
        private void selectedSlide_changeSaveStatusObject(Boolean showHide)
        {
            if (this.selectedPresentationControl != null)
            {
                saveToolStripMenuItem.Enabled = showHide;
                saveToolStripButton.Enabled = showHide;
            }
        }

        /// <summary>
        /// saves the changes on Form close or on selecting new presentation .
        /// </summary>
        private void SaveChanges()
        {
            Boolean isSaveClicked = false;
            PresentationThumbnail presentationControl;
            Common.PresenationsInfo presentation;

            // The loop does not stop at the first edited presentation; one edited entry is enough
            // to set the flag.
            foreach (Control control in presentationsFlowLayoutPanel.Controls)
            {
                presentationControl = (PresentationThumbnail)control;
                presentation = presentationControl.GetPresentationInfo;
                if (presentation.edited)
                {
                    isSaveClicked = true;
                }
            }
            string messageToBeDiplayed;
            if (isSaveClicked && this.Visible)
            {
                messageToBeDiplayed = "You have made changes to the existing presentations.\r\nDo you wish to save the changes?";
                if (MessageBox.Show(messageToBeDiplayed, "Save changes!", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    // The updated flag of the selected presentation is cleared before the save
                    // starts.
                    this.selectedPresentation.updated = false;
                    SaveDetails();
                }
                else
                {
                    // Answering No leaves the edited flags as they are and only turns off the save
                    // commands.
                    saveToolStripMenuItem.Enabled = false;
                    saveToolStripButton.Enabled = false;
                }
            }
        }

        #region Form Activation and Key Events

        private void Main_Activated(object sender, EventArgs e)
        {
            // Tracked so that the Delete key deletes presentations only while this window is the
            // active one.
            mainFormIsActive = true;
        }

        private void Main_Deactivate(object sender, EventArgs e)
        {
            mainFormIsActive = false;
        }

        private void Main_KeyUp(object sender, KeyEventArgs e)
        {
            // KeyDown stores the modifier keys in keyPressed, and they are cleared here on every
            // key release, so keyPressed holds Ctrl, Shift or Alt only while a key is held down.
            keyPressed = Keys.None;
            switch (e.KeyCode)
            {
                case Keys.Return:
                   
                    
                    break;
                // Up and Down move through the presentations list and act only when that panel has
                // focus; the first argument false picks the presentations panel and the second is
                // true for Up.
                case Keys.Up:
                    if (presentationsFlowLayoutPanel.Focused)
                    {
                        ChangeSelectedThumbnail(false, true);
                    }
                    
                    break;
                case Keys.Down:
                    if (presentationsFlowLayoutPanel.Focused)
                    {
                        ChangeSelectedThumbnail(false, false);
                    }
                   break;
                // Left and Right move through the slides of the current presentation and act only
                // when the slides panel has focus; the first argument true picks the slides panel
                // and the second is true for Right.
                case Keys.Right:
                    if (slidesFlowLayoutPanel.Focused)
                    {
                        ChangeSelectedThumbnail(true, true);
                    }
                    
                    break;
                case Keys.Left:
                    if (slidesFlowLayoutPanel.Focused)
                    {
                        ChangeSelectedThumbnail(true, false);
                    }
                    
                    break;

                // Delete reuses the toolbar delete handler, including its confirmation, but only
                // when the presentations panel has focus and the form is active.
                case Keys.Delete:
                    if (presentationsFlowLayoutPanel.Focused && mainFormIsActive) deleteToolStripButton_Click(sender, e);
                    break;

            }
        }

        private void indexToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Process.Start with a web address opens the default browser; any failure, such as no
            // browser being registered, is ignored.
            try
            {
                Process.Start("http://www.vendor.example/authorpoint/trialversion.htm");
            }
            catch
            { }
        }

        private void customerExpProgToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // commonFields is passed by reference, so the dialog can replace the shared settings
            // object that the form uses afterwards.
            CustomerInfo customerInfoObject = new CustomerInfo(ref commonFields);
            customerInfoObject.ShowDialog();
        }

        #endregion

        #region BackgroundWorkerRegion

        /// <summary>
        /// Runs on a worker thread, so the status text is set through Invoke on the UI thread.
        /// Exceptions from StartSaveThread are only logged, and RunWorkerCompleted still runs
        /// afterwards.
        /// </summary>
        private void saveChangesBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                this.Invoke(updateStatusObject,new Object[]{"statusbar","Saving changes..."});
                StartSaveThread();
            }
            catch (Exception exceptionObject)
            {
                exceptionLog.WriteLog(commonFields.LogFilePath, exceptionObject.ToString() + "\r\n");
            }
        }

        private void saveChangesBackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
             // Clamped because the slide counter in ppt2flash_SlideFlashCreatedEvent can exceed
             // 100, and a progress bar Value above its maximum throws.
             statusProgressBarObject.Value = Math.Min(e.ProgressPercentage, 100);
        }

        /// <summary>
        /// Raised on the UI thread once the save worker finishes, whether or not DoWork failed. It
        /// resets the progress bar, refreshes the view, sets the status to Ready and clears
        /// isSavingChanges last.
        /// </summary>
        private void saveChangesBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.Invoke(updateStatusObject, new Object[] { "statusProgressBarObject", "" });
            this.Invoke(updateStatusObject, new Object[] { "refresh", "" });
            this.Invoke(updateStatusObject, new Object[] { "statusbar", "Ready" });

            if (isSavingChanges != true)
            {
                // if it is not the presentation saving scenario ,
                // it is for the ongoing processes like publish,
                //delete , upload and share
                presentationBeingSaved = "";
            }
            isSavingChanges = false;
        }

        #endregion

        private void quickStartToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                Process.Start("http://www.vendor.example/authorpoint-lite-free/authorstream-powerpoint-presentation-samples.aspx?slidename=aP_Lite-54750-ap-lite-getting-started-product-training-manuals-ppt-powerpoint.xml");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reloads the whole library; a failure is written to the log only, and the user gets no
        /// message.
        /// </summary>
        private void refreshToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                LoadPresentations();
            }
            catch (Exception exceptionObject)
            {
                exceptionLog.WriteLog(commonFields.LogFilePath, "LoadPresentations on refresh" + exceptionObject.ToString());
            }
        }

        /// <summary>
        /// Checks internet connection and server connection if any of the settings fails in using the server the user is given options to choose another server.
        /// </summary>
        /// <param name="serverName"></param>
        /// <returns></returns>
        private bool CheckServerConnections(String serverName)
        {
            String url = "";
            HttpWebRequest serverWebRequest = null;
            HttpWebResponse serverWebResponse = null;
            try
            {

                exceptionLog.WriteLog(commonFields.LogFilePath, "***Checking connection for internet ***");
                url = "http://" + serverName + "/";
                serverWebRequest = (HttpWebRequest)HttpWebRequest.Create(url);
                serverWebRequest.Timeout = 90000;
                // GetResponse throws a WebException for error status codes as well as for timeouts
                // and unreachable hosts, so a server that answers with 404 or 500 is treated as
                // down.
                serverWebResponse = (HttpWebResponse)serverWebRequest.GetResponse();
                // The response is closed, so its connection goes back to the pool, and the request
                // is aborted. The finally block just drops the references.
                serverWebResponse.Close();
                serverWebRequest.Abort();

                return true;

            }
            catch (WebException webException)
            {
                try
                {
                    // try checking if internet is fine
                    url = "http://www.google.com/";
                    serverWebRequest = (HttpWebRequest)HttpWebRequest.Create(url);
                    serverWebRequest.Timeout = 40000;
                    serverWebResponse = (HttpWebResponse)serverWebRequest.GetResponse();
                    serverWebResponse.Close();
                    serverWebRequest.Abort();
                    exceptionLog.WriteLog(commonFields.LogFilePath, webException.Message);
                    serverConnectionMessage = "You cannot upload your presentations at the moment as the server is not responding.";
                    this.Refresh();
                    // internet is working so only service is down
                    return false;
                }
                catch (WebException googleException)
                {
                    // internet is not working
                    exceptionLog.WriteLog(commonFields.LogFilePath, googleException.Message);
                    // This prompt blocks until the user answers. Yes means the connection is
                    // believed to work, so the message points to the server or to firewall
                    // settings; No means the user has no Internet access.
                    if (MessageBox.Show("Please verify your Internet connection.\nIs it working fine ?", "Upload and Share", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        serverConnectionMessage = "The server is not responding or System Firewall / Security settings \r\n on the network does not allow access to " + serverName + ".\r\n Please contact your System administrator.";
                        return false;
                    }
                    else
                    {
                        serverConnectionMessage = "You need Internet access to upload your presentations online.";
                        return false;
                    }
                }
                catch (Exception e)
                {
                    exceptionLog.WriteLog(commonFields.LogFilePath, e.Message);
                    serverConnectionMessage = "You cannot upload your presentations at the moment as the server is not responding.";
                    return false;
                }
            }
            catch (Exception e)
            {
                exceptionLog.WriteLog(commonFields.LogFilePath, e.Message);
                serverConnectionMessage = "The server is not responding or System Firewall / Security settings \r\n on the network does not allow access to " + serverName + ".\r\n Please contact your System administrator.";
                return false;
            }
            finally
            {
                serverWebRequest = null;
                serverWebResponse = null;
            }
        }

        /// <summary>
        /// The menu item for the current view is disabled so it can't be picked again. In both
        /// handlers the showAll item's state is set before the list is rebuilt and the recent
        /// item's state after.
        /// </summary>
        private void showAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            showAllToolStripMenuItem.Enabled = false;
            FillPresentationsSortList();
            recentToolStripMenuItem.Enabled = true;
        }

        private void recentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            showAllToolStripMenuItem.Enabled = true;
            FillPresentationsSortList();
            recentToolStripMenuItem.Enabled = false;
        }

        /// <summary>
        /// Stops the context menu from opening when the library has no presentations, so its
        /// commands never run against an empty list.
        /// </summary>
        private void presentationsContextMenu_Opening(object sender, CancelEventArgs e)
        {
            if (presentationsFlowLayoutPanel.Controls.Count < 1)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Only the modifiers are kept, not the key itself; Main_KeyUp clears them again.
        /// </summary>
        private void Main_KeyDown(object sender, KeyEventArgs e)
        {
            keyPressed = e.Modifiers;
        }

        /// <summary>
        /// Marks a presentation as uploaded to the second service once the upload reports success,
        /// stores its link and refreshes its status icon. Uploads whose name is not in the table of
        /// selected thumbnails are ignored.
        /// </summary>
        private void startWiziqUpload_uploadedPresentationSuccessful(Hashtable selectedPresentationForUpload, string presentationUploaded, string presentationUrl)
        {
            if (selectedPresentationForUpload.ContainsKey(presentationUploaded))
            {
                PresentationThumbnail selectedThumbnailForUpload = (PresentationThumbnail)selectedPresentationForUpload[presentationUploaded];
                selectedThumbnailForUpload.GetPresentationInfo.isUploadedOnWiziq = true;
                selectedThumbnailForUpload.GetPresentationInfo.wzLink = presentationUrl;
                // The status number starts at 1 and rises with each feature. Animations give 2;
                // audio gives 2 on its own or 3 together with animations; an upload to the other
                // service adds one more. For example, animations plus audio plus that upload goes
                // 1, 2, 3, 4, while audio only with no other upload ends at 2.
                int presentationStatus = 1;
                  
                    if (selectedThumbnailForUpload.GetPresentationInfo.hasAnimations)
                    {
                        presentationStatus = 2;  
                    }
                    if (selectedThumbnailForUpload.GetPresentationInfo.hasAudio)
                    {
                        if (presentationStatus == 1)
                        {
                            presentationStatus = 2;
                        }
                        else
                            presentationStatus = 3;
                    }
                    if(selectedThumbnailForUpload.GetPresentationInfo.isUploadedOnaS)
                    {                            
                        switch (presentationStatus)
                        {
                            case 1:
                                presentationStatus = 2;
                                break;
                            case 2:
                                presentationStatus = 3;
                                break;
                            case 3:
                                presentationStatus = 4;
                                break;
                        }
                    }
                    selectedThumbnailForUpload.UpdateStatusWiziq(presentationStatus);

                    // The link is shown in the settings panel only when the uploaded presentation
                    // is the one currently selected.
                    if (selectedPresentationControl.Equals(selectedThumbnailForUpload))
                    {
                        this.presentationSettingsObject.SetWZLink(presentationUrl);
                    }
            }
        }

        private void deleteToolStripMainMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                string messageToBeDisplayed = "";
                // The prompt text uses singular or plural wording by the count of selected
                // presentations; with none selected it stays empty and the question is still
                // asked.
                if (selectedPresentationControls.Count == 1)
                {
                    messageToBeDisplayed = "Are you sure you want to delete the selected presentation?";
                }
                else if (selectedPresentationControls.Count > 1)
                {
                    messageToBeDisplayed = "Are you sure you want to delete the selected presentations?";
                }

                if (MessageBox.Show(messageToBeDisplayed, "Delete confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    DeleteMultipleSelectedPresentations();
                    // Save is turned off after deleting, because the presentation it applied to
                    // may no longer exist.
                    saveToolStripMenuItem.Enabled = false;
                    saveToolStripButton.Enabled = false;
                }
            }
            catch (Exception exc)
            {
                exceptionLog.WriteLog(commonFields.LogFilePath, "Cannot delete presentation in Main class.Exclamation Message : " + exc.ToString() + "\r\n");
                MessageBox.Show(exc.Message);
            }
        }

        private void presentationsFlowLayoutPanel_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Left)
                {
                    // A left button press on the panel starts a drag of the selected
                    // presentations' info with the Move effect. DoDragDrop does not return until
                    // the drop ends or is cancelled.
                    presentationsFlowLayoutPanel.DoDragDrop(selectedPresentationInfoStructures, DragDropEffects.Move);
                }
            }
            catch(Exception exceptionObject)
            {
                Console.WriteLine(exceptionObject.ToString());
            }
        }

        private void pwdToolStripTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter in the password box signs in as if the button were clicked. KeyData includes
            // modifiers, so Shift+Enter or Ctrl+Enter does nothing.
            if (e.KeyData == Keys.Return)
            {
                signInToolStripButton_Click(sender, new EventArgs());
            }
        }

        private void forgotPasswordToolStripButton_Click(object sender, EventArgs e)
        {
            try
            {
            // Only the exact value "authorSTREAM" from the server box picks the first page; any
            // other selection, or none, opens the second service's page.
            if(currentSelectedServer=="authorSTREAM")
            Process.Start("http://www.authorstream.com/forgotpassword.aspx");
            else
            Process.Start("http://www.wiziq.com/Forgot_Password.aspx");
            }
            catch
            { }
        }

        private void signUpToolStripButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Uses the same server test as the forgot password handler, so any selection other
                // than "authorSTREAM" opens the second service's registration page.
                if (currentSelectedServer == "authorSTREAM")
                    Process.Start("http://www.authorstream.com/Register.aspx");
                else
                    Process.Start("http://www.wiziq.com/register.aspx");
            }
            catch
            { }
        }

        private void onlineHelpCenterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                Process.Start("http://www.vendor.example/authorpoint-lite-free/howto-convert-ppt-to-flash.aspx");
            }
            catch
            { }
        }

        private void closeLoginToolStripButton_Click(object sender, EventArgs e)
        {
            // Unchecks the Upload and Share button along with hiding the strip, so the button no
            // longer shows the sign-in strip as open.
            uploadAndShareToolStripButton.Checked = false;
            loginToolStrip.Hide();            
        }

        private void installAuthorPOINTToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                Process.Start("http://www.vendor.example/authorPoint/trialversion.htm");
            }
            catch
            { }
        }

        private void whyAuthorPOINTToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                Process.Start("http://www.vendor.example/authorPoint/index.htm");
            }
            catch
            { }
        }

        /// <summary>
        /// Runs the update check on a worker thread. When the check was not started by the updates
        /// button, the saved setting is reloaded and decides whether to check; a click forces the
        /// check. The setting is compared without regard to case, and any value other than yes or
        /// no skips the check the same way no does.
        /// </summary>
        private void backgroundWorkerObject_DoWork(object sender, DoWorkEventArgs e)
        {
            // The alert window is made on the UI thread: making a window here races the UI's drawing.
            this.Invoke(new MethodInvoker(delegate { updatesAlert = new aGAlert(); }));
            string updatesOptionSetting = "";
            if (!updatesButtonClicked)
            {
                commonFields.GetDefaultSettings(true);
                updatesOptionSetting = commonFields.UpdatesOption;
            }
            else
            {
                updatesOptionSetting = "yes";
            }
            switch (updatesOptionSetting.ToLower())
            {
                case "yes":
                    {
                        updatesAlert.CheckForAlerts();
                        break;
                    }
                case "no":
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Runs on the UI thread after the check. An available alert is placed at the bottom right
        /// of the primary screen's working area, 5 pixels in from the right edge and above the
        /// status strip with 5 pixels to spare. When no alert is available, a check started by the
        /// button tells the user whether they are up to date or offline.
        /// </summary>
        private void backgroundWorkerObject_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (updatesAlert.IsAlertAvailable)
                {
                    updatesAlert.Location = new Point(Screen.PrimaryScreen.WorkingArea.Right - (int)updatesAlert.AlertWidth - 5, Screen.PrimaryScreen.WorkingArea.Bottom - statusStrip.Height - 5);
                    updatesAlert.Show(this);
                }
                else
                {
                    if(updatesButtonClicked)
                    {
                        if (updatesAlert.IsConnectedToInternet)
                                MessageBox.Show("You are using latest version of aP Lite.", "Updates", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            else
                                MessageBox.Show("You are not connected to internet or the server is not responding at the moment.", "Updates", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    // The button flag is cleared only when no alert is shown, so after an alert it
                    // stays set for the next check.
                    updatesButtonClicked = false;
                }
            }
            catch (Exception ex)
            {
                // Any error while showing the result is discarded, so a failed update check never
                // reaches the user.
                ex = null;
            }
        }

        private void servertoolStripComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The chosen server's text is stored and compared by the forgot password and sign-up
            // handlers.
            currentSelectedServer = servertoolStripComboBox.SelectedItem.ToString();
        }

        private void emailIDToolStripTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Return)
            {
                // Enter in the e-mail box signs in the same way as Enter in the password box.
                signInToolStripButton_Click(sender, new EventArgs());
            }
        }

        /// <summary>
        /// Before the form closes, pending edits may be saved and the form waits for any running
        /// save. Closing is then cancelled if the Upload and Share window is open.
        /// </summary>
        private void Main_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // If a save is running, answering No waits for it with DoEvents, then offers to
                // save any remaining edits and waits for that save too. Answering Yes asks the
                // worker to cancel, which only sets CancellationPending, and the form goes on closing.
                if (saveChangesBackgroundWorker.IsBusy)
                {
                    if (MessageBox.Show("Saving changes process is underway.\r\nDo you wish to close the application anyways?", "Save changes!", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                    {
                        // Application.DoEvents keeps the form processing messages while it waits,
                        // so the worker's progress and completion events still run.
                        while (saveChangesBackgroundWorker != null && saveChangesBackgroundWorker.IsBusy)
                        {
                            Application.DoEvents();
                        }
                        SaveChanges();
                        while (saveChangesBackgroundWorker != null && saveChangesBackgroundWorker.IsBusy)
                        {
                            Application.DoEvents();
                        }
                    }
                    else
                    {
                        saveChangesBackgroundWorker.CancelAsync();
                    }
                }
                else
                {
                    // With no save running, the user is asked about edited presentations and the
                    // form waits for any save that starts.
                    SaveChanges();
                    while (this.saveChangesBackgroundWorker != null && this.saveChangesBackgroundWorker.IsBusy)
                    {
                        Application.DoEvents();
                    }
                }

                int uploadShareWindow;
                // Runs after the save handling, so edits may already be saved even when the close
                // is then cancelled here.
                if (FindUploadShare("Upload and Share", out uploadShareWindow))
                {
                    this.Focus();
                    MessageBox.Show("Upload and Share window is currently open. \r\nClose this window before you exit the application.", "Close window !", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    e.Cancel = true;
                    SetForegroundWindow(uploadShareWindow);
                    // A window reported as minimized is shown with command 9 and any other with
                    // command 5, after it is brought to the foreground.
                    if (IsIconic(uploadShareWindow))
                    {
                        ShowWindow(uploadShareWindow, 9);
                    }
                    else ShowWindow(uploadShareWindow, 5);
                }
            }
            catch { }
        }

        private void presentationSplitContainer_SplitterMoved(object sender, SplitterEventArgs e)
        {

        }
        #region SplashScreenMethods

        /// <summary>
        /// The designer components are disposed only when disposing is true, but the splash screen
        /// is disposed whenever it still exists, before the base form is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (splashScreenObject != null)
            {
                splashScreenObject.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion


    }
}

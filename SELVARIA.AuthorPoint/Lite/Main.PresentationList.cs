using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace SELVARIA.AuthorPoint.Lite
{
    public partial class Main : System.Windows.Forms.Form
    {
        #region Gui Events
        /// <summary>
        /// Opens a fixed support address through the shell's default handler; any failure to start
        /// it is swallowed, so the menu click never raises an error.
        /// </summary>
        private void reportAProblemToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("http://www.vendor.example/product-lite-free/support-contact.aspx");
            }
            catch
            { }
        }

        /// <summary>
        /// Close runs the form's normal closing events; any exception that escapes them is
        /// discarded here.
        /// </summary>
        private void ExitToolsStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                this.Close();
            }
            catch
            { }
        }
        #endregion Gui Events

        #region Private Methods
        /// <summary>
        /// Method reads the solution xml and directly adds presetations available to projectname sortlist
        /// </summary>
        private void FillPresentationsSortList()
        {
            try
            {
                // When the solution file is missing, the panel loses its context menu and both
                // detail views are disabled. When the file exists but has no project nodes, only
                // the context menu is removed, and existing thumbnails and field states are left
                // as they are.
                if (File.Exists(commonFields.ProjectsSolutionPath))
                {
                    XmlDocument solutionsDocument = new XmlDocument();
                    solutionsDocument.Load(commonFields.ProjectsSolutionPath);
                    // Only project elements directly under a root element named solution are
                    // matched.
                    XmlNodeList presentationNodes = solutionsDocument.SelectNodes("solution/project");
                    this.exceptionLog.WriteLog(commonFields.LogFilePath, "Start Reading solution file to list presentations in Main class.Called method AddPresentationsToTheList---\r\n");
                    if (presentationNodes.Count > 0)
                    {
                        // clearList is true here, so the panel is rebuilt from scratch rather than
                        // merged with what is already shown.
                        this.AddPresentationsToTheList(presentationNodes, true);
                        this.presentationsFlowLayoutPanel.ContextMenuStrip = this.presentationsContextMenu;
                    }
                    else this.presentationsFlowLayoutPanel.ContextMenuStrip = null;
                }
                else
                {
                    this.presentationsFlowLayoutPanel.ContextMenuStrip = null;
                    this.presentationSettingsObject.SetFieldStatus(false);
                    this.selectedSlide.SetFieldStatus(false);
                }
            }
            catch (Exception)
            {
                // Errors, including XML load and parse failures, are rethrown unchanged to the
                // caller.
                throw;
            }
        }

        /// <summary>
        /// Adds presentations to the Sortlist based on last date accessed
        /// </summary>
        /// <param name="presentationNodes">XmlNodeList of the all the projects in the projects solution file </param>
        /// <param name="clearList">specifies whether to remove existing presentations in the list</param>
        private void AddPresentationsToTheList(XmlNodeList presentationNodes, bool clearList)
        {
            // A new sorted list is created on each call, so only the nodes passed in this call end
            // up in it. Entries are ordered by their last-access key, oldest first.
            this.latestAccessedPresentations = new System.Collections.SortedList();
            Common.PresenationsInfo presentation;
            try
            {
                // Each project node becomes one info record; a missing attribute leaves the
                // matching field at its default value.
                foreach (XmlNode presentationNode in presentationNodes)
                {
                    presentation = new Common.PresenationsInfo();
                    if (presentationNode.Attributes["name"] != null)
                    {
                        presentation.presentationTitle = presentationNode.Attributes["name"].Value;
                    }
                    if (presentationNode.Attributes["location"] != null)
                    {
                        presentation.presentationPath = presentationNode.Attributes["location"].Value;

                        // If the fixed output subfolder exists under the location, it becomes the
                        // presentation path, so thumbnails, slides and the data file are all
                        // looked up inside it.
                        if (Directory.Exists(presentation.presentationPath + @"\aP Lite Flash"))
                        {
                            presentation.presentationPath = presentation.presentationPath + @"\aP Lite Flash";
                        }
                        // The thumbnail is the first image file named here if it exists, else
                        // thumbnail.jpg. A project with neither image is skipped entirely and
                        // never listed. A node without a location attribute bypasses this check.
                        if (!File.Exists(presentation.presentationPath + "\\Images\\Slide-180_135.jpg"))
                        {
                            if (!File.Exists(presentation.presentationPath + @"\Images\thumbnail.jpg"))
                            {
                                continue;
                            }
                            else presentation.presentationThumbnail = presentation.presentationPath + @"\Images\thumbnail.jpg";
                        }
                        else presentation.presentationThumbnail = presentation.presentationPath + "\\Images\\Slide-180_135.jpg";
                    }
                    if (presentationNode.Attributes["dateofbuild"] != null)
                    {
                        presentation.dateOfPublish = presentationNode.Attributes["dateofbuild"].Value;
                    }
                    if (presentationNode.Attributes["lastaccessdate"] != null)
                    {
                        presentation.dateOfLastAccessed = presentationNode.Attributes["lastaccessdate"].Value;
                    }
                    // Convert.ToBoolean accepts only true or false text, ignoring case. Any other
                    // value throws FormatException, which aborts loading of the whole list through
                    // the rethrow below.
                    if (presentationNode.Attributes["isRehearsed"] != null)
                    {
                        presentation.isRehearsed = Convert.ToBoolean(presentationNode.Attributes["isRehearsed"].Value);
                    }
                    if (presentationNode.Attributes["isNarrated"] != null)
                    {
                        presentation.hasAudio = Convert.ToBoolean(presentationNode.Attributes["isNarrated"].Value);
                    }
                    if (presentationNode.Attributes["isAnimated"] != null)
                    {
                        presentation.hasAnimations = Convert.ToBoolean(presentationNode.Attributes["isAnimated"].Value);
                    }
                    if (presentationNode.Attributes["duration"] != null)
                    {
                        presentation.duration = presentationNode.Attributes["duration"].Value;
                    }
                    // A non-empty pid sets the upload flag, and a missing or empty one clears it.
                    // The link fields follow the same rule and get an empty string, never null,
                    // when their attributes are absent or empty.
                    if (presentationNode.Attributes["pid"] != null && presentationNode.Attributes["pid"].Value != "")
                    {
                        presentation.isUploadedOnaS = true;
                    }
                    else presentation.isUploadedOnaS = false;
                    if (presentationNode.Attributes["aslink"] != null && presentationNode.Attributes["aslink"].Value != "")
                    {
                        presentation.aSLink = presentationNode.Attributes["aslink"].Value;
                    }
                    else presentation.aSLink = "";
                    // The wid and wzlink attributes follow the same present-and-non-empty rule as
                    // pid and aslink.
                    if (presentationNode.Attributes["wid"] != null && presentationNode.Attributes["wid"].Value != "")
                    {
                        presentation.isUploadedOnWiziq = true;
                    }
                    else presentation.isUploadedOnWiziq = false;
                    if (presentationNode.Attributes["wzlink"] != null && presentationNode.Attributes["wzlink"].Value != "")
                    {
                        presentation.wzLink = presentationNode.Attributes["wzlink"].Value;
                    }
                    else presentation.wzLink = "";

                    // The slides XML path is built from the presentation path, which may already
                    // point into the output subfolder.
                    presentation.slidesXMLPath = presentation.presentationPath + "\\Slides\\Slides.xml";

                    // Projects without a lastaccessdate attribute are never added to the sorted
                    // list and so never appear in the panel.
                    if (presentationNode.Attributes["lastaccessdate"] != null)
                    {
                        // An entry is added only when no file exists at the presentation path; a
                        // folder at that path does not count as a file.
                        if (!File.Exists(presentation.presentationPath))
                        {
                            try
                            {
                                // The key is the converted last-access date. If the conversion or
                                // SortedList.Add throws, for example when two projects share the
                                // same key, the error is logged and the entry is keyed by the
                                // current time instead.
                                latestAccessedPresentations.Add(commonFields.ArrangeDateIntoSystemDateFormat(presentationNode.Attributes["lastaccessdate"].Value), presentation);
                            }
                            catch (Exception e)
                            {
                                this.exceptionLog.WriteLog(commonFields.LogFilePath, "Adding PresentationsTo Sortlist error--  " + e.ToString());
                                 latestAccessedPresentations.Add(System.DateTime.Now, presentation);
                            }
                        }
                    }
                }
                this.exceptionLog.WriteLog(commonFields.LogFilePath, "Start filling presentations in Main class to listview.Called method FillPresentationsList---\r\n");
                // While the show-all menu item is enabled, only the most recent entries are shown
                // (fillRecentPresentations is true); otherwise every entry is shown.
                if (this.showAllToolStripMenuItem.Enabled) this.FillPresentationsList(true, clearList);
                else this.FillPresentationsList(false, clearList);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// //Fills the presentations list based on parameters passed..Moves latestAccessedPresentations SortList objects to the presentations table
        /// </summary>
        /// <param name="fillRecentPresentations">specifies whether to fill all or recent presentations</param>
        /// <param name="clearList">specifies whether to remove existing presentations in the list</param>
        private void FillPresentationsList(bool fillRecentPresentations, bool clearList)
        {
            try
            {
                // Maximum number of thumbnails shown in recent mode.
                int numberToDisplay = 10;
                // With no entries, the detail views are disabled and the panel is left untouched,
                // including any thumbnails already in it.
                if (latestAccessedPresentations.Count < 1)
                {
                    presentationSettingsObject.SetFieldStatus(false);
                    selectedSlide.SetFieldStatus(false);
                    return;
                }
                int count = latestAccessedPresentations.Count;

                if (clearList)
                {
                    this.presentationsFlowLayoutPanel.Controls.Clear();
                }
                else
                {
                    // When merging into a full panel, the control at the last position is removed
                    // to make room. count is zeroed so the loop below walks every entry and relies
                    // on the duplicate-name check to skip thumbnails already shown.
                    if (presentationsFlowLayoutPanel.Controls.Count == numberToDisplay) presentationsFlowLayoutPanel.Controls.RemoveAt(numberToDisplay - 1);
                    count = 0;
                }
                if (fillRecentPresentations)
                {
                    // Recent mode starts at the tenth entry from the end. With 15 entries, count
                    // becomes 5 and indexes 5 to 14 are added; with 7 entries, it starts at 0.
                    if (count > numberToDisplay)
                    {
                        count = count - numberToDisplay;
                    }
                    else count = 0;
                }
                else
                {
                    count = 0;
                }

                // The sorted list is walked from oldest to newest, and each new thumbnail is moved
                // to position 0, so the newest ends up first. In the 15-entry example, index 14 is
                // added last and sits at the top.
                for (int i = count; i < latestAccessedPresentations.Count; i++)
                {
                    Common.PresenationsInfo presentation = (Common.PresenationsInfo)latestAccessedPresentations.GetByIndex(i);
                    PresentationThumbnail newThumb = new PresentationThumbnail(presentation, ref commonFields);
                    newThumb.PresentationClickedEvent += new PresentationThumbnail.PresentationClicked(newThumb_PresentationClickedEvent);
                    // The control name is the presentation path, which makes it the key for the
                    // duplicate check; a second project with the same path is dropped.
                    newThumb.Name = presentation.presentationPath;
                    if (!presentationsFlowLayoutPanel.Controls.ContainsKey(newThumb.Name))
                    {
                        this.presentationsFlowLayoutPanel.Controls.Add(newThumb);
                        this.presentationsFlowLayoutPanel.Controls.SetChildIndex(newThumb, 0);
                    }
                }
                if (this.presentationsFlowLayoutPanel.Controls.Count > 0)
                {
                    // Any thumbnail in the panel turns the context menu back on.
                    this.presentationsFlowLayoutPanel.ContextMenuStrip = presentationsContextMenu;
                    PresentationThumbnail firstControl = (PresentationThumbnail)this.presentationsFlowLayoutPanel.Controls[0];
                    // The thumbnail at position 0 is then selected by a programmatic click.
                    // Setting raisePresentationClick first makes the click handler skip its
                    // early-return guard, and the handler clears the flag again.
                    this.raisePresentationClick = true;

                    this.exceptionLog.WriteLog(commonFields.LogFilePath, "test comment.---\r\n");
                    firstControl.RaiseClickEvent();

                }
                this.exceptionLog.WriteLog(commonFields.LogFilePath, "Presentations added to the listview.---\r\n");
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Handles a click on a presentation thumbnail in three modes chosen by keyPressed. Control
        /// adds the clicked item to the multi-selection, Shift extends the selection from the last
        /// clicked item, and a plain click replaces the selection and loads the presentation.
        /// Multi-selection disables the detail views and view commands; a single selection enables
        /// them.
        /// </summary>
        private void newThumb_PresentationClickedEvent(ref Common.PresenationsInfo presentationInfo, PresentationThumbnail sender)
        {
            // A user re-click on the only selected presentation is ignored while a save path is
            // set and that presentation is marked edited. Programmatic clicks, with
            // raisePresentationClick true, always pass this check.
            if (this.selectedPresentationControls.Count < 2 && !this.raisePresentationClick && presentationInfo.presentationPath.Equals(this.selectedPresentation.presentationPath))
            {
                if (this.presentationBeingSaved != "" && this.selectedPresentation.edited) return;
            }
            this.raisePresentationClick = false;
            if (keyPressed == Keys.Control)
            {
                lastClickedPresentation = sender;
                // Both dictionaries are keyed by presentation path. A null lookup means the path
                // is not selected yet, so repeated Control-clicks add nothing twice.
                if (selectedPresentationControls[presentationInfo.presentationPath] == null)
                {
                    selectedPresentationControls.Add(lastClickedPresentation.GetPresentationInfo.presentationPath, lastClickedPresentation);
                    selectedPresentationInfoStructures.Add(lastClickedPresentation.GetPresentationInfo.presentationPath, lastClickedPresentation.GetPresentationInfo);
                }
                // Throughout this handler, passing false marks a thumbnail as selected, and the
                // plain-click branch passes true to reset every previously selected one.
                lastClickedPresentation.SetSelectionBackGround(false);
                presentationSettingsObject.SetFieldStatus(false);
                selectedSlide.SetFieldStatus(false);
                viewToolStripButton.Enabled = false;
                viewToolStripMenuItem.Enabled = false;
            }
            else if (keyPressed == Keys.Shift)
            {
                // Shift walks the panel's tab order from the anchor: forward when the anchor's Top
                // is greater than the clicked thumbnail's, backward otherwise. Each visited
                // thumbnail is added once. The walk stops at the first control whose Top equals
                // the sender's, and that control becomes the new anchor.
                if (lastClickedPresentation.Top > sender.Top)
                {
                    while (lastClickedPresentation.Top != sender.Top)
                    {
                        lastClickedPresentation = (PresentationThumbnail)presentationsFlowLayoutPanel.GetNextControl(lastClickedPresentation, true);
                        if (selectedPresentationControls[lastClickedPresentation.GetPresentationInfo.presentationPath] == null)
                        {
                            selectedPresentationControls.Add(lastClickedPresentation.GetPresentationInfo.presentationPath, lastClickedPresentation);
                            selectedPresentationInfoStructures.Add(lastClickedPresentation.GetPresentationInfo.presentationPath, lastClickedPresentation.GetPresentationInfo);
                            lastClickedPresentation.SetSelectionBackGround(false);
                        }
                    }
                }
                else
                {
                    while (lastClickedPresentation.Top != sender.Top)
                    {
                        lastClickedPresentation = (PresentationThumbnail)presentationsFlowLayoutPanel.GetNextControl(lastClickedPresentation, false);
                        if (selectedPresentationControls[lastClickedPresentation.GetPresentationInfo.presentationPath] == null)
                        {
                            selectedPresentationControls.Add(lastClickedPresentation.GetPresentationInfo.presentationPath, lastClickedPresentation);
                            selectedPresentationInfoStructures.Add(lastClickedPresentation.GetPresentationInfo.presentationPath, lastClickedPresentation.GetPresentationInfo);
                            lastClickedPresentation.SetSelectionBackGround(false);
                        }
                    }
                }
                presentationSettingsObject.SetFieldStatus(false);
                selectedSlide.SetFieldStatus(false);
                viewToolStripButton.Enabled = false;
                viewToolStripMenuItem.Enabled = false;
            }
            else
            {
                // A plain click first restores the normal look on every previously selected
                // thumbnail and empties both selection dictionaries.
                foreach (DictionaryEntry presentationToBeUnSelected in this.selectedPresentationControls)
                {
                    ((PresentationThumbnail)presentationToBeUnSelected.Value).SetSelectionBackGround(true);
                }
                selectedPresentationControls.Clear();
                selectedPresentationInfoStructures.Clear();
                // The clicked thumbnail becomes both the Shift anchor and the single selected
                // control.
                lastClickedPresentation = selectedPresentationControl = sender;
                viewToolStripButton.Enabled = true;
                viewToolStripMenuItem.Enabled = true;
                selectedPresentationControl.SetSelectionBackGround(false);
                // selectedPresentation now holds the clicked item's info. FillSlideInfo below
                // fills its remaining properties from the data file and passes it on to the detail
                // views.
                selectedPresentation = presentationInfo;
                if (selectedPresentationControls[presentationInfo.presentationPath] == null)
                {
                    selectedPresentationControls.Add(presentationInfo.presentationPath, selectedPresentationControl);
                    selectedPresentationInfoStructures.Add(presentationInfo.presentationPath, presentationInfo);
                }
                presentationSettingsObject.SetFieldStatus(true);
                selectedSlide.SetFieldStatus(true);
                FillSlideInfo(presentationInfo.presentationPath);

                // If the newly selected presentation is the one being saved and is marked edited,
                // menu items are disabled again after FillSlideInfo has enabled them through
                // SetMenus.
                if (presentationInfo.edited && this.presentationBeingSaved.Equals(presentationInfo.presentationPath, StringComparison.CurrentCultureIgnoreCase))
                {
                    this.DisableMenuItemsOnSave();
                }
            }
            // Focus returns to the presentation panel so further keyboard input goes to the list.
            this.presentationsFlowLayoutPanel.Focus();
        }

        public void FillSlideInfo(string selectedPresentationLocation)
        {
            this.exceptionLog.WriteLog(commonFields.LogFilePath, "FillSlideInfo method called in Main class ---\r\n");
            // A folder without the data file is ignored, and the previous slide state stays in
            // place.
            if (!File.Exists(selectedPresentationLocation + @"\Data\authorPresentation.xml")) return;
            currentPresentationSelected = selectedPresentationLocation + "\\" + "index.html";

            // The slide table is replaced before the edited check, so in the edited branch it is
            // empty when SetThumbnails runs. SetThumbnails then relies on the slideObjects cached
            // on the presentation.
            slidesInSelectedPresentation = new Hashtable();

            System.Xml.XmlDocument slidesXMLDocument = new System.Xml.XmlDocument();
            try
            {
                // Only an unedited presentation is reloaded from disk. An edited one keeps its
                // in-memory properties and slide objects and also enables Save.
                if (!selectedPresentation.edited)
                {
                    slidesXMLDocument.Load(selectedPresentationLocation + "\\" + "Data\\authorPresentation.xml");

                    XmlNode tmpProperties = null;

                    // Each property is looked up first under its all-lowercase element name, then
                    // under its camel-case name, because XPath matching is case-sensitive. A
                    // property found under neither name becomes an empty string.
                    tmpProperties = slidesXMLDocument.SelectSingleNode("presentation/properties/presentertitle");
                    if (tmpProperties == null) tmpProperties = slidesXMLDocument.SelectSingleNode("presentation/properties/presenterTitle");
                    if (tmpProperties != null) selectedPresentation.presenterProfile.presenterTitle = tmpProperties.InnerText;
                    else selectedPresentation.presenterProfile.presenterTitle = "";

                    tmpProperties = slidesXMLDocument.SelectSingleNode("presentation/properties/presentername");
                    if (tmpProperties == null) tmpProperties = slidesXMLDocument.SelectSingleNode("presentation/properties/presenterName");
                    if (tmpProperties != null) selectedPresentation.presenterProfile.presenterName = tmpProperties.InnerText;
                    else selectedPresentation.presenterProfile.presenterName = "";

                    tmpProperties = slidesXMLDocument.SelectSingleNode("presentation/properties/presentercompany");
                    if (tmpProperties == null) tmpProperties = slidesXMLDocument.SelectSingleNode("presentation/properties/presenterCompany");
                    if (tmpProperties != null) selectedPresentation.presenterProfile.presenterOrganization = tmpProperties.InnerText;
                    else selectedPresentation.presenterProfile.presenterOrganization = "";

                    tmpProperties = slidesXMLDocument.SelectSingleNode("presentation/properties/presenteremail");
                    if (tmpProperties == null) tmpProperties = slidesXMLDocument.SelectSingleNode("presentation/properties/presenterEmail");
                    if (tmpProperties != null) selectedPresentation.presenterProfile.presenterEMail = tmpProperties.InnerText;
                    else selectedPresentation.presenterProfile.presenterEMail = "";

                    tmpProperties = slidesXMLDocument.SelectSingleNode("presentation/properties/presenterphoto");
                    if (tmpProperties == null) tmpProperties = slidesXMLDocument.SelectSingleNode("presentation/properties/presenterPhoto");
                    if (tmpProperties != null) selectedPresentation.presenterProfile.presenterImage = tmpProperties.InnerText;
                    else selectedPresentation.presenterProfile.presenterImage = "";

                    tmpProperties = slidesXMLDocument.SelectSingleNode("presentation/properties/presenterphotoheight");
                    if (tmpProperties == null) tmpProperties = slidesXMLDocument.SelectSingleNode("presentation/properties/presenterPhotoHeight");
                    if (tmpProperties != null) selectedPresentation.presenterProfile.presenterImageHeight = tmpProperties.InnerText;
                    else selectedPresentation.presenterProfile.presenterImageHeight = "";

                    tmpProperties = slidesXMLDocument.SelectSingleNode("presentation/properties/presenterphotowidth");
                    if (tmpProperties == null) tmpProperties = slidesXMLDocument.SelectSingleNode("presentation/properties/presenterPhotoWidth");
                    if (tmpProperties != null) selectedPresentation.presenterProfile.presenterImageWidth = tmpProperties.InnerText;
                    else selectedPresentation.presenterProfile.presenterImageWidth = "";

                    tmpProperties = slidesXMLDocument.SelectSingleNode("presentation/properties/presentationlogo");
                    if (tmpProperties == null) tmpProperties = slidesXMLDocument.SelectSingleNode("presentation/properties/presentationLogo");
                    if (tmpProperties != null) selectedPresentation.presenterProfile.presenterLogo = tmpProperties.InnerText;
                    else selectedPresentation.presenterProfile.presenterLogo = "";

                    tmpProperties = slidesXMLDocument.SelectSingleNode("presentation/properties/presentationlogoheight");
                    if (tmpProperties == null) tmpProperties = slidesXMLDocument.SelectSingleNode("presentation/properties/presentationLogoHeight");
                    if (tmpProperties != null) selectedPresentation.presenterProfile.presenterLogoHeight = tmpProperties.InnerText;
                    else selectedPresentation.presenterProfile.presenterLogoHeight = "";

                    tmpProperties = slidesXMLDocument.SelectSingleNode("presentation/properties/presentationlogowidth");
                    if (tmpProperties == null) tmpProperties = slidesXMLDocument.SelectSingleNode("presentation/properties/presentationLogoWidth");
                    if (tmpProperties != null) selectedPresentation.presenterProfile.presenterLogoWidth = tmpProperties.InnerText;
                    else selectedPresentation.presenterProfile.presenterLogoWidth = "";

                    // The profile element is looked up only under its lowercase spelling.
                    tmpProperties = slidesXMLDocument.SelectSingleNode("presentation/properties/profile");
                    if (tmpProperties != null) selectedPresentation.presenterProfileUsed = tmpProperties.InnerText;
                    else selectedPresentation.presenterProfileUsed = "";

                    tmpProperties = slidesXMLDocument.SelectSingleNode("presentation/properties/presentationtitle");
                    if (tmpProperties == null) tmpProperties = slidesXMLDocument.SelectSingleNode("presentation/properties/presentationTitle");
                    if (tmpProperties != null) selectedPresentation.presentationTitle = tmpProperties.InnerText;
                    else selectedPresentation.presentationTitle = "";

                    tmpProperties = slidesXMLDocument.SelectSingleNode("presentation/properties/powerpointfile");
                    if (tmpProperties == null) tmpProperties = slidesXMLDocument.SelectSingleNode("presentation/properties/powerpointFile");
                    if (tmpProperties != null) selectedPresentation.presentationPPTFile = tmpProperties.InnerText;
                    else selectedPresentation.presentationPPTFile = "";

                    tmpProperties = slidesXMLDocument.SelectSingleNode("presentation/properties/presentationdescription");
                    if (tmpProperties == null) tmpProperties = slidesXMLDocument.SelectSingleNode("presentation/properties/presentationDescription");
                    if (tmpProperties != null) selectedPresentation.presentationDescription = tmpProperties.InnerText;
                    else selectedPresentation.presentationDescription = "";

                    tmpProperties = slidesXMLDocument.SelectSingleNode("presentation/properties/presentationkeywords");
                    if (tmpProperties == null) tmpProperties = slidesXMLDocument.SelectSingleNode("presentation/properties/presentationKeywords");
                    if (tmpProperties != null) selectedPresentation.presentationKeywords = tmpProperties.InnerText;
                    else selectedPresentation.presentationKeywords = "";

                    // The path is overwritten with the folder passed in, which is the clicked
                    // thumbnail's path.
                    selectedPresentation.presentationPath = selectedPresentationLocation;

                    // Unlike most properties, the template color keeps its previous value when its
                    // element is missing; showSpeakerNotes and useNarrations below behave the same
                    // way.
                    tmpProperties = slidesXMLDocument.SelectSingleNode("presentation/properties/templatecolor");
                    if (tmpProperties != null) selectedPresentation.presentationTemplateColor = tmpProperties.InnerText;

                    tmpProperties = slidesXMLDocument.SelectSingleNode("presentation/properties/layout");
                    if (tmpProperties != null) selectedPresentation.presentationTemplateStyle = tmpProperties.InnerText;
                    else selectedPresentation.presentationTemplateStyle = "";

                    tmpProperties = slidesXMLDocument.SelectSingleNode("presentation/properties/audioquality");
                    if (tmpProperties == null) tmpProperties = slidesXMLDocument.SelectSingleNode("presentation/properties/audioQuality");
                    if (tmpProperties != null) selectedPresentation.presentationAudioQuality = tmpProperties.InnerText;
                    else selectedPresentation.presentationAudioQuality = "";

                    tmpProperties = slidesXMLDocument.SelectSingleNode("presentation/properties/imagequality");
                    if (tmpProperties == null) tmpProperties = slidesXMLDocument.SelectSingleNode("presentation/properties/imageQuality");
                    if (tmpProperties != null) selectedPresentation.presentationImageQuality = tmpProperties.InnerText;
                    else selectedPresentation.presentationImageQuality = "";

                    tmpProperties = slidesXMLDocument.SelectSingleNode("presentation/properties/showslidenotesinoutput");
                    // Convert.ToBoolean throws on text other than true or false; the catch below
                    // logs the error and rethrows it.
                    if (tmpProperties != null) selectedPresentation.showSpeakerNotes = Convert.ToBoolean(tmpProperties.InnerText);

                    tmpProperties = slidesXMLDocument.SelectSingleNode("presentation/properties/usenarrations");
                    if (tmpProperties == null) tmpProperties = slidesXMLDocument.SelectSingleNode("presentation/properties/useNarrations");

                    if (tmpProperties != null) selectedPresentation.useNarrations = Convert.ToBoolean(tmpProperties.InnerText);
                    XmlNodeList slideNodesTmp = slidesXMLDocument.SelectNodes("presentation/slides/slide");
                    if (slideNodesTmp != null)
                    {
                        // totalSlides counts every slide element, including ones skipped below for
                        // lacking an id.
                        selectedPresentation.totalSlides = slideNodesTmp.Count;
                        foreach (XmlNode slide in slideNodesTmp)
                        {
                            Common.SlideInfo slideProperties = new Common.SlideInfo();
                            // A slide without an id attribute is skipped, because the id serves as
                            // both the table key and the slide number.
                            if (slide.Attributes["id"] == null) continue;

                            tmpProperties = slide.SelectSingleNode("slideimage");
                            if (tmpProperties == null)
                            {
                                tmpProperties = slide.SelectSingleNode("slideImage");
                            }
                            if (tmpProperties != null)
                            {
                                // Relative paths in the XML use forward slashes and are turned
                                // into Windows paths under the presentation folder.
                                slideProperties.slideImage = selectedPresentationLocation + "\\" + tmpProperties.InnerText.Replace("/", "\\");

                                // An alternative image path is built by swapping the size segment
                                // and the images folder. It replaces the default path only when
                                // that file exists; otherwise the original path is kept.
                                string powerpointImage = slideProperties.slideImage.Replace("200,150", "600,400");
                                powerpointImage = powerpointImage.Replace(@"aP Lite Flash\Images", @"PowerPoint\Images");
                                if (File.Exists(powerpointImage)) slideProperties.slideImage = powerpointImage;
                            }

                            tmpProperties = slide.SelectSingleNode("fileurl");
                            if (tmpProperties == null)
                            {
                                tmpProperties = slide.SelectSingleNode("fileUrl");
                            }
                            if (tmpProperties != null)
                            {
                                slideProperties.slideSWF = selectedPresentationLocation + "\\" + tmpProperties.InnerText.Replace("/", "\\");
                            }

                            tmpProperties = slide.SelectSingleNode("notes");
                            if (tmpProperties != null)
                            {
                                slideProperties.slideNotes = tmpProperties.InnerText.Trim();
                            }

                            tmpProperties = slide.SelectSingleNode("time");
                            if (tmpProperties != null)
                            {
                                slideProperties.duration = tmpProperties.InnerText.Trim();
                            }

                            tmpProperties = slide.SelectSingleNode("title");
                            if (tmpProperties != null)
                            {
                                slideProperties.slideTitle = tmpProperties.InnerText.Trim();
                            }

                            tmpProperties = slide.SelectSingleNode("width");
                            if (tmpProperties != null)
                            {
                                // Width and height keep only the text before the first dot, so
                                // 720.75 gives 720. A missing element defaults to 720 by 540, and
                                // non-numeric text throws FormatException, which aborts the load.
                                string[] allString = tmpProperties.InnerText.Trim().Split('.');
                                slideProperties.slideWidth = Convert.ToInt32(allString[0]);
                            }
                            else
                            {
                                slideProperties.slideWidth = 720;
                            }

                            tmpProperties = slide.SelectSingleNode("height");
                            if (tmpProperties != null)
                            {
                                string[] allString = tmpProperties.InnerText.Trim().Split('.');
                                slideProperties.slideHeight = Convert.ToInt32(allString[0]);
                            }
                            else
                            {
                                slideProperties.slideHeight = 540;
                            }

                            // hasAnimation only tests whether an animations element is present,
                            // not what it contains.
                            tmpProperties = slide.SelectSingleNode("animations");
                            if (tmpProperties != null) slideProperties.hasAnimation = true;
                            else slideProperties.hasAnimation = false;

                            // The same time element is read again into slideTime as raw, untrimmed
                            // text, while duration above holds the trimmed copy.
                            tmpProperties = slide.SelectSingleNode("time");
                            if (tmpProperties != null)
                            {
                                slideProperties.slideTime = tmpProperties.InnerText;
                            }
                            // The id must be an integer. The table key is the original id string,
                            // so SetThumbnails can find slides by 1, 2, 3 and so on. A repeated id
                            // makes Hashtable.Add throw, which aborts the load.
                            slideProperties.slideNumber = Convert.ToInt32(slide.Attributes["id"].Value);
                            slidesInSelectedPresentation.Add(slide.Attributes["id"].Value, slideProperties);
                        }
                    }
                    SetThumbnails();
                    presentationSettingsObject.SetPresentationInformation(ref selectedPresentation);
                    SetMenus(true);
                }
                else
                {
                    presentationSettingsObject.SetPresentationInformation(ref selectedPresentation);
                    SetThumbnails();
                    SetMenus(true);
                    this.saveToolStripButton.Enabled = true;
                    this.saveToolStripMenuItem.Enabled = true;
                }
            }
            catch (Exception e)
            {
                // Any failure is logged with the full exception text and rethrown to the caller.
                this.exceptionLog.WriteLog(commonFields.LogFilePath, "FillSlideInfo method failed in Main class with the Error Message :" + e.ToString() + " ---\r\n");
                throw;
            }
        }

        public void SetThumbnails()
        {
            this.exceptionLog.WriteLog(commonFields.LogFilePath, "SetThumbnails method called in Main class ---\r\n");
            // Nothing is shown until FillSlideInfo has created the slide table at least once.
            if (slidesInSelectedPresentation == null) return;


            this.slidesFlowLayoutPanel.Controls.Clear();
            // The array is sized from the table, so entries stay null if the numbering stops
            // early.
            Control[] allslideThumbnails = new Control[slidesInSelectedPresentation.Count];
            try
            {
                // Thumbnails are built once per presentation and cached in slideObjects, so later
                // selections of the same presentation reuse the same controls and their click
                // handlers.
                if (selectedPresentation.slideObjects == null)
                {
                    for (int slideNumber = 1; slideNumber <= slidesInSelectedPresentation.Count; slideNumber++)
                    {
                        // Slides are looked up by the keys 1 up to the count, and the first
                        // missing number ends the loop. With ids 1, 2 and 4, the count is 3, key 3
                        // is missing, and only slides 1 and 2 get thumbnails.
                        if (slidesInSelectedPresentation[slideNumber.ToString()] == null) break;
                        SlideThumbnail newSlide = new SlideThumbnail((Common.SlideInfo)(slidesInSelectedPresentation[slideNumber.ToString()]), ref commonFields);
                        newSlide.ThumbnailClickedEvent += new SlideThumbnail.ThumbnailClicked(this.newSlide_ThumbnailClickedEvent);
                        allslideThumbnails[slideNumber - 1] = newSlide;
                    }
                    selectedPresentation.slideObjects = allslideThumbnails;
                }
                else
                {
                    allslideThumbnails = selectedPresentation.slideObjects;
                }

                this.slidesFlowLayoutPanel.Controls.AddRange(allslideThumbnails);
                this.selectedSlide.LoadFirstTime = false;
                exceptionLog.Description = "1";
                exceptionLog.WriteLog(commonFields.LogFilePath, "Line 877");
                this.selectedSlide.LoadPresentationInfo(ref selectedPresentation);
                exceptionLog.Description = "2";
                exceptionLog.WriteLog(commonFields.LogFilePath, "Line 880");
                if (allslideThumbnails.Length > 0)
                {
                    SlideThumbnail firstControl = (SlideThumbnail)allslideThumbnails[0];
                    if (firstControl != null)
                    {
                        // The previously selected slide's normal look is restored before the first
                        // slide of this presentation becomes the selection.
                        if (selectedSlideControl != null)
                        {
                            selectedSlideControl.SetSelectionBackGround(true);
                        }
                        selectedSlideControl = firstControl;
                        exceptionLog.Description = "3";
                        exceptionLog.WriteLog(commonFields.LogFilePath, "Line 888");
                        // The first slide is clicked only while the form is visible; otherwise
                        // selectedSlideControl is set without the slide view moving to it.
                        if (this.Visible) selectedSlideControl.RaiseClickEvent();
                        exceptionLog.Description = "4";
                        exceptionLog.WriteLog(commonFields.LogFilePath, "Line 892");
                    }
                }
            }
            catch (Exception e)
            {
                // The exception text is stored in the log description before the error is
                // rethrown.
                exceptionLog.Description = e.ToString();
                exceptionLog.WriteLog(commonFields.LogFilePath, "Line 892");
                throw;

            }
        }

        /// <summary>
        /// Moves the highlight from the previously selected slide thumbnail to the sender, scrolls
        /// it into view, and shows the slide at the given frame in the slide view. Both thumbnail
        /// clicks and selectedSlide_SetSlideEvent reach this method.
        /// </summary>
        private void newSlide_ThumbnailClickedEvent(ref Common.SlideInfo slideInfo, SlideThumbnail sender, string frameNumber)
        {
            if (this.selectedSlideControl != null)
            {
                this.selectedSlideControl.SetSelectionBackGround(true);
            }
            this.selectedSlideControl = sender;
            this.selectedSlideControl.SetSelectionBackGround(false);
            this.slidesFlowLayoutPanel.ScrollControlIntoView(selectedSlideControl);
            this.selectedSlide.LoadFirstTime = false;
            this.selectedSlide.ChangeMoveSlide(ref slideInfo, frameNumber);
            this.slidesFlowLayoutPanel.Focus();
        }

        /// <summary>
        /// Selects a slide by its 1-based number given as text, so 3 maps to panel control index 2.
        /// Non-numeric text, an out-of-range number or a control that is not a slide thumbnail
        /// throws, and the exception is only written to the console.
        /// </summary>
        void selectedSlide_SetSlideEvent(string slideNumber, string frameNumber)
        {
            try
            {
                SlideThumbnail slide = (SlideThumbnail)this.slidesFlowLayoutPanel.Controls[Convert.ToInt32(slideNumber) - 1];
                if (slide != null)
                {
                    Common.SlideInfo slideInfo = slide.GetSlideInfoObject;
                    newSlide_ThumbnailClickedEvent(ref slideInfo, slide, frameNumber);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Routes a status update by a case-insensitive control key. Depending on the key,
        /// statusMessage is display text, a number or a command word, and unknown keys are ignored.
        /// </summary>
        private void UpdateStatusMethod(string controlToUpdate, string statusMessage)
        {
            controlToUpdate = controlToUpdate.ToLower();
            switch (controlToUpdate)
            {
                case "statusbar":
                    statusToolStripLabel.Text = statusMessage;
                    // The message is shown either way. The text ready hides the progress bar and
                    // Checking for Updates shows it, both compared ignoring case.
                    if (statusMessage.Equals("ready", StringComparison.CurrentCultureIgnoreCase))
                    { statusProgressBarObject.Visible = false; }
                    if (statusMessage.Equals("Checking for Updates", StringComparison.CurrentCultureIgnoreCase))
                    { statusProgressBarObject.Visible = true; }
                    // The message updates adds a clickable install button to the status strip;
                    // each such message adds another button.
                    if (statusMessage.Equals("updates", StringComparison.CurrentCultureIgnoreCase))
                    {
                        ToolStripButton updatesButton = new ToolStripButton("Click to install updates");
                        updatesButton.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                        updatesButton.TextImageRelation = TextImageRelation.ImageBeforeText;
                        updatesButton.ForeColor = Color.Blue;
                        updatesButton.Click += new EventHandler(updatesButton_Click);
                        updatesButton.ToolTipText = "Updates are ready for installation";
                        this.statusStrip.Items.Add(updatesButton);
                        // The window is minimized and then immediately maximized, so it always
                        // ends maximized after this message.
                        WindowState = FormWindowState.Minimized;
                        WindowState = FormWindowState.Maximized;
                    }
                    break;
                case "refresh":
                    // A refresh reloads the selected presentation through a programmatic click,
                    // but only when it is the one being saved.
                    if (selectedPresentation.presentationPath.Equals(presentationBeingSaved, StringComparison.CurrentCultureIgnoreCase))
                    {
                        selectedPresentationControl.RaiseClickEvent();
                    }
                    break;
                case "progressbar":
                    // The message must be an integer within the progress bar's range; otherwise
                    // the conversion or the Value setter throws to the caller.
                    statusProgressBarObject.Value = Convert.ToInt32(statusMessage);
                    break;
                case "uploadandsharetoolstripbutton":
                    this.uploadAndShareToolStripButton.Checked = false;
                    break;
                case "nodefaultuser":
                    // With no default user, the server choice is reset, both login fields are
                    // emptied, and the login strip is shown with the email box focused.
                    this.servertoolStripComboBox.SelectedItem = this.currentSelectedServer;
                    this.emailIDToolStripTextBox.Text = this.pwdToolStripTextBox.Text = "";
                    this.emailIDToolStripTextBox.SelectAll();
                    this.emailIDToolStripTextBox.Focus();
                    this.loginToolStrip.Show();
                    break;
                case "usernotvalidated":
                    this.loginToolStrip.Show();
                    this.emailIDToolStripTextBox.Focus();
                    this.emailIDToolStripTextBox.SelectAll();
                    break;
                case "uploadandsharetoolstrip":
                    this.uploadAndShareToolStripButton.Checked = false;
                    break;
                case "logintoolstrip":
                    // Only the exact texts hide, show or empty change the login strip; any other
                    // text does nothing.
                    if (statusMessage == "hide") { this.loginToolStrip.Hide(); }
                    else if (statusMessage == "show") this.loginToolStrip.Show();
                    else if (statusMessage == "") this.loginToolStrip.Visible = false;
                    break;
                case "statusprogressbarobject":
                    statusProgressBarObject.Visible = false;
                    break;
            }
        }

        /// <summary>
        /// Returns whether an HTTP request to the normalized update server address gets a
        /// successful response.
        /// </summary>
        private bool CheckUpdatesConnection(string serverName)
        {
            string url = serverName;
            HttpWebRequest httpPresentationRequestObject;
            HttpWebResponse httpPresentationResponseObject;
            try
            {
                if (!serverName.StartsWith("http://", StringComparison.InvariantCultureIgnoreCase))
                {
                    url = "http://" + serverName;
                }
                if (url.IndexOf("www.", StringComparison.InvariantCultureIgnoreCase) != 7)
                {
                    url = url.Insert(7, "www.");
                }
                if (!url.EndsWith(".com", StringComparison.InvariantCultureIgnoreCase))
                {
                    url = url + ".com";
                }
                httpPresentationRequestObject = (HttpWebRequest)HttpWebRequest.Create(url);
                // The request waits up to 40 seconds for a response.
                httpPresentationRequestObject.Timeout = 40000;
                // GetResponse throws WebException for timeouts, failed connections and non-success
                // status codes, and all of these map to false. Other exception types, such as
                // UriFormatException from a malformed address, propagate to the caller.
                httpPresentationResponseObject = (HttpWebResponse)httpPresentationRequestObject.GetResponse();
                httpPresentationResponseObject.Close();
                httpPresentationRequestObject.Abort();
                return true;
            }
            catch (WebException webException)
            {
                // When an error response exists, it is closed to release its connection.
                if (webException.Response != null) webException.Response.Close();
                return false;
            }
            finally
            {
                httpPresentationRequestObject = null;
                httpPresentationResponseObject = null;
            }
        }

        private void updatesButton_Click(object sender, EventArgs e)
        {
            try
            {
                this.updatesButtonClicked = true;
                // RunWorkerAsync throws InvalidOperationException while the worker is already
                // busy. That error, like any other here, is logged, and the click is otherwise
                // ignored with updatesButtonClicked left set.
                this.backgroundWorkerObject.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                this.exceptionLog.Description = ex.ToString();
                this.exceptionLog.WriteLog(commonFields.LogFilePath, "APMA_823");
                ex = null;
            }
        }


        #endregion Private Methods

        #region Guidance Tour Methods

        private void importToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The menu command delegates entirely to OpenImportWindow.
            this.OpenImportWindow();
        }


        #endregion Guidance Tour Methods
    }
}

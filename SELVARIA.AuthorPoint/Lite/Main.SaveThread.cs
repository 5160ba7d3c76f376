/*
 * Saves every edited presentation shown in the presentations panel, running the work through
 * saveChangesBackgroundWorker and reporting progress as it goes. A presentation whose slide deck,
 * image quality, audio quality or narrations changed is first reconverted by a PPT2Flash
 * converter. The converter's slide files are copied into the presentation's Slides folder and its
 * metadata files into a PowerPoint folder. The presentation's Data\authorPresentation.xml is then
 * brought up to date from the in-memory presentation, presenter and slide info, and from a second
 * info XML file written by conversion. Both XML documents are saved and the edited flag is
 * cleared. The progressValue counter is shared with ppt2flash_SlideProcessedEvent, so converter
 * callbacks and save steps advance the same progress sequence.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using System.IO;
using System.Xml;
using System.Threading;
using Microsoft.Win32;
using System.Collections;
using SELVARIA.AuthorPoint.APException;

namespace SELVARIA.AuthorPoint.Lite
{
    public  partial class Main : Form
    {
        #region StartSaveThread

        /// <summary>
        /// Saves the changes made to presentations and slide edits.
        /// </summary>
        private void StartSaveThread()
        {
            // A single try covers the whole loop. Any exception from conversion, file copying, XML
            // loading or number parsing stops the save for the current presentation and all later
            // ones in the panel. Presentations already finished keep their saved files and cleared
            // flags. The current presentation and later ones keep their edited flag set.
            try
            {
                // progressValue is reset to 1 here and post-incremented at every step, both here
                // and in ppt2flash_SlideProcessedEvent, so each ReportProgress call passes a
                // number one higher than the last. It counts steps, not a percentage. The total
                // depends on how many presentations and slides are edited and how many slides the
                // converter reports.
                progressValue = 1; saveChangesBackgroundWorker.ReportProgress(progressValue++);
                exceptionLog.WriteLog(commonFields.LogFilePath, "Start saving changes made-----\r\n");
                // Each child of the panel is cast to PresentationThumbnail, so the panel must hold
                // only such controls or the cast throws and the save ends. Presentations are
                // handled one after another, in panel order.
                foreach (Control presentationObject in presentationsFlowLayoutPanel.Controls)
                {
                    saveChangesBackgroundWorker.ReportProgress(progressValue++);
                    PresentationThumbnail currentPresentationObject = (PresentationThumbnail)(presentationObject);
                    Common.PresenationsInfo presentationInfoObj = currentPresentationObject.GetPresentationInfo;

                    // converted starts true, so a presentation that needs no reconversion goes
                    // straight to the XML updates. targetFolder stays empty unless conversion
                    // runs, and the copy step below uses that emptiness as its signal to skip.
                    bool converted = true;
                    string targetFolder = "";
                    // A presentation without the edited flag costs only the single progress tick
                    // above and is otherwise left alone.
                    if (presentationInfoObj.edited)
                    {
                        saveChangesBackgroundWorker.ReportProgress(progressValue++);
                        // Reconversion is needed only for these four kinds of change. An edit to
                        // just the title, description, template, presenter details or slide notes
                        // skips the converter and only rewrites XML.
                        if (presentationInfoObj.presentationPPTEdited || presentationInfoObj.imageQualityEdited
                         || presentationInfoObj.audioQualityEdited || presentationInfoObj.narrationsEdited)
                        {
                            // For a presentationPath of C:\Work\Deck, this first tries
                            // C:\Work\PowerPoint\, a sibling of the presentation folder. If that
                            // folder does not exist, it falls back to C:\Work\Deck\PowerPoint\
                            // inside the presentation folder.
                            targetFolder = Directory.GetParent(presentationInfoObj.presentationPath) + "\\PowerPoint\\";
                            if (!Directory.Exists(targetFolder))
                            {
                                targetFolder = presentationInfoObj.presentationPath + "\\PowerPoint\\";
                            }

                            exceptionLog.WriteLog(commonFields.LogFilePath, "Start saving thread create ppt2flash object-----\r\n");
                            // A new converter is made for each presentation and given frameRate.
                            // The slide-time calculation further down divides frame counts by the
                            // same frameRate, so the two must stay the same value for the timings
                            // to match the converted output.
                            SELVARIA.SDK07.PPT2FlashConvertor.PPT2Flash pptConvertor = new SELVARIA.SDK07.PPT2FlashConvertor.PPT2Flash();
                            pptConvertor.FrameRate = frameRate;
                            string pptFilePathToSave = targetFolder + presentationInfoObj.presentationPPTFile;
                            // The handlers are attached before ConvertPPT2Flash is called so that
                            // slide-by-slide callbacks during conversion can advance the shared
                            // progress counter.
                            pptConvertor.SlideFlashCreatedEvent += new SELVARIA.SDK07.PPT2FlashConvertor.PPT2Flash.SlideFlashCreated(ppt2flash_SlideFlashCreatedEvent);
                            pptConvertor.SlideProcessedEvent += new SELVARIA.SDK07.PPT2FlashConvertor.PPT2Flash.SlideProcessed(ppt2flash_SlideProcessedEvent);
                            exceptionLog.WriteLog(commonFields.LogFilePath, "Start saving thread ppt2flash object created-----\r\n");


                            // The stored image quality is numeric text scaled by ten; for example
                            // "8" becomes 80. Text that is not a whole number throws a
                            // FormatException, which ends the save through the outer catch.
                            pptConvertor.SetImageQuality = Convert.ToInt32(presentationInfoObj.presentationImageQuality) * 10;
                            // Matching is on the lower-cased text, so "Medium" and "MEDIUM" behave
                            // alike. The labels map as very low to VeryLow, low to Low, medium to
                            // High, high to VeryHigh, and exclude to conversion without audio.
                            // Unrecognised text converts at Low. A null audio quality throws on
                            // ToLower before any case is tried.
                            switch (presentationInfoObj.presentationAudioQuality.ToLower())
                            {
                                case "very low":
                                    converted = pptConvertor.ConvertPPT2Flash(pptFilePathToSave, targetFolder, true, SELVARIA.SDK07.PPT2FlashConvertor.PPT2Flash.AudioQualitySettings.VeryLow, null);
                                    break;
                                case "medium":
                                    converted = pptConvertor.ConvertPPT2Flash(pptFilePathToSave, targetFolder, true, SELVARIA.SDK07.PPT2FlashConvertor.PPT2Flash.AudioQualitySettings.High, null);
                                    break;
                                case "high":
                                    converted = pptConvertor.ConvertPPT2Flash(pptFilePathToSave, targetFolder, true, SELVARIA.SDK07.PPT2FlashConvertor.PPT2Flash.AudioQualitySettings.VeryHigh, null);
                                    break;
                                case "low":
                                    converted = pptConvertor.ConvertPPT2Flash(pptFilePathToSave, targetFolder, true, SELVARIA.SDK07.PPT2FlashConvertor.PPT2Flash.AudioQualitySettings.Low, null);
                                    break;
                                case "exclude":
                                    // This overload takes no audio quality and passes false where
                                    // the other cases pass true, so audio is left out of the
                                    // output.
                                    converted = pptConvertor.ConvertPPT2Flash(pptFilePathToSave, targetFolder, false, null);
                                    break;
                                default:
                                    // Any label not listed above, including an empty string, is
                                    // converted the same way as "low".
                                    converted = pptConvertor.ConvertPPT2Flash(pptFilePathToSave, targetFolder, true, SELVARIA.SDK07.PPT2FlashConvertor.PPT2Flash.AudioQualitySettings.Low, null);
                                    break;
                            }
                            // targetFolder becomes the folder part of the converter's
                            // PresentationFilePath, everything before its last backslash, so the
                            // copy step reads from the folder the converter reports rather than
                            // the one passed in. A path without a backslash makes LastIndexOf
                            // return -1, and Substring then throws.
                            targetFolder = pptConvertor.PresentationFilePath.Substring(0, pptConvertor.PresentationFilePath.LastIndexOf("\\"));
                        }
                        // When conversion reports failure, the slide copy and every XML update for
                        // this presentation are skipped, and the edited flag stays set further down.
                        if (converted)
                        {
                            saveChangesBackgroundWorker.ReportProgress(progressValue++);
                            // targetFolder is non-empty only when the conversion block above ran
                            // in this pass. Presentations that were not reconverted skip the copy
                            // step and go straight to the XML updates.
                            if (targetFolder != "")
                            {
                                saveChangesBackgroundWorker.ReportProgress(progressValue++);
                                DirectoryInfo presentationDirectoryInfo = new DirectoryInfo(targetFolder);
                                // Only files directly in targetFolder are visited. Slide and
                                // transition output is copied into the Slides folder. The four
                                // metadata files are copied into a PowerPoint folder, using the
                                // same sibling-first, inside-second choice made when the target
                                // folder was picked. Copies overwrite existing files. Other files
                                // are left behind and removed when the folder is deleted.
                                foreach (FileInfo convertedFile in presentationDirectoryInfo.GetFiles())
                                {
                                    // A file counts as slide output if it ends in .swf (any case)
                                    // or is named Slides.Xml (any case). Within that group, only
                                    // names with the right prefix are copied, so an .swf named
                                    // otherwise is skipped.
                                    if (convertedFile.Name.ToLower().EndsWith(".swf") || convertedFile.Name.Equals("Slides.Xml", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        saveChangesBackgroundWorker.ReportProgress(progressValue++);
                                        // This prefix test is case-sensitive for just "Slide" and
                                        // "slide". Slide1.swf, slide12.swf and Slides.Xml all
                                        // match. SLIDE1.swf does not; it then fails the transition
                                        // test as well and is not copied.
                                        if (convertedFile.Name.StartsWith("Slide") || convertedFile.Name.StartsWith("slide"))
                                            File.Copy(convertedFile.FullName, presentationInfoObj.presentationPath + "\\Slides\\" + convertedFile.Name, true);
                                        else if (convertedFile.Name.ToLower().StartsWith("transition"))
                                        {
                                            // The transition prefix is compared in lower case, so
                                            // Transition2.swf and transition2.swf are both copied
                                            // to Slides.
                                            File.Copy(convertedFile.FullName, presentationInfoObj.presentationPath + "\\Slides\\" + convertedFile.Name, true);
                                        }
                                    }
                                    else if (convertedFile.Name.Equals("authorpresentation.xml", StringComparison.CurrentCultureIgnoreCase)
                                        || convertedFile.Name.Equals("presentationinfo.xml", StringComparison.CurrentCultureIgnoreCase)
                                        || convertedFile.Name.Equals("conversionlog.txt", StringComparison.CurrentCultureIgnoreCase)
                                        || convertedFile.Name.Equals("conversionreport.txt", StringComparison.CurrentCultureIgnoreCase))
                                    { if (Directory.Exists(Directory.GetParent(presentationInfoObj.presentationPath) + "\\PowerPoint\\")) 
                                        File.Copy(convertedFile.FullName, Directory.GetParent(presentationInfoObj.presentationPath) + "\\PowerPoint\\" + convertedFile.Name, true);
                                    else  File.Copy(convertedFile.FullName, presentationInfoObj.presentationPath + "\\PowerPoint\\" +  convertedFile.Name, true);
                                    }
                                }
                                // Once its useful files are copied, the whole target folder is
                                // deleted recursively. Any failure to delete is swallowed, leaving
                                // the folder in place without stopping the save.
                                try
                                {
                                    Directory.Delete(targetFolder, true);
                                }
                                catch { }
                            }

                            XmlDocument presentationXMLDocument = new XmlDocument();
                            // The presentation's main XML must exist under Data. A missing or
                            // malformed file throws here and ends the whole save through the outer
                            // catch.
                            presentationXMLDocument.Load(presentationInfoObj.presentationPath + "\\Data\\authorPresentation.xml");
                            // These flags are cleared before any XML is written. If a later step
                            // throws, they stay cleared while edited is still set, because the
                            // reset of edited at the end is never reached.
                            presentationInfoObj.presentationPPTEdited = false;
                            presentationInfoObj.imageQualityEdited = false;
                            presentationInfoObj.audioQualityEdited = false;
                            saveChangesBackgroundWorker.ReportProgress(progressValue++);
                            // Each property is looked up first by its lower-case element name and
                            // then by a camel-case spelling, so files using either form are
                            // updated in place. If neither exists, a lower-case element is
                            // appended under presentation/properties and selected again. If
                            // presentation/properties itself is missing, the append throws a
                            // NullReferenceException.
                            XmlNode xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presentationtitle");
                            if (xmlNode == null)
                            {
                                xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presentationTitle");
                            }
                            if (xmlNode == null)
                            {
                                xmlNode = presentationXMLDocument.CreateElement("presentationtitle");
                                presentationXMLDocument.SelectSingleNode("presentation/properties").AppendChild(xmlNode);
                                xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presentationtitle");
                            }
                            // A null title leaves whatever text the node already had. An empty
                            // string is written and clears it.
                            if (presentationInfoObj.presentationTitle != null)
                            {
                                xmlNode.InnerText = presentationInfoObj.presentationTitle;
                            }

                            saveChangesBackgroundWorker.ReportProgress(progressValue++);
                            // The description follows the same find, fall back, create pattern.
                            // Null keeps the old text.
                            xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presentationdescription");
                            if (xmlNode == null)
                            {
                                xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presentationDescription");
                            }
                            if (xmlNode == null)
                            {
                                xmlNode = presentationXMLDocument.CreateElement("presentationdescription");
                                presentationXMLDocument.SelectSingleNode("presentation/properties").AppendChild(xmlNode);
                                xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presentationdescription");
                            }
                            if (presentationInfoObj.presentationDescription != null)
                            {
                                xmlNode.InnerText = presentationInfoObj.presentationDescription;
                            }

                            saveChangesBackgroundWorker.ReportProgress(progressValue++);
                            // Keywords follow the same pattern, and null again leaves the stored
                            // value unchanged.
                            xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presentationkeywords");
                            if (xmlNode == null)
                            {
                                xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presentationKeywords");
                            }
                            if (xmlNode == null)
                            {
                                xmlNode = presentationXMLDocument.CreateElement("presentationkeywords");
                                presentationXMLDocument.SelectSingleNode("presentation/properties").AppendChild(xmlNode);
                                xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presentationkeywords");
                            }
                            if (presentationInfoObj.presentationKeywords != null)
                            {
                                xmlNode.InnerText = presentationInfoObj.presentationKeywords;
                            }

                            saveChangesBackgroundWorker.ReportProgress(progressValue++);
                            string strReadTemplatePath = "";
                            string strWriteTemplatePath = "";
                            string fileToCopy = "";
                            // templatecolor is looked up only by its lower-case name, with no
                            // camel-case fallback, before being created.
                            xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/templatecolor");
                            if (xmlNode == null)
                            {
                                xmlNode = presentationXMLDocument.CreateElement("templatecolor");
                                presentationXMLDocument.SelectSingleNode("presentation/properties").AppendChild(xmlNode);
                                xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/templatecolor");
                            }
                            // With a null template colour, the node and the color.xml and
                            // index.swf files in the presentation are all left unchanged.
                            if (presentationInfoObj.presentationTemplateColor != null)
                            {
                                xmlNode.InnerText = presentationInfoObj.presentationTemplateColor;

                                saveChangesBackgroundWorker.ReportProgress(progressValue++);
                                // For a colour of "green", this uses Common\Templates\green.xml if
                                // that file exists under the install path. If it does not,
                                // blue.xml and index.swf are used, while the XML node still
                                // records "green".
                                if (File.Exists(commonFields.ProductInstallPath + "\\Common\\Templates\\" + presentationInfoObj.presentationTemplateColor + ".xml"))
                                {
                                    strReadTemplatePath = commonFields.ProductInstallPath + "\\Common\\Templates\\" + presentationInfoObj.presentationTemplateColor + ".xml";
                                    // Only the silver colour has its own player file. Every other
                                    // colour whose XML exists gets the shared index.swf.
                                    if (presentationInfoObj.presentationTemplateColor.Equals("silver", StringComparison.CurrentCultureIgnoreCase))
                                        fileToCopy = commonFields.ProductInstallPath + "\\Common\\Templates\\silver.swf";
                                    else fileToCopy = commonFields.ProductInstallPath + "\\Common\\Templates\\index.swf";
                                }
                                else
                                {
                                    strReadTemplatePath = commonFields.ProductInstallPath + "\\Common\\Templates\\blue.xml";
                                    fileToCopy = commonFields.ProductInstallPath + "\\Common\\Templates\\index.swf";
                                }
                                strWriteTemplatePath = presentationInfoObj.presentationPath + "\\Data\\color.xml";
                                // File.Copy with overwrite fails on a read-only destination, so
                                // the copy's attributes are set to Normal right after writing.
                                // Otherwise a later save could not overwrite it.
                                File.Copy(strReadTemplatePath, strWriteTemplatePath, true);
                                File.SetAttributes(strWriteTemplatePath, FileAttributes.Normal);
                                // The chosen player file always lands as index.swf in the
                                // presentation's root folder, whatever its source name was.
                                strWriteTemplatePath = presentationInfoObj.presentationPath + "\\index.swf";
                                File.Copy(fileToCopy, strWriteTemplatePath, true);
                                File.SetAttributes(strWriteTemplatePath, FileAttributes.Normal);
                            }
                            // layout uses only its lower-case name. Like the colour, a null style
                            // leaves the node and Data\layout.xml untouched.
                            xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/layout");
                            if (xmlNode == null)
                            {
                                xmlNode = presentationXMLDocument.CreateElement("layout");
                                presentationXMLDocument.SelectSingleNode("presentation/properties").AppendChild(xmlNode);
                                xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/layout");
                            }
                            if (presentationInfoObj.presentationTemplateStyle != null)
                            {
                                xmlNode.InnerText = presentationInfoObj.presentationTemplateStyle;

                                saveChangesBackgroundWorker.ReportProgress(progressValue++);
                                // A style with no matching template XML falls back to E-Learning
                                // Standard.xml, while the node keeps the requested style name.
                                if (File.Exists(commonFields.ProductInstallPath + "\\Common\\Templates\\" + presentationInfoObj.presentationTemplateStyle + ".xml"))
                                {
                                    strReadTemplatePath = commonFields.ProductInstallPath + "\\Common\\Templates\\" + presentationInfoObj.presentationTemplateStyle + ".xml";
                                }
                                else
                                {
                                    strReadTemplatePath = commonFields.ProductInstallPath + "\\Common\\Templates\\E-Learning Standard.xml";
                                }

                                // The layout template is copied to Data\layout.xml and its
                                // attributes reset to Normal for the same overwrite reason as
                                // color.xml.
                                strWriteTemplatePath = presentationInfoObj.presentationPath + "\\Data\\layout.xml";
                                File.Copy(strReadTemplatePath, strWriteTemplatePath, true);
                                File.SetAttributes(strWriteTemplatePath, FileAttributes.Normal);

                            }

                            saveChangesBackgroundWorker.ReportProgress(progressValue++);
                            // The audio quality label is stored as entered, for example "medium",
                            // not as the converter setting it was mapped to.
                            xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/audioquality");
                            if (xmlNode == null)
                            {
                                xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/audioQuality");
                            }
                            if (xmlNode == null)
                            {
                                xmlNode = presentationXMLDocument.CreateElement("audioquality");
                                presentationXMLDocument.SelectSingleNode("presentation/properties").AppendChild(xmlNode);
                                xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/audioquality");
                            }
                            if (presentationInfoObj.presentationAudioQuality != null)
                            {
                                xmlNode.InnerText = presentationInfoObj.presentationAudioQuality;
                            }

                            saveChangesBackgroundWorker.ReportProgress(progressValue++);
                            // The image quality text is stored as entered, for example "8", not
                            // the scaled value 80 handed to the converter.
                            xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/imagequality");
                            if (xmlNode == null)
                            {
                                xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/imageQuality");
                            }
                            if (xmlNode == null)
                            {
                                xmlNode = presentationXMLDocument.CreateElement("imagequality");
                                presentationXMLDocument.SelectSingleNode("presentation/properties").AppendChild(xmlNode);
                                xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/imagequality");
                            }
                            if (presentationInfoObj.presentationImageQuality != null)
                            {
                                xmlNode.InnerText = presentationInfoObj.presentationImageQuality;
                            }

                            // Speaker Notes
                            saveChangesBackgroundWorker.ReportProgress(progressValue++);
                            // This setting has no camel-case fallback. Its value is written every
                            // time, as the ToString text of showSpeakerNotes.
                            xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/showslidenotesinoutput");
                            if (xmlNode == null)
                            {
                                xmlNode = presentationXMLDocument.CreateElement("showslidenotesinoutput");
                                presentationXMLDocument.SelectSingleNode("presentation/properties").AppendChild(xmlNode);
                                xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/showslidenotesinoutput");
                            }
                            xmlNode.InnerText = presentationInfoObj.showSpeakerNotes.ToString();

                            saveChangesBackgroundWorker.ReportProgress(progressValue++);
                            // The narrations setting is written every time, with no null check, as
                            // the ToString text of useNarrations.
                            xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/usenarrations");
                            if (xmlNode == null)
                            {
                                xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/useNarrations");
                            }
                            if (xmlNode == null)
                            {
                                xmlNode = presentationXMLDocument.CreateElement("usenarrations");
                                presentationXMLDocument.SelectSingleNode("presentation/properties").AppendChild(xmlNode);
                                xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/usenarrations");
                            }
                            xmlNode.InnerText = presentationInfoObj.useNarrations.ToString();
                            
                            
                            // Two progress ticks are reported back to back here, so this point
                            // advances the counter by two.
                            saveChangesBackgroundWorker.ReportProgress(progressValue++);
                            // Presenter Details
                            saveChangesBackgroundWorker.ReportProgress(progressValue++);
                            // The profile name has no camel-case fallback and is written without a
                            // null check.
                            xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/profile");
                            if (xmlNode == null)
                            {
                                xmlNode = presentationXMLDocument.CreateElement("profile");
                                presentationXMLDocument.SelectSingleNode("presentation/properties").AppendChild(xmlNode);
                                xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/profile");
                            }
                            xmlNode.InnerText = presentationInfoObj.presenterProfileUsed;

                            // presenterInfo supplies the presenter title, name, organisation,
                            // e-mail, image and logo values written below.
                            Common.PresenterProfile presenterInfo = presentationInfoObj.presenterProfile;
                            xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presentertitle");
                            if (xmlNode == null)
                            {
                                xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presenterTitle");
                            }
                            if (xmlNode == null)
                            {
                                xmlNode = presentationXMLDocument.CreateElement("presentertitle");
                                presentationXMLDocument.SelectSingleNode("presentation/properties").AppendChild(xmlNode);
                                xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presentertitle");
                            }
                            xmlNode.InnerText = presenterInfo.presenterTitle;

                            saveChangesBackgroundWorker.ReportProgress(progressValue++);
                            // Unlike the other properties, the camel-case presenterName is tried
                            // before the lower-case spelling. If neither exists, a lower-case
                            // presentername element is created.
                            xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presenterName");
                            if (xmlNode == null)
                            {
                                xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presentername");
                            }
                            if (xmlNode == null)
                            {
                                xmlNode = presentationXMLDocument.CreateElement("presentername");
                                presentationXMLDocument.SelectSingleNode("presentation/properties").AppendChild(xmlNode);
                                xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presentername");
                            }
                            xmlNode.InnerText = presenterInfo.presenterName;

                            saveChangesBackgroundWorker.ReportProgress(progressValue++);
                            xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presentercompany");
                            if (xmlNode == null)
                            {
                                xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presenterCompany");
                            }
                            if (xmlNode == null)
                            {
                                xmlNode = presentationXMLDocument.CreateElement("presentercompany");
                                presentationXMLDocument.SelectSingleNode("presentation/properties").AppendChild(xmlNode);
                                xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presentercompany");
                            }
                            xmlNode.InnerText = presenterInfo.presenterOrganization;

                            saveChangesBackgroundWorker.ReportProgress(progressValue++);
                            xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presenteremail");
                            if (xmlNode == null)
                            {
                                xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presenterEmail");
                            }
                            if (xmlNode == null)
                            {
                                xmlNode = presentationXMLDocument.CreateElement("presenteremail");
                                presentationXMLDocument.SelectSingleNode("presentation/properties").AppendChild(xmlNode);
                                xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presenteremail");
                            }
                            xmlNode.InnerText = presenterInfo.presenterEMail;

                            saveChangesBackgroundWorker.ReportProgress(progressValue++);
                            // The photo node is found or created only when an image path is set.
                            // For a null path, the else branch below clears the node instead.
                            if (presenterInfo.presenterImage != null)
                            {
                                xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presenterphoto");
                                if (xmlNode == null)
                                {
                                    xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presenterPhoto");
                                }
                                if (xmlNode == null)
                                {
                                    xmlNode = presentationXMLDocument.CreateElement("presenterphoto");
                                    presentationXMLDocument.SelectSingleNode("presentation/properties").AppendChild(xmlNode);
                                }
                                // The file named by the old node text under Images is deleted
                                // before a new one is written, and a failed delete is ignored. A
                                // freshly created node has empty text, so the path is the Images
                                // folder itself. File.Exists returns false for a folder, so
                                // nothing is deleted.
                                if (File.Exists(presentationInfoObj.presentationPath + "\\Images\\" + xmlNode.InnerText))
                                {
                                    try
                                    {
                                        File.Delete(presentationInfoObj.presentationPath + "\\Images\\" + xmlNode.InnerText);
                                    }
                                    catch
                                    {
                                    }
                                }
                                // The new image is scaled only if the path points to an existing
                                // file.
                                if (File.Exists(presenterInfo.presenterImage))
                                {
                                    // Resizes the presenter image to fit 180 x 240 for display in the output
                                    double presenterImageWidthTemp = 0;
                                    double presenterImageHeightTemp = 0;
                                    // The bounds are passed height first, then width. The scaled
                                    // width and height actually produced are returned through the
                                    // two ref arguments.
                                    commonFields.ScaleImage(presenterInfo.presenterImage, presentationInfoObj.presentationPath + "\\Images\\PI.jpg",
                                                            presenterImageHeight, presenterImageWidth, ref presenterImageWidthTemp, ref presenterImageHeightTemp);
                                    // The node stores a path relative to the presentation folder,
                                    // with a forward slash, always pointing at the fixed name
                                    // PI.jpg.
                                    xmlNode.InnerText = "Images/PI.jpg";
                                    // The scaled size is kept as strings on presenterInfo so the
                                    // two nodes below can write it.
                                    presenterInfo.presenterImageWidth = presenterImageWidthTemp.ToString();
                                    presenterInfo.presenterImageHeight = presenterImageHeightTemp.ToString();

                                }
                                else if (presenterInfo.presenterImage.Trim().Length < 1)
                                {
                                    // A blank or all-space path clears the node. A non-blank path
                                    // to a file that does not exist leaves the node's previous
                                    // text as it was.
                                    xmlNode.InnerText = "";
                                }
                                // Height and width are written whenever an image path is set, even
                                // if no scaling happened. In that case they take whatever values
                                // presenterInfo already held.
                                xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presenterphotoheight");
                                if (xmlNode == null)
                                {
                                    xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presenterPhotoHeight");
                                }
                                if (xmlNode == null)
                                {
                                    xmlNode = presentationXMLDocument.CreateElement("presenterphotoheight");
                                    presentationXMLDocument.SelectSingleNode("presentation/properties").AppendChild(xmlNode);
                                    xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presenterphotoheight");
                                }
                                xmlNode.InnerText = presenterInfo.presenterImageHeight.ToString();
                                xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presenterphotowidth");
                                if (xmlNode == null)
                                {
                                    xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presenterPhotoWidth");
                                }
                                if (xmlNode == null)
                                {
                                    xmlNode = presentationXMLDocument.CreateElement("presenterphotowidth");
                                    presentationXMLDocument.SelectSingleNode("presentation/properties").AppendChild(xmlNode);
                                    xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presenterphotowidth");
                                }
                                xmlNode.InnerText = presenterInfo.presenterImageWidth.ToString();
                            }
                            else
                            {
                                // With no image path, an existing photo node is emptied, but none
                                // is created. The stored photo height and width nodes are not
                                // touched.
                                xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presenterphoto");
                                if (xmlNode == null) xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presenterPhoto");
                                if (xmlNode != null) xmlNode.InnerText = "";
                            }

                            saveChangesBackgroundWorker.ReportProgress(progressValue++);
                            // The logo follows the same steps as the presenter photo, using the
                            // presentationlogo nodes, logoHeight and logoWidth, and the fixed file
                            // name PL.jpg.
                            if (presenterInfo.presenterLogo != null)
                            {
                                xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presentationlogo");
                                if (xmlNode == null)
                                {
                                    xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presentationLogo");
                                }
                                if (xmlNode == null)
                                {
                                    xmlNode = presentationXMLDocument.CreateElement("presentationlogo");
                                    presentationXMLDocument.SelectSingleNode("presentation/properties").AppendChild(xmlNode);
                                    xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presentationlogo");
                                }
                                // The previously referenced logo file is deleted first, and delete
                                // failures are ignored. An empty node text points at the Images
                                // folder, which File.Exists does not report as a file.
                                if (File.Exists(presentationInfoObj.presentationPath + "\\Images\\" + xmlNode.InnerText))
                                {
                                    try
                                    {
                                        File.Delete(presentationInfoObj.presentationPath + "\\Images\\" + xmlNode.InnerText);
                                    }
                                    catch { }
                                }
                                // Scaling runs only for an existing logo file. A blank path clears
                                // the node, and a non-blank missing path keeps the old text.
                                if (File.Exists(presenterInfo.presenterLogo))
                                {
                                    // Resizes the logo to fit 200 x 55 for display in the output
                                    double presentationLogoWidthTemp = 0;
                                    double presentationLogoHeightTemp = 0;
                                    // As with the photo, the bounds go in height first, then
                                    // width, and the scaled size comes back through the ref
                                    // arguments.
                                    commonFields.ScaleImage(presenterInfo.presenterLogo, presentationInfoObj.presentationPath + "\\Images\\PL.jpg",
                                                           logoHeight, logoWidth, ref presentationLogoWidthTemp, ref presentationLogoHeightTemp);
                                    xmlNode.InnerText = "Images/PL.jpg";
                                    presenterInfo.presenterLogoWidth = presentationLogoWidthTemp.ToString();
                                    presenterInfo.presenterLogoHeight = presentationLogoHeightTemp.ToString();
                                }
                                else if (presenterInfo.presenterLogo.Trim().Length < 1)
                                {
                                    xmlNode.InnerText = "";
                                }
                                // Logo height and width are written whenever a logo path is set,
                                // from presenterInfo's stored strings.
                                xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presentationlogoheight");
                                if (xmlNode == null)
                                {
                                    xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presentationLogoHeight");
                                }
                                if (xmlNode == null)
                                {
                                    xmlNode = presentationXMLDocument.CreateElement("presentationlogoheight");
                                    presentationXMLDocument.SelectSingleNode("presentation/properties").AppendChild(xmlNode);
                                    xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presentationlogoheight");
                                }
                                xmlNode.InnerText = presenterInfo.presenterLogoHeight.ToString();
                                xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presentationlogowidth");
                                if (xmlNode == null)
                                {
                                    xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presentationLogoWidth");
                                }
                                if (xmlNode == null)
                                {
                                    xmlNode = presentationXMLDocument.CreateElement("presentationlogowidth");
                                    presentationXMLDocument.SelectSingleNode("presentation/properties").AppendChild(xmlNode);
                                    xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presentationlogowidth");
                                }
                                xmlNode.InnerText = presenterInfo.presenterLogoWidth.ToString();
                            }
                            else
                            {
                                // A null logo path empties an existing logo node but creates none,
                                // and leaves the size nodes untouched.
                                xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presentationlogo");
                                if (xmlNode == null)
                                {
                                    xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/presentationLogo");
                                }
                                if (xmlNode != null) xmlNode.InnerText = "";
                            }

                            saveChangesBackgroundWorker.ReportProgress(progressValue++);
                            // Other Settings
                            XmlDocument presentationInfoXMLDocument = new XmlDocument();
                            // extraXMLFile remembers which of the two candidate files was loaded,
                            // so the save at the end writes back to that same file.
                            string extraXMLFile = "";
                            try
                            {
                                // The presentation folder's own authorPresentation.xml is tried
                                // first. Note this is the root copy, not the one under Data.
                                presentationInfoXMLDocument.Load(presentationInfoObj.presentationPath + "\\authorPresentation.xml");
                                extraXMLFile = presentationInfoObj.presentationPath + "\\authorPresentation.xml";
                            }
                            catch (Exception)
                            {
                                // If that load throws for any reason, PresentationInfo.xml is read
                                // from a PowerPoint folder beside the presentation folder. For
                                // C:\Work\Deck, that is C:\Work\PowerPoint\PresentationInfo.xml. A
                                // failure here is not caught locally and ends the save.
                                presentationInfoXMLDocument.Load(presentationInfoObj.presentationPath.Substring(0, presentationInfoObj.presentationPath.LastIndexOf("\\")) + "\\PowerPoint\\PresentationInfo.xml");
                                extraXMLFile = presentationInfoObj.presentationPath.Substring(0, presentationInfoObj.presentationPath.LastIndexOf("\\")) + "\\PowerPoint\\PresentationInfo.xml";
                            }
                            // navigationonclick is copied from the info document, trimmed. A node
                            // missing there leaves the main document's value unchanged.
                            XmlNode propertyNode = presentationInfoXMLDocument.SelectSingleNode("presentation/properties/navigationonclick");
                            string toolDetailTrue = "";
                            string arrivalTime = "";
                            xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/navigationonclick");
                            if (xmlNode == null)
                            {
                                xmlNode = presentationXMLDocument.CreateElement("navigationonclick");
                                presentationXMLDocument.SelectSingleNode("presentation/properties").AppendChild(xmlNode);
                                xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/navigationonclick");
                            }
                            if (propertyNode != null)
                            {
                                xmlNode.InnerText = propertyNode.InnerText.Trim();
                                toolDetailTrue = propertyNode.InnerText.Trim();
                                // toolDetailTrue holds the inverse of the navigation setting.
                                // Exactly "false" gives "true", and any other text, including
                                // "False", gives "false". If the info node is missing, it stays
                                // empty.
                                if (toolDetailTrue == "false")
                                    toolDetailTrue = "true";
                                else toolDetailTrue = "false";
                            }
                            propertyNode = presentationInfoXMLDocument.SelectSingleNode("presentation/properties/totaltime");
                            if (propertyNode != null)
                            {
                                // totaltime is read as seconds, parsed with the current culture,
                                // and converted to whole milliseconds. For example, "12.5" gives
                                // 12500. Text that does not parse throws and ends the save.
                                int timeInt = Convert.ToInt32(Convert.ToDouble(propertyNode.InnerText.Trim()) * 1000);
                                presentationInfoObj.duration = ConvertMilliSecondsToString(timeInt);
                                // The thumbnail shows the duration string without its first three
                                // characters, the same trimming applied to per-slide times below.
                                currentPresentationObject.SetTimings(presentationInfoObj.duration.Substring(3));
                                arrivalTime = presentationInfoObj.duration;
                            }
                            // The solution is updated with the path, duration and inverted
                            // navigation flag before either XML document is saved. Empty strings
                            // are passed when the info document lacked those nodes.
                            this.UpdateSolutionAfterSave(presentationInfoObj.presentationPath, arrivalTime, toolDetailTrue);

                            // The audio element is copied from the info document when present.
                            // Otherwise it is created, or kept, with its existing text.
                            propertyNode = presentationInfoXMLDocument.SelectSingleNode("presentation/properties/audio");
                            xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/audio");
                            if (xmlNode == null)
                            {
                                xmlNode = presentationXMLDocument.CreateElement("audio");
                                presentationXMLDocument.SelectSingleNode("presentation/properties").AppendChild(xmlNode);
                                xmlNode = presentationXMLDocument.SelectSingleNode("presentation/properties/audio");
                            }
                            if (propertyNode != null)
                            {
                                xmlNode.InnerText = propertyNode.InnerText.Trim();
                            }

                            // timingsHash maps a 1-based slide position k to the trimmed time
                            // string of that slide. It is later used to refresh the open
                            // presentation's slide thumbnails.
                            Hashtable timingsHash = new Hashtable();
                            int k = 1;
                            // k runs from 1 to the number of slide objects. Each key is added at
                            // most once per presentation, so the Add below never meets a
                            // duplicate.
                            for (; k <= presentationInfoObj.slideObjects.Length; k++)
                            {
                                SlideThumbnail slideObject = (SlideThumbnail)presentationInfoObj.slideObjects[k - 1];

                                Common.SlideInfo slideInfoObject = slideObject.GetSlideInfoObject;
                                // The slide is matched by slideNumber, against the id attribute in
                                // the main document and the index attribute in the info document.
                                // Either lookup may return null, and each branch below checks for
                                // that.
                                XmlNode slideNode = presentationXMLDocument.SelectSingleNode("presentation/slides/slide[@id='" + slideInfoObject.slideNumber + "']");
                                XmlNode slideInfoNode = presentationInfoXMLDocument.SelectSingleNode("presentation/slides/slide[@index='" + slideInfoObject.slideNumber + "']");
                                // User edits to title and notes are written only for slides
                                // flagged edited. Only child elements that already exist are
                                // updated; none are created.
                                if (slideInfoObject.edited)
                                {
                                    saveChangesBackgroundWorker.ReportProgress(progressValue++);

                                    if (slideNode != null)
                                    {
                                        if (slideNode.SelectSingleNode("title") != null)
                                            slideNode.SelectSingleNode("title").InnerText = slideInfoObject.slideTitle.Trim();
                                        if (slideNode.SelectSingleNode("notes") != null)
                                            slideNode.SelectSingleNode("notes").InnerText = slideInfoObject.slideNotes.Trim();
                                    }
                                    if (slideInfoNode != null)
                                    {
                                        if (slideInfoNode.SelectSingleNode("title") != null)
                                            slideInfoNode.SelectSingleNode("title").InnerText = slideInfoObject.slideTitle.Trim();

                                        // In the info document, notes may be stored under notes
                                        // or, failing that, slidenotes. Only the first one found
                                        // is updated.
                                        if (slideInfoNode.SelectSingleNode("notes") != null)
                                            slideInfoNode.SelectSingleNode("notes").InnerText = slideInfoObject.slideNotes.Trim();
                                        else if (slideInfoNode.SelectSingleNode("slidenotes") != null)
                                            slideInfoNode.SelectSingleNode("slidenotes").InnerText = slideInfoObject.slideNotes.Trim();

                                    }
                                }
                                // Converter-derived data (frames, time, animations, transition,
                                // navigation) is copied only when the slide exists in both
                                // documents. This runs for every such slide, edited or not.
                                if (slideInfoNode != null && slideNode != null)
                                {
                                    if (slideInfoNode.SelectSingleNode("totalframes") != null && slideNode.SelectSingleNode("totalframes") != null)
                                    {
                                        slideNode.SelectSingleNode("totalframes").InnerText = slideInfoNode.SelectSingleNode("totalframes").InnerText.Trim();
                                        // Slide time is derived from the frame count at frameRate,
                                        // the rate the converter was given. For example, 150 frames
                                        // at 20 frames per second gives 150 / 20 * 1000 = 7500 ms.
                                        int time = Convert.ToInt32((Convert.ToDouble(slideInfoNode.SelectSingleNode("totalframes").InnerText.Trim()) / Convert.ToDouble(frameRate)) * 1000);
                                        // The slide must already have a time child. It is not
                                        // created here, and a missing one throws and ends the
                                        // save.
                                        slideNode.SelectSingleNode("time").InnerText = ConvertMilliSecondsToString(time);
                                        // Storing the time at this point means only slides with
                                        // frame counts in both documents get a refreshed thumbnail
                                        // timing.
                                        timingsHash.Add(k, slideNode.SelectSingleNode("time").InnerText.Substring(3));
                                    }
                                    // The main document's animations element is created if needed,
                                    // and its whole content is replaced by the info document's
                                    // animations markup.
                                    if (slideInfoNode.SelectSingleNode("animations") != null)
                                    {
                                        if (slideNode.SelectSingleNode("animations") == null)
                                        {
                                            XmlNode animationNode = presentationXMLDocument.CreateElement("animations");
                                            slideNode.AppendChild(animationNode);
                                        }
                                        XmlNode animatedNode = slideNode.SelectSingleNode("animations");
                                        if (animatedNode != null)
                                        {
                                            animatedNode.InnerXml = slideInfoNode.SelectSingleNode("animations").InnerXml;
                                        }
                                    }
                                    // A transitionurl element made here starts with an empty
                                    // looptillnext attribute. That attribute is then copied from
                                    // the info document only if both sides have it.
                                    if (slideInfoNode.SelectSingleNode("transitionurl") != null)
                                    {
                                        if (slideNode.SelectSingleNode("transitionurl") == null)
                                        {
                                            XmlElement transitionNode = presentationXMLDocument.CreateElement("transitionurl");
                                            XmlAttribute loopAttribute = presentationXMLDocument.CreateAttribute("looptillnext");
                                            loopAttribute.Value = "";
                                            transitionNode.Attributes.Append(loopAttribute);
                                            slideNode.AppendChild(transitionNode);
                                        }
                                        XmlNode transitionAnimationNode = slideNode.SelectSingleNode("transitionurl");
                                        if (transitionAnimationNode != null)
                                        {
                                            if (transitionAnimationNode.Attributes["looptillnext"] != null && slideInfoNode.SelectSingleNode("transitionurl").Attributes["looptillnext"] != null)
                                                transitionAnimationNode.Attributes["looptillnext"].Value = slideInfoNode.SelectSingleNode("transitionurl").Attributes["looptillnext"].Value;
                                            // An empty source transition leaves the current text
                                            // alone. Otherwise the text is prefixed with Slides/,
                                            // the folder transition files were copied into above;
                                            // for example, t.swf becomes Slides/t.swf.
                                            if (slideInfoNode.SelectSingleNode("transitionurl").InnerText != "")
                                                transitionAnimationNode.InnerText = "Slides/" + slideInfoNode.SelectSingleNode("transitionurl").InnerText;
                                        }
                                    }
                                    // slidenavigation is created with empty onclick and
                                    // slideadvmode attributes, and each attribute value is then
                                    // copied only where both documents have it.
                                    if (slideInfoNode.SelectSingleNode("slidenavigation") != null)
                                    {
                                        if (slideNode.SelectSingleNode("slidenavigation") == null)
                                        {
                                            XmlElement transitionNode = presentationXMLDocument.CreateElement("slidenavigation");
                                            XmlAttribute loopAttribute = presentationXMLDocument.CreateAttribute("onclick");
                                            loopAttribute.Value = "";
                                            transitionNode.Attributes.Append(loopAttribute);
                                            loopAttribute = presentationXMLDocument.CreateAttribute("slideadvmode");
                                            loopAttribute.Value = "";
                                            transitionNode.Attributes.Append(loopAttribute);
                                            slideNode.AppendChild(transitionNode);
                                        }
                                        // slideNode is reused here to hold the navigation element.
                                        // Nothing later in this iteration needs the slide node
                                        // itself, and the next iteration selects it afresh.
                                        slideNode = slideNode.SelectSingleNode("slidenavigation");
                                        if (slideNode != null)
                                        {
                                            if (slideNode.Attributes["onclick"] != null && slideInfoNode.SelectSingleNode("slidenavigation").Attributes["onclick"] != null)
                                                slideNode.Attributes["onclick"].Value = slideInfoNode.SelectSingleNode("slidenavigation").Attributes["onclick"].Value;
                                            if (slideNode.Attributes["slideadvmode"] != null && slideInfoNode.SelectSingleNode("slidenavigation").Attributes["slideadvmode"] != null)
                                                slideNode.Attributes["slideadvmode"].Value = slideInfoNode.SelectSingleNode("slidenavigation").Attributes["slideadvmode"].Value;
                                        }
                                    }
                                }
                            }
                            // Only the presentation currently selected in the UI has its slide
                            // thumbnails refreshed with the new timings. Other presentations keep
                            // their displayed slide times.
                            if (currentPresentationObject.Equals(selectedPresentationControl))
                            {
                                if (timingsHash != null && timingsHash.Count > 0)
                                {
                                    Control[] panelSlides = currentPresentationObject.GetPresentationInfo.slideObjects;
                                    for (int currentSlideNumber = 0; currentSlideNumber < panelSlides.Length; currentSlideNumber++)
                                    {
                                        SlideThumbnail slideThumbnail = (SlideThumbnail)panelSlides[currentSlideNumber];
                                        // The hash keys are 1-based, so the zero-based panel index
                                        // gets one added. Slide 0 in the array looks up key 1.
                                        if (timingsHash.ContainsKey(currentSlideNumber + 1))
                                        {
                                            slideThumbnail.GetSlideInfoObject.duration = timingsHash[currentSlideNumber + 1].ToString();
                                            slideThumbnail.SetSlideTimings(timingsHash[currentSlideNumber + 1].ToString());
                                        }
                                    }
                                }

                            }
                            // Save the source document
                            saveChangesBackgroundWorker.ReportProgress(progressValue++);
                            presentationXMLDocument.Save(presentationInfoObj.presentationPath + "\\Data\\authorPresentation.xml");
                            presentationInfoXMLDocument.Save(extraXMLFile);
                            exceptionLog.WriteLog(commonFields.LogFilePath, "Saved changes made to the xml files-----\r\n");
                        }
                        // This is cleared only when conversion succeeded or was not needed. Edits
                        // whose conversion failed were not written, so they stay for the next save.
                        if (!converted)
                            exceptionLog.WriteLog(commonFields.LogFilePath, "Conversion failed, changes not saved-----\r\n");
                        presentationInfoObj.edited = !converted;
                    }
                }

            }
            catch (Exception ex)
            {
                // The full exception text is appended to the log before the exception is rethrown
                // to the caller of this method.
                exceptionLog.WriteLog(commonFields.LogFilePath, "StartSave Thread exception-----\r\n" + ex.ToString());
                throw ex;
            }

        }
        /// <summary>
        /// Each slide the converter reports advances the shared progress counter by one. The slide
        /// numbers and message passed in are not used.
        /// </summary>
        private void ppt2flash_SlideProcessedEvent(double currentslide, double totalslides, string msg)
        {
            saveChangesBackgroundWorker.ReportProgress(progressValue++);
        }

       
        #endregion
    }
}

/*
 * Lays out a column of labelled fields in code and binds them to one presentation object at a
 * time. The owner sets SetCommonFieldsObject and calls SetDefaultValues to fill the template and
 * profile lists. It then calls SetPresentationInformation for each selected presentation, and
 * ClearSettings when none is selected. User edits reach Field_Changed, which copies the value into
 * that object, sets its edited flags and raises changeSaveStatusObject(true). The filling flag and
 * the null-presentation check stop changes made by code from counting as edits.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

namespace SELVARIA.AuthorPoint.Lite
{
    /// <summary>
    /// Main's presentation pane: the selected presentation's settings that the save writes, and
    /// its upload links. A change goes into the presentation and marks it edited.
    /// </summary>
    public class PresentationSettings : UserControl
    {
        public delegate void ChangeSaveStatus(bool showHide);
        /// <summary>
        /// Raised with true by MarkEdited after each edit; having no subscriber is allowed.
        /// </summary>
        public event ChangeSaveStatus changeSaveStatusObject;

        private Common commonFields;
        /// <summary>
        /// The same object the caller holds, so edits here change it directly; null when no
        /// presentation is shown.
        /// </summary>
        private Common.PresenationsInfo presentation;
        /// <summary>Set while the fields are filled, so that is not taken as a change.</summary>
        private bool filling;
        /// <summary>
        /// Running top for AddField; each field moves it down by its height plus 6, so the 48-pixel
        /// description adds 54.
        /// </summary>
        private int nextTop = 8;
        private TextBox titleTextBox, descriptionTextBox, keywordsTextBox, pptFileTextBox, aSLinkTextBox, wzLinkTextBox;
        private ComboBox colorComboBox, layoutComboBox, audioQualityComboBox, imageQualityComboBox, profileComboBox;
        private CheckBox speakerNotesCheckBox, narrationsCheckBox;

        public PresentationSettings()
        {
            titleTextBox = AddField("Title", new TextBox());
            descriptionTextBox = new TextBox();
            descriptionTextBox.Multiline = true;
            descriptionTextBox.Height = 48;
            AddField("Description", descriptionTextBox);
            keywordsTextBox = AddField("Keywords", new TextBox());
            colorComboBox = AddField("Template colour", new ComboBox());
            layoutComboBox = AddField("Layout", new ComboBox());
            audioQualityComboBox = AddField("Audio quality", new ComboBox());
            audioQualityComboBox.Items.AddRange(new object[] { "Exclude", "Very Low", "Low", "Medium", "High" });
            imageQualityComboBox = AddField("Image quality", new ComboBox());
            for (int quality = 1; quality <= 10; quality++) imageQualityComboBox.Items.Add(quality.ToString());
            profileComboBox = AddField("Presenter profile", new ComboBox());
            // Only these three lists are sorted. The quality lists keep their listed order, so
            // image quality runs 1 to 10 rather than 1, 10, 2.
            colorComboBox.Sorted = layoutComboBox.Sorted = profileComboBox.Sorted = true;
            speakerNotesCheckBox = AddField("", new CheckBox());
            speakerNotesCheckBox.Text = "Show speaker notes";
            narrationsCheckBox = AddField("", new CheckBox());
            narrationsCheckBox.Text = "Use narrations";
            pptFileTextBox = AddField("PowerPoint file", new TextBox());
            // Shortened by 70 so the 66-wide Browse button fits after a 4-pixel gap.
            pptFileTextBox.Width -= 70;
            Button browseButton = new Button();
            browseButton.Text = "Browse...";
            // Placed 2 pixels above the box and 4 pixels taller, so it spans the box's full
            // height.
            browseButton.SetBounds(pptFileTextBox.Right + 4, pptFileTextBox.Top - 2, 66, pptFileTextBox.Height + 4);
            browseButton.Click += new EventHandler(BrowseButton_Click);
            Controls.Add(browseButton);
            aSLinkTextBox = AddField("authorSTREAM link", new TextBox());
            wzLinkTextBox = AddField("WiZiQ link", new TextBox());
            // These boxes are not wired to Field_Changed; their text comes only from the
            // presentation or from SetASLink and SetWZLink.
            pptFileTextBox.ReadOnly = aSLinkTextBox.ReadOnly = wzLinkTextBox.ReadOnly = true;
            foreach (TextBox field in new TextBox[] { titleTextBox, descriptionTextBox, keywordsTextBox })
            {
                field.TextChanged += new EventHandler(Field_Changed);
            }
            foreach (ComboBox field in new ComboBox[] { colorComboBox, layoutComboBox, audioQualityComboBox, imageQualityComboBox, profileComboBox })
            {
                // DropDownList allows only listed values, so Text is always the selected item or
                // empty.
                field.DropDownStyle = ComboBoxStyle.DropDownList;
                field.SelectedIndexChanged += new EventHandler(Field_Changed);
            }
            speakerNotesCheckBox.CheckedChanged += new EventHandler(Field_Changed);
            narrationsCheckBox.CheckedChanged += new EventHandler(Field_Changed);
        }

        public Common SetCommonFieldsObject
        {
            set { commonFields = value; }
        }

        /// <summary>Set by Main after Options changed the presenter profiles: the profile list is read again.</summary>
        public Options SetOptionsWindow
        {
            // The Options value itself is unused; setting it only reads the profiles again and
            // reselects the presentation's profile. filling stays set, so the reselection is not
            // saved as a change. A profile that was removed gives index -1 and no selection.
            set
            {
                filling = true;
                FillProfiles();
                if (presentation != null) profileComboBox.SelectedIndex = profileComboBox.FindStringExact(presentation.presenterProfileUsed);
                filling = false;
            }
        }

        /// <summary>Fills the template lists from the install folder's templates and the profile list.</summary>
        public void SetDefaultValues()
        {
            filling = true;
            colorComboBox.Items.Clear();
            layoutComboBox.Items.Clear();
            // Needs commonFields set. Each XML template is loaded and sorted by its root element:
            // color goes to the colour list, layout to the layout list, and any other root is
            // ignored. The item text is the file name, so Blue.xml appears as Blue.
            foreach (string template in Directory.GetFiles(commonFields.ProductInstallPath + "\\Common\\Templates\\", "*.xml"))
            {
                XmlDocument templateDocument = new XmlDocument();
                templateDocument.Load(template);
                if (templateDocument.DocumentElement.Name == "color") colorComboBox.Items.Add(Path.GetFileNameWithoutExtension(template));
                else if (templateDocument.DocumentElement.Name == "layout") layoutComboBox.Items.Add(Path.GetFileNameWithoutExtension(template));
            }
            FillProfiles();
            filling = false;
        }

        public void SetFieldStatus(bool enable)
        {
            // Covers every child control, labels and the Browse button included.
            foreach (Control field in Controls) field.Enabled = enable;
        }

        public void SetPresentationInformation(ref Common.PresenationsInfo presentation)
        {
            // Stored before filling, so later edits write into this object.
            this.presentation = presentation;
            filling = true;
            titleTextBox.Text = presentation.presentationTitle;
            descriptionTextBox.Text = presentation.presentationDescription;
            keywordsTextBox.Text = presentation.presentationKeywords;
            // FindStringExact returns -1 for a value not in the list, which clears the selection;
            // image quality 7, for example, gives index 6.
            colorComboBox.SelectedIndex = colorComboBox.FindStringExact(presentation.presentationTemplateColor);
            layoutComboBox.SelectedIndex = layoutComboBox.FindStringExact(presentation.presentationTemplateStyle);
            audioQualityComboBox.SelectedIndex = audioQualityComboBox.FindStringExact(presentation.presentationAudioQuality);
            imageQualityComboBox.SelectedIndex = imageQualityComboBox.FindStringExact(presentation.presentationImageQuality);
            profileComboBox.SelectedIndex = profileComboBox.FindStringExact(presentation.presenterProfileUsed);
            speakerNotesCheckBox.Checked = presentation.showSpeakerNotes;
            narrationsCheckBox.Checked = presentation.useNarrations;
            pptFileTextBox.Text = presentation.presentationPPTFile;
            aSLinkTextBox.Text = presentation.aSLink;
            wzLinkTextBox.Text = presentation.wzLink;
            filling = false;
        }

        public void SetASLink(string link)
        {
            // Only the display changes; the presentation object is not touched and no edit is
            // marked.
            aSLinkTextBox.Text = link;
        }

        public void SetWZLink(string link)
        {
            wzLinkTextBox.Text = link;
        }

        public void ClearSettings()
        {
            // Cleared first because the resets below raise change events, and Field_Changed
            // ignores them through the null check, since filling is not set here.
            presentation = null;
            foreach (Control field in Controls)
            {
                // Labels and the button match none of these types and are left alone.
                if (field is ComboBox) ((ComboBox)field).SelectedIndex = -1;
                else if (field is CheckBox) ((CheckBox)field).Checked = false;
                else if (field is TextBox) field.Text = "";
            }
        }

        /// <summary>Places a field with its label below the ones before.</summary>
        private T AddField<T>(string label, T field) where T : Control
        {
            // The label sits at the left, 3 pixels lower than its field; the field starts at x 120
            // and keeps its own height.
            Label fieldLabel = new Label();
            fieldLabel.Text = label;
            fieldLabel.SetBounds(6, nextTop + 3, 112, 18);
            field.SetBounds(120, nextTop, 212, field.Height);
            nextTop += field.Height + 6;
            Controls.Add(fieldLabel);
            Controls.Add(field);
            return field;
        }

        private void FillProfiles()
        {
            profileComboBox.Items.Clear();
            foreach (string profileName in commonFields.PresenterProfiles.Keys) profileComboBox.Items.Add(profileName);
        }

        private void Field_Changed(object sender, EventArgs e)
        {
            // Ignores events raised while filling and any that arrive when no presentation is
            // bound.
            if (filling || presentation == null) return;
            if (sender == titleTextBox) presentation.presentationTitle = titleTextBox.Text;
            else if (sender == descriptionTextBox) presentation.presentationDescription = descriptionTextBox.Text;
            else if (sender == keywordsTextBox) presentation.presentationKeywords = keywordsTextBox.Text;
            else if (sender == colorComboBox) presentation.presentationTemplateColor = colorComboBox.Text;
            else if (sender == layoutComboBox) presentation.presentationTemplateStyle = layoutComboBox.Text;
            else if (sender == speakerNotesCheckBox) presentation.showSpeakerNotes = speakerNotesCheckBox.Checked;
            else if (sender == audioQualityComboBox)
            {
                presentation.presentationAudioQuality = audioQualityComboBox.Text;
                // Audio, image and narration changes also set their own edited flags, alongside
                // the general flag set in MarkEdited.
                presentation.audioQualityEdited = true;
            }
            else if (sender == imageQualityComboBox)
            {
                presentation.presentationImageQuality = imageQualityComboBox.Text;
                presentation.imageQualityEdited = true;
            }
            else if (sender == narrationsCheckBox)
            {
                presentation.useNarrations = narrationsCheckBox.Checked;
                presentation.narrationsEdited = true;
            }
            else
            {
                // The presentation gets its own copy: the save and the next reading of the presentation write into it.
                presentation.presenterProfileUsed = profileComboBox.Text;
                // Only profileComboBox reaches this branch. Every public field is copied by
                // reflection from the entry under the selected name, so any public field of
                // PresenterProfile is copied without being listed here.
                presentation.presenterProfile = new Common.PresenterProfile();
                foreach (FieldInfo field in typeof(Common.PresenterProfile).GetFields())
                {
                    field.SetValue(presentation.presenterProfile, field.GetValue(commonFields.PresenterProfiles[profileComboBox.Text]));
                }
            }
            MarkEdited();
        }

        private void MarkEdited()
        {
            presentation.edited = true;
            // The event is null when nothing subscribes.
            if (changeSaveStatusObject != null) changeSaveStatusObject(true);
        }

        /// <summary>Copies the chosen PowerPoint file over the presentation's own PowerPoint file, which the save reconverts.</summary>
        private void BrowseButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "PowerPoint files|*.ppt;*.pptx;*.pps;*.ppsx";
            // With no presentation bound, the dialog is never shown, because that check comes
            // first.
            if (presentation == null || dialog.ShowDialog() != DialogResult.OK) return;
            // The PowerPoint folder is looked for beside the presentation path first, then inside
            // it. For a path C:\P\Deck that means C:\P\PowerPoint\ and then C:\P\Deck\PowerPoint\.
            string folder = Directory.GetParent(presentation.presentationPath) + "\\PowerPoint\\";
            if (!Directory.Exists(folder)) folder = presentation.presentationPath + "\\PowerPoint\\";
            // The copy takes the presentation's existing file name and overwrites that file,
            // whatever the chosen file is called, so pptFileTextBox needs no update.
            File.Copy(dialog.FileName, folder + presentation.presentationPPTFile, true);
            // Flags the replaced file for the save, alongside the general edit mark.
            presentation.presentationPPTEdited = true;
            MarkEdited();
        }
    }
}

/*
 * Builds a three-tab settings dialog in code. It reads and writes settings through one Config
 * instance and through the Common object handed in by SetCommonFields. Profile fields and
 * per-server user lists go to Config as soon as Save, Remove or Make default is pressed. The
 * sharing platform, update check and Quick Start choices are written only in okButton_Click, so
 * Cancel drops just those. SetCommonFields must be called before the form is shown, because OnLoad
 * and the profile handlers use it. After closing, ProfileHasChanged tells the caller whether the
 * profile list needs reading again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SELVARIA.AuthorPoint.Common;

namespace SELVARIA.AuthorPoint.Lite
{
    /// <summary>
    /// The settings window: presenter profiles (panel 0), the stored users of each sharing server
    /// (panel 1) and the options (panel 2). Profiles and users are kept as soon as they are saved or
    /// removed; the options when OK is pressed.
    /// </summary>
    public class Options : Form
    {
        /// <summary>
        /// Supplied from outside through SetCommonFields; null until then.
        /// </summary>
        private Common commonFields;
        /// <summary>
        /// Every settings read and write in this window goes through this one instance.
        /// </summary>
        private Config config = new Config();
        private bool profileHasChanged = false;
        private TabControl panelsTabControl = new TabControl();
        private ListBox profilesListBox = new ListBox();
        /// <summary>
        /// Created by AddField in the constructor, one row each in this order from row 0 to row 6.
        /// </summary>
        private TextBox profileNameTextBox, presenterNameTextBox, titleTextBox, organizationTextBox, emailTextBox, photoTextBox, logoTextBox;
        private Button saveProfileButton;
        private ComboBox serverComboBox = new ComboBox();
        private ListBox usersListBox = new ListBox();
        private Label defaultUserLabel = new Label();
        private Button defaultUserButton, removeUserButton;
        private RadioButton authorSTREAMRadioButton = new RadioButton();
        private RadioButton wiziqRadioButton = new RadioButton();
        private CheckBox updatesCheckBox = new CheckBox();
        private CheckBox quickStartCheckBox = new CheckBox();
        private Button okButton;

        /// <summary>
        /// panelToShow is the tab index applied at the end: 0 profiles, 1 accounts, 2 options.
        /// </summary>
        public Options(short panelToShow)
        {
            Text = "Options";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(480, 330);
            panelsTabControl.SetBounds(8, 8, 464, 280);
            TabPage profilesPage = new TabPage("Presenter Profiles");
            TabPage accountsPage = new TabPage("Account Settings");
            TabPage optionsPage = new TabPage("Options");
            panelsTabControl.TabPages.AddRange(new TabPage[] { profilesPage, accountsPage, optionsPage });

            profilesListBox.SetBounds(8, 8, 140, 200);
            profilesListBox.SelectedIndexChanged += new EventHandler(profilesListBox_SelectedIndexChanged);
            profilesPage.Controls.Add(profilesListBox);
            profileNameTextBox = AddField(profilesPage, "Profile name", 0);
            presenterNameTextBox = AddField(profilesPage, "Name", 1);
            titleTextBox = AddField(profilesPage, "Title", 2);
            organizationTextBox = AddField(profilesPage, "Organization", 3);
            emailTextBox = AddField(profilesPage, "E-mail", 4);
            photoTextBox = AddField(profilesPage, "Photo", 5);
            logoTextBox = AddField(profilesPage, "Logo", 6);
            // Narrowed so the 36-pixel browse buttons at x 404 fit after them: 250 + 150 ends at
            // 400, leaving a 4-pixel gap.
            photoTextBox.Width = logoTextBox.Width = 150;
            // Top 146 sits 2 pixels above the Photo row (8 + 5 × 28 = 148); the Logo button does
            // the same for row 6 at 176.
            Button photoButton = AddButton(profilesPage, "...", 404, 146, new EventHandler(imageButton_Click));
            Button logoButton = AddButton(profilesPage, "...", 404, 174, new EventHandler(imageButton_Click));
            photoButton.Width = logoButton.Width = 36;
            // The Tag tells the shared imageButton_Click handler which box to fill.
            photoButton.Tag = photoTextBox;
            logoButton.Tag = logoTextBox;
            AddButton(profilesPage, "New", 8, 216, new EventHandler(newProfileButton_Click));
            saveProfileButton = AddButton(profilesPage, "Save", 254, 216, new EventHandler(saveProfileButton_Click));
            AddButton(profilesPage, "Remove", 340, 216, new EventHandler(removeProfileButton_Click));

            serverComboBox.SetBounds(8, 8, 160, 24);
            serverComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            serverComboBox.Items.AddRange(new object[] { "authorSTREAM", "WiZiQ" });
            serverComboBox.SelectedIndexChanged += new EventHandler(serverComboBox_SelectedIndexChanged);
            usersListBox.SetBounds(8, 40, 300, 170);
            defaultUserLabel.SetBounds(8, 216, 300, 20);
            accountsPage.Controls.AddRange(new Control[] { serverComboBox, usersListBox, defaultUserLabel });
            defaultUserButton = AddButton(accountsPage, "Make default", 320, 40, new EventHandler(defaultUserButton_Click));
            removeUserButton = AddButton(accountsPage, "Remove", 320, 72, new EventHandler(removeUserButton_Click));
            defaultUserButton.Width = 110;

            Label platformLabel = new Label();
            platformLabel.Text = "Share presentations on";
            platformLabel.SetBounds(8, 12, 200, 20);
            authorSTREAMRadioButton.Text = "authorSTREAM";
            authorSTREAMRadioButton.SetBounds(20, 36, 160, 24);
            wiziqRadioButton.Text = "WiZiQ";
            wiziqRadioButton.SetBounds(20, 62, 160, 24);
            updatesCheckBox.Text = "Check for updates at start";
            updatesCheckBox.SetBounds(8, 100, 300, 24);
            quickStartCheckBox.Text = "Show Quick Start at start";
            quickStartCheckBox.SetBounds(8, 128, 300, 24);
            optionsPage.Controls.AddRange(new Control[] { platformLabel, authorSTREAMRadioButton, wiziqRadioButton, updatesCheckBox, quickStartCheckBox });

            Controls.Add(panelsTabControl);
            okButton = AddButton(this, "OK", 306, 296, new EventHandler(okButton_Click));
            // No handler: DialogResult.Cancel closes the dialog by itself, so only the OK-time
            // options are dropped; saved profiles and user changes are already written.
            Button cancelButton = AddButton(this, "Cancel", 392, 296, null);
            cancelButton.DialogResult = DialogResult.Cancel;
            AcceptButton = okButton;
            CancelButton = cancelButton;
            // Set after all three pages are added, so the index refers to an existing page.
            panelsTabControl.SelectedIndex = panelToShow;
        }

        /// <summary>
        /// Write-only; must be given before the form loads.
        /// </summary>
        public Common SetCommonFields
        {
            set { commonFields = value; }
        }

        /// <summary>True once a presenter profile was saved or removed in this window.</summary>
        public bool ProfileHasChanged
        {
            get { return profileHasChanged; }
        }

        /// <summary>
        /// Places a caption and a text box on the given row of the profile page. Rows are 28 pixels
        /// apart, and the caption sits 4 pixels lower than its box so the text lines up. Row 3, for
        /// example, puts the box at top 92 and the caption at 96.
        /// </summary>
        private static TextBox AddField(Control page, string caption, int row)
        {
            Label captionLabel = new Label();
            captionLabel.Text = caption;
            captionLabel.SetBounds(156, 12 + row * 28, 90, 20);
            TextBox field = new TextBox();
            field.SetBounds(250, 8 + row * 28, 190, 22);
            page.Controls.Add(captionLabel);
            page.Controls.Add(field);
            return field;
        }

        /// <summary>
        /// A null click handler leaves the button without one, as for Cancel.
        /// </summary>
        private static Button AddButton(Control parent, string caption, int left, int top, EventHandler click)
        {
            Button button = new Button();
            button.Text = caption;
            button.SetBounds(left, top, 80, 26);
            if (click != null) button.Click += click;
            parent.Controls.Add(button);
            return button;
        }

        /// <summary>Fills the panels from the settings once the Common object is given.</summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ListProfiles();
            // Assigning SelectedItem raises serverComboBox_SelectedIndexChanged, which fills the
            // user list and the default label. Any stored value other than WiZiQ, including an
            // empty one, selects authorSTREAM.
            serverComboBox.SelectedItem = config.GetConfigSettings("sharingPlatform") == "WiZiQ" ? "WiZiQ" : "authorSTREAM";
            // The radio buttons start from the same setting but are independent of the accounts
            // combo afterwards; only the radio buttons are saved by OK.
            wiziqRadioButton.Checked = (string)serverComboBox.SelectedItem == "WiZiQ";
            authorSTREAMRadioButton.Checked = !wiziqRadioButton.Checked;
            // Only the exact string yes checks the box.
            updatesCheckBox.Checked = commonFields.UpdatesOption == "yes";
            quickStartCheckBox.Checked = commonFields.ShowQuickStart;
        }

        private void ListProfiles()
        {
            profilesListBox.Items.Clear();
            // Names come from the Common object's profile keys, not straight from the
            // presenterProfiles setting.
            foreach (string name in commonFields.PresenterProfiles.Keys) profilesListBox.Items.Add(name);
        }

        private void profilesListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With nothing selected the lookup uses an empty key. A null result, such as after
            // ClearSelected from New, leaves the fields untouched.
            Common.PresenterProfile profile = (Common.PresenterProfile)commonFields.PresenterProfiles[profilesListBox.SelectedItem == null ? "" : profilesListBox.SelectedItem];
            if (profile == null) return;
            profileNameTextBox.Text = profile.profileName;
            presenterNameTextBox.Text = profile.presenterName;
            titleTextBox.Text = profile.presenterTitle;
            organizationTextBox.Text = profile.presenterOrganization;
            emailTextBox.Text = profile.presenterEMail;
            photoTextBox.Text = profile.presenterImage;
            logoTextBox.Text = profile.presenterLogo;
        }

        private void newProfileButton_Click(object sender, EventArgs e)
        {
            profilesListBox.ClearSelected();
            foreach (TextBox field in new TextBox[] { profileNameTextBox, presenterNameTextBox, titleTextBox, organizationTextBox, emailTextBox, photoTextBox, logoTextBox })
            {
                field.Text = "";
            }
        }

        private void imageButton_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog imageDialog = new OpenFileDialog())
            {
                imageDialog.Filter = "Images|*.jpg;*.jpeg;*.png;*.gif;*.bmp";
                // sender is one of the two browse buttons, and its Tag is the box to fill;
                // cancelling the dialog keeps the old path.
                if (imageDialog.ShowDialog(this) == DialogResult.OK) ((TextBox)((Button)sender).Tag).Text = imageDialog.FileName;
            }
        }

        /// <summary>Keeps the profile under its name (a new name adds a profile) as Common reads it.</summary>
        private void saveProfileButton_Click(object sender, EventArgs e)
        {
            // Commas are removed because SaveProfiles stores all names as one comma-joined string.
            // A name like " Sales, EU " becomes "Sales EU", and its keys read profile_Sales
            // EU_name, profile_Sales EU_title and so on.
            string name = profileNameTextBox.Text.Trim().Replace(",", "");
            if (name == "")
            {
                MessageBox.Show("Enter a profile name.", "Options", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // The name is only the key prefix, so editing it and saving creates a second profile
            // rather than renaming the selected one.
            string prefix = "profile_" + name;
            config.SetConfigSettings(prefix + "_name", presenterNameTextBox.Text);
            config.SetConfigSettings(prefix + "_title", titleTextBox.Text);
            config.SetConfigSettings(prefix + "_organization", organizationTextBox.Text);
            config.SetConfigSettings(prefix + "_email", emailTextBox.Text);
            config.SetConfigSettings(prefix + "_photo", photoTextBox.Text);
            config.SetConfigSettings(prefix + "_logo", logoTextBox.Text);
            // Contains prevents a duplicate entry when an existing profile is saved again.
            if (!profilesListBox.Items.Contains(name)) profilesListBox.Items.Add(name);
            SaveProfiles();
            // Selecting last runs profilesListBox_SelectedIndexChanged, which reloads the boxes
            // from commonFields.PresenterProfiles. SaveProfiles runs first, so that lookup comes
            // after GetDefaultSettings.
            profilesListBox.SelectedItem = name;
        }

        private void removeProfileButton_Click(object sender, EventArgs e)
        {
            if (profilesListBox.SelectedItem == null) return;
            // Only the name leaves the list, so the list written by SaveProfiles no longer
            // includes it.
            profilesListBox.Items.Remove(profilesListBox.SelectedItem);
            SaveProfiles();
            // Reuses New to clear the selection and every box.
            newProfileButton_Click(sender, e);
        }

        private void SaveProfiles()
        {
            // Every item is a string added by this class, so the copy into a string array matches.
            // An empty list writes an empty string.
            string[] names = new string[profilesListBox.Items.Count];
            profilesListBox.Items.CopyTo(names, 0);
            config.SetConfigSettings("presenterProfiles", string.Join(",", names));
            // Called only after the list is written, so whatever it reads from the settings
            // includes this change.
            commonFields.GetDefaultSettings(false);
            // Read by the owner through ProfileHasChanged after the window closes.
            profileHasChanged = true;
        }

        /// <summary>The list, default and password keys Main's sign-in keeps for the chosen server.</summary>
        private string ServerKey(string authorSTREAMKey, string wiziqKey)
        {
            // Any selection other than WiZiQ, including none, picks the authorSTREAM key.
            return (string)serverComboBox.SelectedItem == "WiZiQ" ? wiziqKey : authorSTREAMKey;
        }

        private void serverComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            usersListBox.Items.Clear();
            // The stored list is comma-separated and empty pieces are skipped. An empty setting
            // gives no users, and "ann,,bob" gives ann and bob.
            foreach (string user in config.GetConfigSettings(ServerKey("aSUsersList", "wiziqUsersList")).Split(','))
            {
                if (user != "") usersListBox.Items.Add(user);
            }
            // The label shows the stored default from Config, not from the list.
            defaultUserLabel.Text = "Default user: " + config.GetConfigSettings(ServerKey("defaultAsUser", "defaultWiziqUser"));
        }

        private void defaultUserButton_Click(object sender, EventArgs e)
        {
            if (usersListBox.SelectedItem == null) return;
            config.SetConfigSettings(ServerKey("defaultAsUser", "defaultWiziqUser"), usersListBox.SelectedItem.ToString());
            // Re-running the server handler rebuilds the list and the label from Config, so they
            // show what was just written.
            serverComboBox_SelectedIndexChanged(sender, e);
        }

        /// <summary>Forgets the selected user and the password; removing the default user leaves no default.</summary>
        private void removeUserButton_Click(object sender, EventArgs e)
        {
            if (usersListBox.SelectedItem == null) return;
            string user = usersListBox.SelectedItem.ToString();
            usersListBox.Items.Remove(user);
            // The list is rewritten from the remaining items, which already lack empty entries.
            string[] users = new string[usersListBox.Items.Count];
            usersListBox.Items.CopyTo(users, 0);
            config.SetConfigSettings(ServerKey("aSUsersList", "wiziqUsersList"), string.Join(",", users));
            // Blanks the per-user value stored under the user name plus _AS or _WZ; removing ann
            // on WiZiQ, for example, blanks ann_WZ.
            config.SetConfigSettings(user + ServerKey("_AS", "_WZ"), "");
            // Only a matching default is cleared; any other default user stays.
            if (config.GetConfigSettings(ServerKey("defaultAsUser", "defaultWiziqUser")) == user)
            {
                config.SetConfigSettings(ServerKey("defaultAsUser", "defaultWiziqUser"), "");
            }
            serverComboBox_SelectedIndexChanged(sender, e);
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // The platform comes from the radio buttons on the Options page, not from the server
            // combo on the Accounts page.
            config.SetConfigSettings("sharingPlatform", wiziqRadioButton.Checked ? "WiZiQ" : "authorSTREAM");
            commonFields.UpdatesOption = updatesCheckBox.Checked ? "yes" : "no";
            commonFields.ShowQuickStart = quickStartCheckBox.Checked;
            Close();
        }
    }
}

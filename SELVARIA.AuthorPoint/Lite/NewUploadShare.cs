/*
 * Signs a user in to one of two upload servers and uploads a list of presentation folders or
 * PowerPoint files, each with its own title, description, tags, category and language. The caller
 * sets the properties, calls SetView, adds items with LoadPresentationsnfo or LoadPPTFileInfo,
 * then shows the form. On Load, the ValidateUser view fills the sign-in fields, and a successful
 * sign-in stores the user in Config. Either view then ends in OpenUploadView, which reads
 * categories and languages from the server, clears stale uploads in the solution file and fills
 * the list. Uploading runs on a BackgroundWorker, and each finished file comes back on the UI
 * thread to update the solution file and raise uploadedPresentationSuccessful. The list, the
 * fields and the worker share uploadItems and shownItem, so KeepFields must run before the shown
 * item changes or an upload starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using System.Xml;
using SELVARIA.AuthorPoint.Common;

namespace SELVARIA.AuthorPoint.Lite
{
    /// <summary>
    /// The "Upload and Share" window. In the ValidateUser view it signs the user in to the chosen
    /// server; in the Normal view it uploads the presentations handed in (or one PowerPoint file),
    /// each with its title, description, tags and category, and keeps the returned links in the
    /// library.
    /// </summary>
    public class NewUploadShare : Form
    {
        /// <summary>
        /// The value chosen here picks the strings returned by ServerName, IdAttribute and
        /// LinkAttribute.
        /// </summary>
        public enum UploadServer { authorstream, wiziq }
        /// <summary>
        /// Decides which panel SetView shows and which path NewUploadShare_Load takes.
        /// </summary>
        public enum ViewMode { Normal, ValidateUser }
        /// <summary>
        /// Raised by SyncUploads with a table from each cleared upload ID to its presentation's "aP
        /// Lite Flash" folder.
        /// </summary>
        public delegate void SyncPresentationsOnline(Hashtable missingPresentations, string serverName);
        /// <summary>
        /// Raised on the UI thread once per uploaded file, with the copied table, the item's key,
        /// its link and the server name.
        /// </summary>
        public delegate void UploadedPresentationSuccessful(Hashtable selectedPresentationForUpload, string presentationUploaded, string presentationUrl, string serverName);
        public event SyncPresentationsOnline syncPresentations;
        public event UploadedPresentationSuccessful uploadedPresentationSuccessful;

        /// <summary>One file to upload (a presentation folder or a PowerPoint file) and what the user entered for it.</summary>
        private class UploadItem
        {
            /// <summary>
            /// For a PowerPoint file, key and path are both the file path; description and tags
            /// start as "" so the text boxes never receive null; id and link are filled by the
            /// upload.
            /// </summary>
            public string key, path, title, description = "", tags = "", id, link = "";
            public CategoriesInfo category;
            /// <summary>
            /// Stays 0 when the server has no languages, because OpenUploadView assigns it only
            /// when languageIds has entries.
            /// </summary>
            public int languageId;

            public override string ToString()
            {
                // The list box shows each item by its title.
                return title;
            }
        }

        private Common commonFields;
        private Upload uploadOptions;
        private ViewMode view;
        private Hashtable selectedPresentations;
        private UploadServer uploadShareServer;
        private string userMailId;
        private Hashtable uploadUsers;
        private Config configObject;
        private string uploadUsersList;
        /// <summary>
        /// The order of this list is the list box order and the upload order; the worker's progress
        /// count indexes it.
        /// </summary>
        private List<UploadItem> uploadItems = new List<UploadItem>();
        /// <summary>
        /// categories and languageIds run parallel to the items of categoryComboBox and
        /// languageComboBox: entry i of the list belongs to combo item i, which KeepFields and the
        /// list's selection handler rely on.
        /// </summary>
        private List<CategoriesInfo> categories = new List<CategoriesInfo>();
        private List<int> languageIds = new List<int>();
        /// <summary>
        /// Null until the list's first selection, so KeepFields has nothing to save before then.
        /// </summary>
        private UploadItem shownItem;
        /// <summary>
        /// Progress reports bring each finished file back to the UI thread, where the controls and
        /// the solution file are updated.
        /// </summary>
        private BackgroundWorker uploadWorker = new BackgroundWorker();
        private Panel signInPanel = new Panel();
        private Panel uploadPanel = new Panel();
        private Label signInLabel = new Label();
        private ComboBox userComboBox;
        private TextBox passwordTextBox;
        private Button signInButton = new Button();
        private ListBox presentationsListBox = new ListBox();
        private TextBox titleTextBox;
        private TextBox descriptionTextBox;
        private TextBox tagsTextBox;
        private ComboBox categoryComboBox;
        private ComboBox languageComboBox;
        private TextBox linkTextBox;
        private ProgressBar uploadProgressBar = new ProgressBar();
        private Label statusLabel = new Label();
        private Button uploadButton = new Button();

        public NewUploadShare(Common commonFields, Upload uploadOptions)
        {
            this.commonFields = commonFields;
            this.uploadOptions = uploadOptions;
            Text = "Upload and Share";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            // Both panels fill this fixed client area on top of each other, and only their
            // visibility tells them apart.
            ClientSize = new Size(600, 326);

            signInLabel.SetBounds(20, 20, 560, 20);
            userComboBox = AddField(signInPanel, "E-mail Id:", new ComboBox(), 20, 60, 250, 21);
            passwordTextBox = AddField(signInPanel, "Password:", new TextBox(), 20, 90, 250, 20);
            passwordTextBox.PasswordChar = '*';
            signInButton.Text = "Sign In";
            signInButton.SetBounds(110, 125, 90, 26);
            signInPanel.Controls.AddRange(new Control[] { signInLabel, signInButton });

            presentationsListBox.SetBounds(10, 10, 180, 306);
            titleTextBox = AddField(uploadPanel, "Title:", new TextBox(), 200, 10, 300, 20);
            descriptionTextBox = AddField(uploadPanel, "Description:", new TextBox(), 200, 40, 300, 60);
            descriptionTextBox.Multiline = true;
            tagsTextBox = AddField(uploadPanel, "Tags:", new TextBox(), 200, 110, 300, 20);
            categoryComboBox = AddField(uploadPanel, "Category:", new ComboBox(), 200, 140, 300, 21);
            languageComboBox = AddField(uploadPanel, "Language:", new ComboBox(), 200, 170, 300, 21);
            // DropDownList blocks typed text, so SelectedIndex is the only state and always maps
            // into the parallel lists.
            categoryComboBox.DropDownStyle = languageComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            linkTextBox = AddField(uploadPanel, "Link:", new TextBox(), 200, 200, 300, 20);
            // Read-only because only an upload fills it.
            linkTextBox.ReadOnly = true;
            uploadProgressBar.SetBounds(200, 240, 390, 18);
            statusLabel.SetBounds(200, 262, 390, 18);
            uploadButton.Text = "Upload";
            uploadButton.SetBounds(500, 290, 90, 26);
            uploadPanel.Controls.AddRange(new Control[] { presentationsListBox, uploadProgressBar, statusLabel, uploadButton });

            signInPanel.Dock = uploadPanel.Dock = DockStyle.Fill;
            Controls.AddRange(new Control[] { signInPanel, uploadPanel });
            // ReportProgress throws unless this is set.
            uploadWorker.WorkerReportsProgress = true;

            this.Load += new EventHandler(this.NewUploadShare_Load);
            this.userComboBox.SelectedIndexChanged += new EventHandler(this.userComboBox_SelectedIndexChanged);
            this.signInButton.Click += new EventHandler(this.signInButton_Click);
            this.presentationsListBox.SelectedIndexChanged += new EventHandler(this.presentationsListBox_SelectedIndexChanged);
            this.uploadButton.Click += new EventHandler(this.uploadButton_Click);
            this.uploadWorker.DoWork += new DoWorkEventHandler(this.uploadWorker_DoWork);
            this.uploadWorker.ProgressChanged += new ProgressChangedEventHandler(this.uploadWorker_ProgressChanged);
            this.uploadWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.uploadWorker_RunWorkerCompleted);
        }

        public UploadServer UploadShareServer
        {
            get { return uploadShareServer; }
            set { uploadShareServer = value; }
        }

        /// <summary>
        /// The thumbnails of the presentations handed in, by presentation path; kept as a copy, since
        /// Main's own table follows its selection while this window is open.
        /// </summary>
        public Hashtable SelectedPresentations
        {
            get { return selectedPresentations; }
            // The copy means later changes to the caller's table don't reach this window; the
            // Hashtable constructor throws on null.
            set { selectedPresentations = new Hashtable(value); }
        }

        public string UserMailId
        {
            get { return userMailId; }
            set { userMailId = value; }
        }

        /// <summary>The server's known users and their passwords.</summary>
        public Hashtable UploadUsers
        {
            get { return uploadUsers; }
            set { uploadUsers = value; }
        }

        public Config ConfigObject
        {
            get { return configObject; }
            set { configObject = value; }
        }

        /// <summary>UploadUsers' names as the settings keep them, comma separated.</summary>
        public string UploadUsersList
        {
            get { return uploadUsersList; }
            set { uploadUsersList = value; }
        }

        private string ServerName
        {
            // Every value other than authorstream gives "WiZiQ".
            get { return UploadShareServer == UploadServer.authorstream ? "authorSTREAM" : "WiZiQ"; }
        }

        /// <summary>The solution file's attribute of an upload's ID on this server; its link's is LinkAttribute.</summary>
        private string IdAttribute
        {
            get { return UploadShareServer == UploadServer.authorstream ? "pid" : "wid"; }
        }

        private string LinkAttribute
        {
            get { return UploadShareServer == UploadServer.authorstream ? "aslink" : "wzlink"; }
        }

        /// <summary>
        /// Must be called before the form loads, because NewUploadShare_Load branches on the stored
        /// mode.
        /// </summary>
        public void SetView(ViewMode mode)
        {
            view = mode;
            signInPanel.Visible = mode == ViewMode.ValidateUser;
            uploadPanel.Visible = mode == ViewMode.Normal;
        }

        /// <summary>
        /// Adds one item per entry, in the dictionary's enumeration order; a null description or
        /// keyword string becomes "".
        /// </summary>
        public void LoadPresentationsnfo(Dictionary<string, Common.PresenationsInfo> presentations)
        {
            foreach (KeyValuePair<string, Common.PresenationsInfo> presentation in presentations)
            {
                UploadItem item = new UploadItem();
                item.key = presentation.Key;
                item.path = presentation.Value.presentationPath;
                item.title = presentation.Value.presentationTitle;
                item.description = presentation.Value.presentationDescription == null ? "" : presentation.Value.presentationDescription;
                item.tags = presentation.Value.presentationKeywords == null ? "" : presentation.Value.presentationKeywords;
                uploadItems.Add(item);
            }
        }

        public void LoadPPTFileInfo(string powerPointFile)
        {
            UploadItem item = new UploadItem();
            item.key = item.path = powerPointFile;
            // For example, C:\talks\Intro.pptx gets the title "Intro".
            item.title = Path.GetFileNameWithoutExtension(powerPointFile);
            uploadItems.Add(item);
        }

        /// <summary>Adds a labelled field to panel at left, top.</summary>
        private static T AddField<T>(Panel panel, string label, T field, int left, int top, int width, int height) where T : Control
        {
            Label fieldLabel = new Label();
            fieldLabel.Text = label;
            // The label takes a 90 px column, 3 px lower so it lines up with the field's text.
            // Title at (200, 10) puts its label at (200, 13) and its box from x 290 to 590.
            fieldLabel.SetBounds(left, top + 3, 90, 18);
            field.SetBounds(left + 90, top, width, height);
            panel.Controls.AddRange(new Control[] { fieldLabel, field });
            return field;
        }

        private static void ShowServerNotResponding()
        {
            MessageBox.Show("The server is not responding at the moment. Try again later." + "\r\n" + "If problem persists, Contact authorPOINT support@helpdesk.example", "Upload and Share", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        private void NewUploadShare_Load(object sender, EventArgs e)
        {
            // The Normal view skips sign-in entirely.
            if (view == ViewMode.Normal)
            {
                OpenUploadView();
                return;
            }
            signInLabel.Text = "Sign in with your " + ServerName + " account.";
            if (UploadUsers != null)
            {
                // Known users fill the drop-down; picking one fills its password through
                // userComboBox_SelectedIndexChanged.
                foreach (string user in UploadUsers.Keys) userComboBox.Items.Add(user);
            }
            // Only the text is set, not the selection, so the password is not filled in for this
            // user.
            userComboBox.Text = UserMailId;
        }

        private void userComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            passwordTextBox.Text = (string)UploadUsers[userComboBox.SelectedItem];
        }

        private void signInButton_Click(object sender, EventArgs e)
        {
            string user = userComboBox.Text.Trim();
            string password = passwordTextBox.Text.Trim();
            string refusal = "";
            // Checks run in order (empty user, empty password, e-mail format), and only the first
            // failure is shown.
            if (user == "") refusal = "Enter your E-mail Id";
            else if (password == "") refusal = "Enter Password";
            else if (!commonFields.ValidateEmail(user)) refusal = "Please enter a valid Login e-mail address";
            if (refusal != "")
            {
                MessageBox.Show(refusal, "Upload and Share", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // The credentials are placed on uploadOptions before ValidateUser is called. A false
            // result means they were rejected; an exception is reported as the server not
            // responding.
            uploadOptions.LoginName = user;
            uploadOptions.LoginPassword = password;
            try
            {
                if (!uploadOptions.ValidateUser())
                {
                    MessageBox.Show("Please enter a valid E-mail Id and password as on " + ServerName + ".", "Invalid E-Mail Id/password", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }
            catch (Exception)
            {
                ShowServerNotResponding();
                return;
            }
            // The user is stored only after the server accepts them, and then the upload view
            // opens in place of sign-in.
            KeepUser(user, password);
            UserMailId = user;
            OpenUploadView();
        }

        /// <summary>Keeps a signed-in user in the settings as Main's SignInThread does: users list, default user, password.</summary>
        private void KeepUser(string user, string password)
        {
            bool authorStream = UploadShareServer == UploadServer.authorstream;
            // The caller may have set no table of users.
            if (UploadUsers == null) UploadUsers = new Hashtable();
            if (!UploadUsers.ContainsKey(user))
            {
                UploadUsersList = string.IsNullOrEmpty(UploadUsersList) ? user : UploadUsersList + "," + user;
                ConfigObject.SetConfigSettings(authorStream ? "aSUsersList" : "wiziqUsersList", UploadUsersList);
                UploadUsers.Add(user, password);
            }
            ConfigObject.SetConfigSettings(authorStream ? "defaultAsUser" : "defaultWiziqUser", user);
            ConfigObject.SetConfigSettings(user + (authorStream ? "_AS" : "_WZ"), password);
        }

        /// <summary>
        /// Shows the Normal view with the server's categories (and, for WiZiQ, languages), after
        /// clearing the uploads the server no longer has.
        /// </summary>
        private void OpenUploadView()
        {
            SetView(ViewMode.Normal);
            try
            {
                foreach (XmlElement subCategory in uploadOptions.GetCategories().SelectNodes("*/*"))
                {
                    XmlElement parent = (XmlElement)subCategory.ParentNode;
                    CategoriesInfo category = new CategoriesInfo();
                    category.categoryId = Convert.ToInt32(parent.GetAttribute("id"));
                    category.subCategoryID = Convert.ToInt32(subCategory.GetAttribute("id"));
                    category.subCategoryName = subCategory.GetAttribute("name");
                    categories.Add(category);
                    categoryComboBox.Items.Add(parent.GetAttribute("name") + " - " + category.subCategoryName);
                }
                // Only WiZiQ gets languages; for authorSTREAM the combo stays empty and disabled.
                languageComboBox.Enabled = UploadShareServer == UploadServer.wiziq;
                if (languageComboBox.Enabled)
                {
                    foreach (XmlElement language in uploadOptions.GetLanguages().SelectNodes("*"))
                    {
                        languageIds.Add(Convert.ToInt32(language.GetAttribute("id")));
                        languageComboBox.Items.Add(language.GetAttribute("name"));
                    }
                }
                // Runs inside the try, so a failing server call here gives the same message and
                // leaves the list empty.
                SyncUploads();
            }
            catch (Exception)
            {
                ShowServerNotResponding();
                return;
            }
            foreach (UploadItem item in uploadItems)
            {
                // Every item starts with the first category and, where there are languages, the
                // first language; the user then changes them per item.
                item.category = categories[0];
                if (languageIds.Count > 0) item.languageId = languageIds[0];
                presentationsListBox.Items.Add(item);
            }
            // Selecting the first item raises SelectedIndexChanged, which fills the fields from
            // it.
            presentationsListBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Clears in the solution file the uploads to this server that the server no longer has
        /// for the user, and reports them through syncPresentations by presentation path.
        /// </summary>
        private void SyncUploads()
        {
            // The IDs the server still has are fetched before the solution file is even checked.
            string[] kept = uploadOptions.GetUploadedIds();
            if (!File.Exists(commonFields.ProjectsSolutionPath)) return;
            XmlDocument solution = new XmlDocument();
            solution.Load(commonFields.ProjectsSolutionPath);
            Hashtable missing = new Hashtable();
            // Selects projects that have this server's ID attribute with a non-empty value.
            foreach (XmlElement project in solution.SelectNodes("solution/project[@" + IdAttribute + "!='']"))
            {
                if (Array.IndexOf(kept, project.GetAttribute(IdAttribute)) >= 0) continue;
                // A location of C:\Lib\Talk gives C:\Lib\Talk\aP Lite Flash, the same path form
                // that KeepUpload matches against.
                missing.Add(project.GetAttribute(IdAttribute), project.GetAttribute("location") + @"\aP Lite Flash");
                project.RemoveAttribute(IdAttribute);
                project.RemoveAttribute(LinkAttribute);
            }
            // The file is saved and the event raised only when at least one upload was cleared.
            if (missing.Count == 0) return;
            solution.Save(commonFields.ProjectsSolutionPath);
            if (syncPresentations != null) syncPresentations(missing, ServerName);
        }

        /// <summary>Keeps what the fields show in the item they show.</summary>
        private void KeepFields()
        {
            if (shownItem == null) return;
            shownItem.title = titleTextBox.Text.Trim();
            shownItem.description = descriptionTextBox.Text.Trim();
            shownItem.tags = tagsTextBox.Text.Trim();
            // Uses the parallel categories list to turn the combo selection back into a
            // CategoriesInfo.
            shownItem.category = categories[categoryComboBox.SelectedIndex];
            // With no language selected, as for authorSTREAM, the item keeps its previous
            // languageId.
            if (languageComboBox.SelectedIndex >= 0) shownItem.languageId = languageIds[languageComboBox.SelectedIndex];
        }

        private void presentationsListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Saves the fields into the item being left before they are overwritten with the new
            // item's values.
            KeepFields();
            shownItem = (UploadItem)presentationsListBox.SelectedItem;
            titleTextBox.Text = shownItem.title;
            descriptionTextBox.Text = shownItem.description;
            tagsTextBox.Text = shownItem.tags;
            categoryComboBox.SelectedIndex = categories.IndexOf(shownItem.category);
            // IndexOf returns -1 for a languageId that is not in the list, such as 0, which clears
            // the selection.
            languageComboBox.SelectedIndex = languageIds.IndexOf(shownItem.languageId);
            linkTextBox.Text = shownItem.link;
        }

        private void uploadButton_Click(object sender, EventArgs e)
        {
            // Saving first makes the visible edits reach the shown item. Disabling the list and
            // the button stops items from changing while the worker reads them on another thread.
            KeepFields();
            uploadButton.Enabled = presentationsListBox.Enabled = false;
            // The bar counts finished files, not percent: with 3 items it runs from 0 to 3.
            uploadProgressBar.Maximum = uploadItems.Count;
            uploadProgressBar.Value = 0;
            statusLabel.Text = "Uploading to " + ServerName + "...";
            uploadWorker.RunWorkerAsync();
        }

        private void uploadWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Uploads run one at a time in list order. An exception ends the loop, leaves the
            // remaining items unsent and reaches RunWorkerCompleted as e.Error.
            for (int index = 0; index < uploadItems.Count; index++)
            {
                UploadItem item = uploadItems[index];
                item.link = uploadOptions.UploadFile(item.path, item.title, item.description, item.tags, item.category, item.languageId, out item.id);
                // ProgressPercentage carries the number of files done so far (1 after the first),
                // and UserState carries the item.
                uploadWorker.ReportProgress(index + 1, item);
            }
        }

        /// <summary>One file is uploaded: shows its link, keeps it in the solution file and reports it.</summary>
        private void uploadWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            UploadItem item = (UploadItem)e.UserState;
            uploadProgressBar.Value = e.ProgressPercentage;
            statusLabel.Text = "Uploaded " + e.ProgressPercentage + " of " + uploadItems.Count + ": " + item.title;
            // The link box changes only if the finished item is the one on display.
            if (item == shownItem) linkTextBox.Text = item.link;
            // Only presentation folders are recorded in the solution file; a single PowerPoint
            // file is not a directory.
            if (Directory.Exists(item.path)) KeepUpload(item);
            if (uploadedPresentationSuccessful != null) uploadedPresentationSuccessful(selectedPresentations, item.key, item.link, ServerName);
        }

        /// <summary>Writes the upload's ID and link on the library project of the uploaded presentation folder.</summary>
        private void KeepUpload(UploadItem item)
        {
            XmlDocument solution = new XmlDocument();
            solution.Load(commonFields.ProjectsSolutionPath);
            foreach (XmlElement project in solution.SelectNodes("solution/project"))
            {
                // Every project whose location plus "aP Lite Flash" equals the uploaded path
                // receives the ID and link.
                if (project.GetAttribute("location") + @"\aP Lite Flash" != item.path) continue;
                project.SetAttribute(IdAttribute, item.id);
                project.SetAttribute(LinkAttribute, item.link);
            }
            // The file is loaded and saved once for each uploaded folder.
            solution.Save(commonFields.ProjectsSolutionPath);
        }

        private void uploadWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            uploadButton.Enabled = presentationsListBox.Enabled = true;
            // On success the last "Uploaded n of m" status stays in place.
            if (e.Error == null) return;
            statusLabel.Text = "";
            // A SoapException's own message is shown; any other error gets the generic server
            // message.
            if (e.Error is SoapException) MessageBox.Show(e.Error.Message, "Upload and Share", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            else ShowServerNotResponding();
        }
    }
}

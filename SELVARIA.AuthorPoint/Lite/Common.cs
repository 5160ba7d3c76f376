using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace SELVARIA.AuthorPoint.Lite
{
    /// <summary>
    /// Fields and helpers shared by aP Lite and the authorPOINT add-in: where the program, the
    /// library and the log are, the user's default settings and the presentation data structures.
    /// </summary>
    public class Common
    {
        public enum SharingServer
        {
            authorSTREAM,
            WizIQ
        }

        public class PresenterProfile
        {
            public string profileName = "";
            public string presenterName = "";
            public string presenterTitle = "";
            public string presenterOrganization = "";
            public string presenterEMail = "";
            public string presenterImage = "";
            public string presenterImageHeight = "";
            public string presenterImageWidth = "";
            public string presenterLogo = "";
            public string presenterLogoHeight = "";
            public string presenterLogoWidth = "";
        }

        public class PresenationsInfo
        {
            public string presentationTitle;
            public string presentationPath;
            public string presentationThumbnail;
            public string presentationPPTFile;
            public string presentationDescription;
            public string presentationKeywords;
            public string presentationTemplateColor;
            public string presentationTemplateStyle;
            public string presentationAudioQuality;
            public string presentationImageQuality;
            public string slidesXMLPath;
            public string dateOfPublish;
            public string dateOfLastAccessed;
            public string duration = "";
            public string aSLink = "";
            public string wzLink = "";
            public string presenterProfileUsed = "";
            public PresenterProfile presenterProfile = new PresenterProfile();
            public bool isRehearsed;
            public bool hasAudio;
            public bool hasAnimations;
            public bool isUploadedOnaS;
            public bool isUploadedOnWiziq;
            public bool showSpeakerNotes;
            public bool useNarrations;
            public int totalSlides;
            public bool edited;
            public bool updated;
            public bool presentationPPTEdited;
            public bool imageQualityEdited;
            public bool audioQualityEdited;
            public bool narrationsEdited;
            /// <summary>The slide thumbnails built for this presentation, kept for the save.</summary>
            public Control[] slideObjects;
        }

        public class SlideInfo
        {
            public int slideNumber;
            public string slideTitle = "";
            public string slideNotes = "";
            public string slideImage;
            public string slideSWF;
            public string slideTime;
            public string duration = "";
            public int slideWidth;
            public int slideHeight;
            public bool hasAnimation;
            public bool edited;
        }

        private const string productFolder = "authorPOINT Lite";
        private bool showQuickStart = true;
        private string updatesOption = "yes";
        private Hashtable presenterProfiles = new Hashtable();

        public Common()
        {
            Directory.CreateDirectory(SettingsFolder);
            GetDefaultSettings(true);
        }

        /// <summary>The folder aPLite.exe and the add-in are installed in.</summary>
        public string ProductInstallPath
        {
            get { return Path.GetDirectoryName(typeof(Common).Assembly.Location); }
        }

        /// <summary>The user's application-data folder of the product: settings and log.</summary>
        public static string SettingsFolder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), productFolder); }
        }

        public string LogFilePath
        {
            get { return Path.Combine(SettingsFolder, "aPLite.log"); }
        }

        /// <summary>The library's solution file; the projects live in folders beside it.</summary>
        public string ProjectsSolutionPath
        {
            get { return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), productFolder), "Presentations.xml"); }
        }

        public bool ShowQuickStart
        {
            get { return showQuickStart; }
            set
            {
                showQuickStart = value;
                new SELVARIA.AuthorPoint.Common.Config().SetConfigSettings("showQuickStart", value.ToString());
            }
        }

        /// <summary>"yes" when the program checks for updates at start, else "no".</summary>
        public string UpdatesOption
        {
            get { return updatesOption; }
            set
            {
                updatesOption = value;
                new SELVARIA.AuthorPoint.Common.Config().SetConfigSettings("updatesOption", value);
            }
        }

        /// <summary>The presenter profiles kept by Options, by profile name.</summary>
        public Hashtable PresenterProfiles
        {
            get { return presenterProfiles; }
        }

        /// <summary>
        /// Reads the user's settings into this object; missing ones keep their defaults unless
        /// resetMissing is set, which puts the defaults back first.
        /// </summary>
        public void GetDefaultSettings(bool resetMissing)
        {
            SELVARIA.AuthorPoint.Common.Config config = new SELVARIA.AuthorPoint.Common.Config();
            if (resetMissing)
            {
                showQuickStart = true;
                updatesOption = "yes";
            }
            string value = config.GetConfigSettings("showQuickStart");
            if (value != "") showQuickStart = Convert.ToBoolean(value);
            value = config.GetConfigSettings("updatesOption");
            if (value != "") updatesOption = value;

            presenterProfiles = new Hashtable();
            foreach (string name in config.GetConfigSettings("presenterProfiles").Split(','))
            {
                if (name == "") continue;
                PresenterProfile profile = new PresenterProfile();
                profile.profileName = name;
                profile.presenterName = config.GetConfigSettings("profile_" + name + "_name");
                profile.presenterTitle = config.GetConfigSettings("profile_" + name + "_title");
                profile.presenterOrganization = config.GetConfigSettings("profile_" + name + "_organization");
                profile.presenterEMail = config.GetConfigSettings("profile_" + name + "_email");
                profile.presenterImage = config.GetConfigSettings("profile_" + name + "_photo");
                profile.presenterLogo = config.GetConfigSettings("profile_" + name + "_logo");
                presenterProfiles[name] = profile;
            }
        }

        public bool ValidateEmail(string emailAddress)
        {
            return Regex.IsMatch(emailAddress, @"^[\w.+'-]+@[\w-]+(\.[\w-]+)+$");
        }

        /// <summary>
        /// Turns a date stored in the solution file into a DateTime, so presentations sort by it.
        /// </summary>
        public DateTime ArrangeDateIntoSystemDateFormat(string storedDate)
        {
            return DateTime.Parse(storedDate, CultureInfo.InvariantCulture);
        }

        /// <summary>The form dates are stored in, read back by ArrangeDateIntoSystemDateFormat.</summary>
        public static string DateToStore(DateTime date)
        {
            return date.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes sourceImage as a JPEG scaled to fit maxHeight by maxWidth, keeping its aspect,
        /// and returns the size it was given.
        /// </summary>
        public void ScaleImage(string sourceImage, string targetImage, int maxHeight, int maxWidth, ref double width, ref double height)
        {
            using (Stream source = File.OpenRead(sourceImage))
            using (Image original = Image.FromStream(source))
            {
                double scale = Math.Min(1.0, Math.Min((double)maxWidth / original.Width, (double)maxHeight / original.Height));
                width = Math.Max(1, (int)(original.Width * scale));
                height = Math.Max(1, (int)(original.Height * scale));
                using (Bitmap scaled = new Bitmap(original, (int)width, (int)height))
                using (Stream target = File.Create(targetImage))
                {
                    scaled.Save(target, ImageFormat.Jpeg);
                }
            }
        }

        /// <summary>Loads an image without keeping its file open.</summary>
        public static Image LoadImage(string imagePath)
        {
            using (Stream imageStream = File.OpenRead(imagePath))
            using (Image image = Image.FromStream(imageStream))
            {
                return new Bitmap(image);
            }
        }
    }
}

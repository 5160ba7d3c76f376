using System.IO;
using System.Xml;

namespace SELVARIA.AuthorPoint.Common
{
    /// <summary>
    /// The user's settings, kept as key and value pairs in one XML file in the product's
    /// application-data folder. A key that was never set reads as "".
    /// </summary>
    public class Config
    {
        private static readonly object fileLock = new object();

        private static string SettingsFile
        {
            get { return Path.Combine(SELVARIA.AuthorPoint.Lite.Common.SettingsFolder, "settings.xml"); }
        }

        public string GetConfigSettings(string key)
        {
            lock (fileLock)
            {
                XmlElement setting = FindSetting(LoadSettings(), key);
                return setting == null ? "" : setting.GetAttribute("value");
            }
        }

        public void SetConfigSettings(string key, string value)
        {
            lock (fileLock)
            {
                XmlDocument settings = LoadSettings();
                XmlElement setting = FindSetting(settings, key);
                if (setting == null)
                {
                    setting = settings.CreateElement("setting");
                    setting.SetAttribute("key", key);
                    settings.DocumentElement.AppendChild(setting);
                }
                setting.SetAttribute("value", value);
                Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
                settings.Save(SettingsFile);
            }
        }

        private static XmlDocument LoadSettings()
        {
            XmlDocument settings = new XmlDocument();
            if (File.Exists(SettingsFile)) settings.Load(SettingsFile);
            else settings.AppendChild(settings.CreateElement("settings"));
            return settings;
        }

        private static XmlElement FindSetting(XmlDocument settings, string key)
        {
            foreach (XmlElement setting in settings.DocumentElement.SelectNodes("setting"))
            {
                if (setting.GetAttribute("key") == key) return setting;
            }
            return null;
        }

        /// <summary>
        /// A text resource embedded in the calling assembly by its name, such as the add-in's ribbon
        /// markup "selriRelPPTCustomUI.xml".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetResource(string resourceName)
        {
            using (StreamReader reader = new StreamReader(System.Reflection.Assembly.GetCallingAssembly().GetManifestResourceStream(resourceName)))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>The add-in's button image of that name; the art is not shipped, so a blank placeholder.</summary>
        public static System.Drawing.Image GetAddinImage(string imageName)
        {
            return new System.Drawing.Bitmap(32, 32);
        }
    }
}

// Stand-in for the maker's PowerPoint-to-Flash converter SELVARIA.SDK07.PPT2FlashConvertor.PPT2Flash,
// a renderer that is not rebuilt here. For the PowerPoint file it is given it writes the output
// folder aP Lite reads: blank slide .swf placeholders, blank slide images, Slides.xml,
// authorPresentation.xml, PresentationInfo.xml, the conversion log and report. A .pptx/.ppsx
// package gives one slide per slide in it (with its title), any other file one slide.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace SELVARIA.SDK07.PPT2FlashConvertor
{
    public class PPT2Flash
    {
        /// <summary>How long a blank slide (one without timings) shows, in seconds.</summary>
        private const int slideSeconds = 5;

        public enum AudioQualitySettings { VeryLow, Low, High, VeryHigh }
        public delegate void SlideFlashCreated(double currentslide, double totalslides);
        public delegate void SlideProcessed(double currentslide, double totalslides, string msg);
        public event SlideFlashCreated SlideFlashCreatedEvent;
        public event SlideProcessed SlideProcessedEvent;
        /// <summary>Frames per second of the slides; totalframes counts them.</summary>
        public int FrameRate { get; set; }
        /// <summary>JPEG quality of the slide images, 0 to 100.</summary>
        public int SetImageQuality { get; set; }
        /// <summary>
        /// The presentation file of the last conversion (a Windows path); its folder, a subfolder
        /// of the target folder, holds all the output.
        /// </summary>
        public string PresentationFilePath { get; private set; }

        public bool ConvertPPT2Flash(string powerPointFile, string targetFolder, bool includeAudio, AudioQualitySettings audioQuality, object options)
        {
            return Write(powerPointFile, targetFolder, includeAudio ? "included, " + audioQuality : "excluded");
        }

        public bool ConvertPPT2Flash(string powerPointFile, string targetFolder, bool includeAudio, object options)
        {
            return Write(powerPointFile, targetFolder, includeAudio ? "included" : "excluded");
        }

        /// <summary>Writes the output folder; false when the PowerPoint file cannot be read.</summary>
        private bool Write(string powerPointFile, string targetFolder, string audio)
        {
            string[] titles;
            try
            {
                titles = ReadSlideTitles(powerPointFile);
            }
            catch (Exception)
            {
                return false;
            }
            string folder = targetFolder.TrimEnd('\\', '/') + "\\Flash";
            Directory.CreateDirectory(folder);
            string properties = "<properties><navigationonclick>true</navigationonclick><totaltime>" + titles.Length * slideSeconds
                + "</totaltime><audio>false</audio></properties>";
            string time = TimeSpan.FromSeconds(slideSeconds).ToString(@"hh\:mm\:ss");
            StringBuilder slides = new StringBuilder("<slides>"), presentation = new StringBuilder("<presentation>" + properties + "<slides>");
            StringBuilder info = new StringBuilder(presentation.ToString()), log = new StringBuilder("Converting " + powerPointFile + "\r\n");
            for (int slide = 1; slide <= titles.Length; slide++)
            {
                string name = "Slide" + slide, title = SecurityElement.Escape(titles[slide - 1]), frames = (slideSeconds * FrameRate).ToString();
                File.WriteAllBytes(folder + "\\" + name + ".swf", new byte[0]);
                if (SlideFlashCreatedEvent != null) SlideFlashCreatedEvent(slide, titles.Length);
                WriteImage(folder + "\\" + name + "-600,400.jpg", 600, 400);
                WriteImage(folder + "\\" + name + "-200,150.jpg", 200, 150);
                slides.Append("<slide id=\"" + slide + "\" url=\"" + name + ".swf\"/>");
                presentation.Append("<slide id=\"" + slide + "\"><title>" + title + "</title><notes></notes><slideimage>Images/" + name
                    + "-200,150.jpg</slideimage><fileurl>Slides/" + name + ".swf</fileurl><width>720</width><height>540</height><time>" + time
                    + "</time><totalframes>" + frames + "</totalframes></slide>");
                info.Append("<slide index=\"" + slide + "\"><title>" + title + "</title><notes></notes><totalframes>" + frames
                    + "</totalframes><transitionurl looptillnext=\"false\"></transitionurl><slidenavigation onclick=\"true\" slideadvmode=\"onclick\"/></slide>");
                log.Append(name + ": " + name + ".swf, " + name + "-600,400.jpg, " + name + "-200,150.jpg\r\n");
                if (SlideProcessedEvent != null) SlideProcessedEvent(slide, titles.Length, "Slide " + slide + " of " + titles.Length + " converted");
            }
            WriteImage(folder + "\\Slide-180_135.jpg", 180, 135);
            File.WriteAllText(folder + "\\Slides.xml", slides + "</slides>");
            File.WriteAllText(folder + "\\authorPresentation.xml", presentation + "</slides></presentation>");
            File.WriteAllText(folder + "\\PresentationInfo.xml", info + "</slides></presentation>");
            File.WriteAllText(folder + "\\conversionlog.txt", log + "Slide-180_135.jpg\r\nDone\r\n");
            File.WriteAllText(folder + "\\conversionreport.txt", "PowerPoint file: " + Path.GetFileName(powerPointFile) + "\r\nSlides: " + titles.Length
                + "\r\nAudio: " + audio + "\r\nImage quality: " + SetImageQuality + "\r\nFrame rate: " + FrameRate + "\r\n");
            PresentationFilePath = folder + "\\authorPresentation.xml";
            return true;
        }

        /// <summary>
        /// The title of each slide of a .pptx/.ppsx package ("" for a slide without a title
        /// placeholder), or one untitled slide for any other file; throws for a file it cannot read.
        /// </summary>
        private static string[] ReadSlideTitles(string powerPointFile)
        {
            using (Stream file = File.OpenRead(powerPointFile))
            {
                string extension = Path.GetExtension(powerPointFile).ToLower();
                if (extension != ".pptx" && extension != ".ppsx") return new string[] { "" };
                using (ZipArchive package = new ZipArchive(file))
                {
                    int count = 0;
                    foreach (ZipArchiveEntry entry in package.Entries)
                    {
                        if (Regex.IsMatch(entry.FullName, @"^ppt/slides/slide\d+\.xml$")) count++;
                    }
                    string[] titles = new string[count];
                    for (int slide = 1; slide <= count; slide++)
                    {
                        titles[slide - 1] = "";
                        ZipArchiveEntry entry = package.GetEntry("ppt/slides/slide" + slide + ".xml");
                        if (entry == null) continue;
                        XmlDocument slideXml = new XmlDocument();
                        using (Stream slideStream = entry.Open()) slideXml.Load(slideStream);
                        XmlNamespaceManager names = new XmlNamespaceManager(slideXml.NameTable);
                        names.AddNamespace("p", "http://schemas.openxmlformats.org/presentationml/2006/main");
                        names.AddNamespace("a", "http://schemas.openxmlformats.org/drawingml/2006/main");
                        foreach (XmlNode paragraph in slideXml.SelectNodes("//p:sp[p:nvSpPr/p:nvPr/p:ph[@type='title' or @type='ctrTitle']]/p:txBody/a:p", names))
                        {
                            titles[slide - 1] = (titles[slide - 1] + " " + paragraph.InnerText).Trim();
                        }
                    }
                    return titles;
                }
            }
        }

        /// <summary>Writes a blank (white) JPEG at SetImageQuality.</summary>
        private void WriteImage(string path, int width, int height)
        {
            ImageCodecInfo jpeg = Array.Find(ImageCodecInfo.GetImageEncoders(), delegate (ImageCodecInfo codec) { return codec.FormatID == ImageFormat.Jpeg.Guid; });
            EncoderParameters quality = new EncoderParameters(1);
            quality.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)SetImageQuality);
            using (Bitmap image = new Bitmap(width, height))
            using (Graphics graphics = Graphics.FromImage(image))
            using (Stream file = File.Create(path))
            {
                graphics.Clear(Color.White);
                image.Save(file, jpeg, quality);
            }
        }
    }
}

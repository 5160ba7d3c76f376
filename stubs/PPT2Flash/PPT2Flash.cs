// SHELL: filled by its issue.
namespace SELVARIA.SDK07.PPT2FlashConvertor
{
    public class PPT2Flash
    {
        public enum AudioQualitySettings { VeryLow, Low, High, VeryHigh }
        public delegate void SlideFlashCreated(double currentslide, double totalslides);
        public delegate void SlideProcessed(double currentslide, double totalslides, string msg);
        public event SlideFlashCreated SlideFlashCreatedEvent;
        public event SlideProcessed SlideProcessedEvent;
        public int FrameRate { get; set; }
        public int SetImageQuality { get; set; }
        public string PresentationFilePath { get; private set; }
        public bool ConvertPPT2Flash(string powerPointFile, string targetFolder, bool includeAudio, AudioQualitySettings audioQuality, object options) { return false; }
        public bool ConvertPPT2Flash(string powerPointFile, string targetFolder, bool includeAudio, object options) { return false; }
    }
}

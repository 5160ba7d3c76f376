using System.Drawing;
using System.Windows.Forms;

namespace authorPOINT
{
    /// <summary>
    /// Turns an image into the OLE picture the ribbon's loadImage callback returns, through
    /// AxHost's protected converter. Windows only: Mono's AxHost throws NotImplementedException.
    /// </summary>
    internal class PictureConverter : AxHost
    {
        private PictureConverter() : base("")
        {
        }

        public static stdole.IPictureDisp ImageToPictureDisp(Image image)
        {
            return (stdole.IPictureDisp)GetIPictureDispFromPicture(image);
        }
    }
}

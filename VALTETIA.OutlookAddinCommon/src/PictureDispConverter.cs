using System.Drawing;
using System.Windows.Forms;

namespace VALTETIA.OutlookAddinCommon
{
    /// <summary>
    /// Turns an image into the OLE picture the ribbon's getImage callbacks hand to Office.
    /// Derives from AxHost only to reach its protected picture conversion.
    /// </summary>
    internal class PictureDispConverter : AxHost
    {
        private PictureDispConverter() : base(string.Empty)
        {
        }

        public static stdole.IPictureDisp ToIPictureDisp(Image image)
        {
            return (stdole.IPictureDisp)GetIPictureDispFromPicture(image);
        }
    }
}

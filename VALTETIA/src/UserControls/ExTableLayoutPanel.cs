using System.Windows.Forms;

namespace VALTETIA.UserControls
{
    /// <summary>
    /// The button rows of the dialogs: a TableLayoutPanel that paints double buffered, so its
    /// transparent background over a gradient does not flicker on resize.
    /// </summary>
    public class ExTableLayoutPanel : TableLayoutPanel
    {
        public ExTableLayoutPanel()
        {
            this.DoubleBuffered = true;
        }
    }
}

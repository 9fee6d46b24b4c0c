using System.Drawing;
using System.Windows.Forms;

namespace VALTETIA.UserControls
{
    /// <summary>
    /// A button that can carry a drop-down menu; the owner decides on Click whether to show it.
    /// </summary>
    public class SplitButton : Button
    {
        public ContextMenuStrip SplitMenuStrip { get; set; }

        /// <summary>
        /// Opens SplitMenuStrip just below the button.
        /// </summary>
        public void ShowContextMenuStrip()
        {
            if (this.SplitMenuStrip != null)
            {
                this.SplitMenuStrip.Show(this, new Point(0, this.Height));
            }
        }
    }
}

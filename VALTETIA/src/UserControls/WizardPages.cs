using System;
using System.Windows.Forms;

namespace VALTETIA.UserControls
{
    /// <summary>
    /// The steps of a wizard: a TabControl whose page is chosen by SelectedIndex. At run time the
    /// tab headers are hidden, so only the wizard's own buttons move between pages.
    /// </summary>
    public class WizardPages : TabControl
    {
        private const int TCM_ADJUSTRECT = 0x1328;

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == TCM_ADJUSTRECT && !this.DesignMode)
            {
                m.Result = (IntPtr)1;
            }
            else
            {
                base.WndProc(ref m);
            }
        }
    }
}

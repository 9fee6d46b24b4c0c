/*
 * Lets a click on the strip in an inactive window act right away instead of being spent only on
 * activating the window.
 */
using System;
using System.Windows.Forms;

namespace VALTETIA.UserControls
{
    public class ToolStripEx : ToolStrip
    {
        private const uint WM_MOUSEACTIVATE = 33;
        private const uint MA_ACTIVATE = 1;
        private const uint MA_ACTIVATEANDEAT = 2;

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            if (m.Msg == WM_MOUSEACTIVATE && m.Result == (IntPtr)MA_ACTIVATEANDEAT)
            {
                // Activates the window without discarding the mouse message.
                m.Result = (IntPtr)MA_ACTIVATE;
            }
        }
    }
}

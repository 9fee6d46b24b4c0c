using System;
using System.Windows.Forms;

namespace VALTETIA.UserControls
{
    /// <summary>
    /// On the first click into an inactive window, the item under the mouse acts at once instead of
    /// the click only activating the window.
    /// </summary>
    public class ToolStripEx : ToolStrip
    {
        private const uint MouseActivatedWindowsMessage = 33;
        private const uint ActivateWindowKeepMouseMessage = 1;
        private const uint ActivateWindowDiscardMouseMessage = 2;

        protected override void WndProc(ref Message m)
        {
            // The base handler must run first so its default reply to the message can be checked
            // and replaced.
            base.WndProc(ref m);

            if (m.Msg == MouseActivatedWindowsMessage && m.Result == (IntPtr)ActivateWindowDiscardMouseMessage)
            {
                m.Result = (IntPtr)ActivateWindowKeepMouseMessage;
            }
        }
    }
}

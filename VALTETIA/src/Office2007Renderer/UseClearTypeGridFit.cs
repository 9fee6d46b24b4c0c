/*
 * Sets a Graphics object's text rendering hint to ClearType grid fitting for a using block and
 * restores the previous hint on Dispose.
 */
using System;
using System.Drawing;
using System.Drawing.Text;

namespace VALTETIA.Office2007Renderer
{
    public class UseClearTypeGridFit : IDisposable
    {
        private Graphics graphics;

        private TextRenderingHint oldTextRenderingHint;

        public UseClearTypeGridFit(Graphics g)
        {
            graphics = g;
            oldTextRenderingHint = graphics.TextRenderingHint;
            graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
        }

        public void Dispose()
        {
            // Disposing a second time just reapplies the same saved hint.
            graphics.TextRenderingHint = oldTextRenderingHint;
        }
    }
}

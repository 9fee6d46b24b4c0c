/*
 * Turns on anti-aliased smoothing for a Graphics object inside a using block and restores the
 * earlier mode when disposed.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace VALTETIA.Office2007Renderer
{
    public class UseAntiAlias : IDisposable
    {
        private Graphics graphics;

        private SmoothingMode oldSmoothingMode;

        public UseAntiAlias(Graphics g)
        {
            graphics = g;
            // The mode is saved before the change so that Dispose can put it back.
            oldSmoothingMode = graphics.SmoothingMode;
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
        }

        public void Dispose()
        {
            graphics.SmoothingMode = oldSmoothingMode;
        }
    }
}

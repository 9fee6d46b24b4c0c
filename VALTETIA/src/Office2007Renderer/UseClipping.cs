/*
 * Narrows a Graphics clip to its intersection with a path or region for a using block, then
 * restores the earlier clip on Dispose.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace VALTETIA.Office2007Renderer
{
    public class UseClipping : IDisposable
    {
        private Graphics graphics;

        private Region oldRegion;

        public UseClipping(Graphics g, GraphicsPath path)
        {
            graphics = g;
            // Graphics.Clip returns a copy, which this instance owns and releases in Dispose.
            oldRegion = graphics.Clip;
            Region tempRegion = oldRegion.Clone();
            tempRegion.Intersect(path);
            graphics.Clip = tempRegion;
            // Setting Clip copies the region, so the temporary one can be released at once.
            tempRegion.Dispose();
        }

        public UseClipping(Graphics g, Region region)
        {
            graphics = g;
            oldRegion = graphics.Clip;
            Region tempRegion = oldRegion.Clone();
            tempRegion.Intersect(region);
            graphics.Clip = tempRegion;
            tempRegion.Dispose();
        }

        public void Dispose()
        {
            graphics.Clip = oldRegion;
            oldRegion.Dispose();
        }
    }
}

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace VALTETIA.Office2007Renderer
{
    /// <summary>
    /// Tool strips in the Office 2007 blue look: a light-to-blue gradient background, and pressed,
    /// checked or hot buttons as rounded orange boxes. Text is drawn ClearType grid-fitted. All other
    /// parts are drawn by the professional renderer.
    /// </summary>
    public class Office2007Renderer : ToolStripProfessionalRenderer
    {
        private static readonly Color BackgroundLight = Color.FromArgb(227, 239, 255);
        private static readonly Color BackgroundDark = Color.FromArgb(173, 209, 255);
        private static readonly Color HotLight = Color.FromArgb(255, 245, 204);
        private static readonly Color HotDark = Color.FromArgb(255, 219, 117);
        private static readonly Color PressedLight = Color.FromArgb(252, 151, 61);
        private static readonly Color PressedDark = Color.FromArgb(255, 184, 94);
        private static readonly Color ButtonBorder = Color.FromArgb(194, 169, 120);
        private const int CornerRadius = 2;

        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            // Drop-down menus keep the professional renderer's background.
            if (e.ToolStrip is ToolStripDropDown)
            {
                base.OnRenderToolStripBackground(e);
                return;
            }

            // Starts at the origin because the strip draws in its own coordinates.
            Rectangle bounds = new Rectangle(Point.Empty, e.ToolStrip.Size);
            using (LinearGradientBrush brush = new LinearGradientBrush(bounds, BackgroundLight, BackgroundDark, LinearGradientMode.Vertical))
            {
                e.Graphics.FillRectangle(brush, bounds);
            }
        }

        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
            ToolStripButton button = e.Item as ToolStripButton;
            // Only a ToolStripButton can show as checked.
            bool isChecked = button != null && button.Checked;
            DrawItemBox(e.Graphics, e.Item, isChecked);
        }

        protected override void OnRenderDropDownButtonBackground(ToolStripItemRenderEventArgs e)
        {
            DrawItemBox(e.Graphics, e.Item, false);
        }

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            // ClearType grid-fit is held only around the base text drawing.
            using (new UseClearTypeGridFit(e.Graphics))
            {
                base.OnRenderItemText(e);
            }
        }

        private static void DrawItemBox(Graphics g, ToolStripItem item, bool isChecked)
        {
            // Disabled items never get a box; enabled ones get it only when pressed, hot or
            // checked.
            if (!item.Enabled || !(item.Pressed || item.Selected || isChecked))
            {
                return;
            }

            // One pixel short so the right and bottom border stay inside the item: a 24 by 22 item
            // gets a box from 0,0 to 23,21.
            Rectangle bounds = new Rectangle(0, 0, item.Width - 1, item.Height - 1);
            // Pressed or checked takes the orange gradient; hover alone takes the pale one.
            Color light = item.Pressed || isChecked ? PressedLight : HotLight;
            Color dark = item.Pressed || isChecked ? PressedDark : HotDark;

            using (GraphicsPath path = UserControls.GradiantPanel.RoundedRectangle(bounds, CornerRadius))
            using (new UseAntiAlias(g))
            {
                // The fill is clipped to the rounded path so the corners keep the strip
                // background. The border is drawn afterwards, outside the clipping block.
                using (new UseClipping(g, path))
                using (LinearGradientBrush brush = new LinearGradientBrush(bounds, light, dark, LinearGradientMode.Vertical))
                {
                    g.FillRectangle(brush, bounds);
                }
                using (Pen pen = new Pen(ButtonBorder))
                {
                    g.DrawPath(pen, path);
                }
            }
        }
    }
}

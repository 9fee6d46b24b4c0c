using System.Drawing;

namespace VALTETIA.CustomConfiguration.Configuration
{
    /// <summary>
    /// The background and foreground colours marked numbers get; Color.Empty means none.
    /// </summary>
    public class PageMarkingStyle
    {
        public Color Background { get; set; }

        public Color Foreground { get; set; }

        public PageMarkingStyle()
            : this(Color.Empty, Color.Empty)
        {
        }

        public PageMarkingStyle(Color background, Color foreground)
        {
            Background = background;
            Foreground = foreground;
        }
    }
}

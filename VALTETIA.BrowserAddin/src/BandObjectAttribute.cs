using System;
using System.Configuration.Install;

namespace VALTETIA.BrowserAddin
{
    // Specifies the *Advanced* options appearing in the InternetExplorer Manage 
    // Add-ins page for the bands supported by our package.
    // Examples of such options as: 'Show this Explorer bar menu item',
    // 'Vertical toolbar', 'Activate on Startup' etc.
    // Do not mix this Advanced options with the regular options such as 'Enable/Disable'.
    // These latter options are rendered for New-style add-ins by hard-coded IE code, 
    // using HelperStype.NotConfigurable and HelperStyle.Configurable data.
    [AttributeUsage(AttributeTargets.Class)]
    public class BandObjectAttribute : Attribute
    {
        /// <summary>
        /// Keeps the enum's default value when the parameterless constructor is used.
        /// </summary>
        public BandObjectStyle Style;

        public BandObjectAttribute()
        {
        }

        public BandObjectAttribute(BandObjectStyle style)
        {
            this.Style = style;
        }
    } 
}

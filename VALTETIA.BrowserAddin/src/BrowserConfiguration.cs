/*
 * Event data that snapshots the add-in settings: the constructor copies the enabled flag, CSS,
 * per-URL ISO overrides and blocked settings from a ConfigurationManager.
 */
using System;
namespace VALTETIA.BrowserAddin
{
    public class BrowserConfiguration : EventArgs
    {
        public Boolean Enabled { get; set; }
        public CssConfiguration Css { get; private set; }
        public IsoConfiguration IsoOverride { get; private set; }
        public BlockedConfiguration Blocked { get; set; }

        public BrowserConfiguration(ConfigurationManager src)
        {
            Enabled = src.Enabled;
            Css = src.Css;
            IsoOverride = src.IsoOverride;
            Blocked = src.Blocked;
        }

    }
}

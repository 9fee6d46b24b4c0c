using System;
using System.Drawing;
using System.Windows.Forms;

namespace VALTETIA.BrowserAddin
{
    /// <summary>
    /// Base of the add-in's Internet Explorer bands: a user control that the browser sites in its
    /// window through IObjectWithSite.
    /// </summary>
    public class BandObject : UserControl, IObjectWithSite
    {
        /// <summary>
        /// Raised once the browser has sited the band.
        /// </summary>
        public event EventHandler ExplorerAttached;

        /// <summary>
        /// The browser that sited the band.
        /// </summary>
        public SHDocVw.WebBrowser HostExplorer { get; private set; }

        /// <summary>
        /// The smallest size the band takes in the browser window.
        /// </summary>
        public Size MinSize { get; set; }

        public void SetSite(object site)
        {
            HostExplorer = site as SHDocVw.WebBrowser;
            if (HostExplorer != null && ExplorerAttached != null)
            {
                ExplorerAttached(this, EventArgs.Empty);
            }
        }

        public void GetSite(ref Guid guid, out object ppvSite)
        {
            ppvSite = HostExplorer;
        }

        /// <summary>
        /// Asks the browser to hide this band.
        /// </summary>
        public void HideBrowserBar()
        {
            object clsid = GetType().GUID.ToString("B");
            object show = false;
            object size = null;
            HostExplorer.ShowBrowserBar(ref clsid, ref show, ref size);
        }
    }
}

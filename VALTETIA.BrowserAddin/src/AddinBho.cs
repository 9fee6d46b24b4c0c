using System;
using System.Runtime.InteropServices;
using log4net;
using Microsoft.Win32;
using mshtml;
using SHDocVw;
using VALTETIA.Logging;

namespace VALTETIA.BrowserAddin
{
    /// <summary>
    /// This class represents the helper element for this addin as a whole. It implements the basic logic of the addin.
    /// </summary>
    [ComVisible(true)]
    [BandObject(BandObjectStyle.BHO)]
    [Guid("18AC984C-D2A5-4185-ACC9-AECE38F2C983")]
    public partial class AddinBho : BrowserHelperElement, IObjectWithSite
    {
        #region COM
        /// <summary>
        /// This method will be called when COM registration takes place. Forwards execution to
        /// the static AddinInstaller class.
        /// </summary>
        [ComRegisterFunction]
        public static void Register(Type t)
        {
            AddinInstaller.Register(t);
        }

        /// <summary>
        /// This method will be called when COM UNregistration takes place. Forwards execution to
        /// the static AddinInstaller class.
        /// </summary>
        [ComUnregisterFunction]
        public static void Unregister(Type t)
        {
            AddinInstaller.Unregister(t);
        }

        #endregion // COM
        private static ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        // Instance variables         
        private bool tabHasFocus = ConfigurationManager.Instance.IEVersion < 7;

        private WebBrowser webBrowser; // This is the instance of the current WebBrowser element that is active and attached.
        private WebPage page; // This is current webpage that the WebBrowser element is displaying.
        private bool documentCompleted = false; // This flag indicates whether the document downloaded.
        private bool blocked = false; // This flag indicates whether the current event is blocked by user preferences.
        private bool enabled = false; // This flag indicates whether the browser compatability is enabled by user preferences. 
        private CssConfiguration css;

        #region BrowserHelperElement implementation
        internal override int WindowId
        {
            get
            {
                if (webBrowser != null)
                    return webBrowser.HWND;

                // Zero means no WebBrowser is attached yet.
                return 0;
            }
        }

        internal override string Url
        {
            get
            {
                if (page != null)
                    return page.Url;

                // Empty rather than null, so callers can index settings and compare strings
                // without a null check.
                return string.Empty;
            }
        }

        internal override string Iso
        {
            get
            {
                if (page != null)
                    return page.IsoCode;

                return string.Empty;
            }
        }

        internal override string DefaultIso
        {
            get
            {
                if (page != null)
                    return page.DefaultIsoCode;

                return string.Empty;
            }
        }
        #endregion BrowserHelperElement implementation

        /// <summary>
        /// Constructor of the AddinBho class.
        /// </summary>
        public AddinBho()
        {
            // Initialize the logger.
            ConfigurationManager.Instance.ConfigureLogger();
            enabled = ConfigurationManager.Instance.Configuration.Enabled;
            css = ConfigurationManager.Instance.Configuration.Css;
        }

        #region IObjectWithSite implementation
        /// <summary>
        /// Retrieves the current WebBrowser element as the interface the caller asks for; throws
        /// the failure of QueryInterface when the element does not implement it.
        /// </summary>
        public void GetSite(ref Guid guid, out object ppvSite)
        {
            // The temporary IUnknown reference and the reference QueryInterface adds are both
            // released below; ppvSite holds the interface as an object.
            IntPtr ptr = Marshal.GetIUnknownForObject(webBrowser);
            IntPtr ppUnk;
            int hr = Marshal.QueryInterface(ptr, ref guid, out ppUnk);
            Marshal.Release(ptr);
            Marshal.ThrowExceptionForHR(hr);
            ppvSite = Marshal.GetObjectForIUnknown(ppUnk);
            Marshal.Release(ppUnk);
        }
        #endregion IObjectWithSite implementation

        private void OnConfigurationUpdated(object sender, BrowserConfiguration config)
        {
            // The new settings are compared against the current fields before those fields are
            // overwritten below. Reordering these steps would make refreshPage always false.
            bool updatedBlocked = config.Blocked[Url];
            // A per-site language override wins; without one the page's default language is used.
            string iso = config.IsoOverride[Url] ?? DefaultIso;
            // A change to any of the enabled flag, the block state, the language or the CSS
            // triggers a reload.
            bool refreshPage = enabled != config.Enabled || blocked != updatedBlocked || !iso.Equals(Iso) || css != config.Css;

            if (page != null)
            {
                page.IsoCode = iso;
            }

            // Update flags.
            enabled = config.Enabled;
            blocked = updatedBlocked;
            css = config.Css;

            if (refreshPage)
            {
                // Refresh the current page.
                object refresh = (int)RefreshConstants.REFRESH_COMPLETELY;
                if (webBrowser != null)
                {
                    // A failed refresh is only logged; the flags above are already updated either
                    // way.
                    try
                    {
                        webBrowser.Refresh2(ref refresh); // This will cause a re-rendering of the page.
                    }
                    catch (Exception ex)
                    {
                        logger.Warn("Failed to refresh page:", ex);
                    }
                }
            }
        }

        private bool PerformUpdate(string url)
        {
            bool performUpdate = false;
            // Just in case the configuration gets updated asynchronously
            BrowserConfiguration config = ConfigurationManager.Instance.Configuration;

            // Re-reads the block state for the tab's own URL, which can differ from the url
            // argument when that comes from a frame.
            blocked = config.Blocked[Url];
            // Both the tab's URL and the given url must be unblocked, and the addin enabled,
            // before the DOM is touched.
            if (enabled && !blocked)
            {
                performUpdate = !config.Blocked[url];
            }

            return performUpdate;
        }

        private static bool IsHtmlPage(object context, string url)
        {
            // Defaults to true, so an unexpected non-COM failure is logged but still treated as
            // HTML. Only a COMException means not HTML.
            bool isHtmlPage = true;

            try
            {
                HTMLDocument document = (HTMLDocument)((WebBrowser)context).Document;

                isHtmlPage = document != null && document.body != null;
            }
            catch (COMException)
            {
                isHtmlPage = false;
            }
            catch (Exception ex)
            {
                logger.Warn("Failed to obtain document:", ex);
            }

            /* Galdevia Wrapper for desktop is loading ASMX pages with Javascript to facilitate encrypted 
             * communication. We should make sure we never handle javascript: pages ever!
             */
            if (url != null && url.StartsWith("javascript:"))
            {
                isHtmlPage = false;
            }
            
            return isHtmlPage;
        }

        public void OnDocumentComplete(object context, ref object url)
        {
            try
            {
                if (IsHtmlPage(context, (string)url))
                {
                    // Only the attached browser's own document replaces the current page and marks
                    // the download complete. Documents from other contexts only get traversed.
                    if (webBrowser.Equals(context))
                    {
                        documentCompleted = true;
                        page = new WebPage((string)url);
                        FireUpdatedEvent(); // We have a new URL, call Updated!
                    }

                    if (PerformUpdate((string)url))
                    {
                        WebPage currentPage = page;
                        // A page built here is used for this traversal only and is not stored.
                        if (currentPage == null)
                        {
                            logger.Warn("Web Page has not been set for this site. Creating one.");
                            currentPage = new WebPage((string)url);
                        }
                         
                        new DOM(currentPage, css, (WebBrowser)context, webBrowser).TraverseDocument();
                    }
                }
            }
            catch (System.InvalidCastException)
            {
                logger.Warn(url + " is not an HTML page.");
            }
            catch (Exception ex)
            {
                logger.Error("OnDocumentComplete Failure: ", ex);
            }
        }

        /// <summary>
        /// Custom event. Downloaded HTML is returned by the specific browser instance.
        /// Used to update the current Dom.
        /// </summary>
        public void OnDownloadComplete()
        {
            try
            {
                // Ignores download events until a top-level document has completed, so no
                // traversal runs on a half-loaded page.
                if (IsHtmlPage(webBrowser, Url) && documentCompleted && PerformUpdate(Url))
                {
                    new DOM(page, css, webBrowser, webBrowser).TraverseDocument();
                }
            }
            catch (Exception ex)
            {
                logger.Error("OnDownloadComplete Failure: ", ex);
            }
        }

        /// <summary>
        /// Fires when a new HTML document is loaded. Document here refers to the url of the document.
        /// </summary>
        public void OnBeforeNavigate(object context, ref object url, ref object flags, ref object targetFrameName, ref object postData, ref object headers, ref bool cancel)
        {
            // Only a top-level navigation resets the flag, and cancel is never set, so navigation
            // is never blocked here.
            if (IsHtmlPage(context, (string)url) && webBrowser.Equals(context))
            {
                documentCompleted = false;
            }
        }

        /// <summary>
        /// Fires when a tab is opened or moved to the front. Page content or configuration
        /// may have changed since tabs last had focus, so we need to update the DOM here
        /// in case user configuration was updated without the DOM changing.
        /// </summary>
        public void OnWindowStateChange(uint windowStateFlags, uint validFlagsMask)
        {
            // Exact equality, so any extra state bit alongside INTERACTIVE counts as not focused.
            bool hasFocus = windowStateFlags == (uint)WindowState.INTERACTIVE; // Tab is open and active (focused)
            // Fires only on the transition to focused, not on every repeated interactive
            // notification.
            if (hasFocus && !tabHasFocus)
            {
                FireUpdatedEvent(); // Tab becomes active again, call Updated!
            }
            tabHasFocus = hasFocus;              
        }


        /// <summary>
        /// This event is fired when the browser host application terminates.
        /// </summary>
        private void OnQuit()
        {
            // Unregisters so the event manager stops dispatching to this instance after the host
            // quits.
            BrowserHelperEventManager.Instance.UnRegister(this);
        }
    }
}

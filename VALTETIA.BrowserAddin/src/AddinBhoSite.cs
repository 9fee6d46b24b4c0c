using SHDocVw;

namespace VALTETIA.BrowserAddin
{
    public partial class AddinBho
    {
        /// <summary>
        /// Internet Explorer hands the helper its browser when it creates it, and a null site when
        /// it lets it go.
        /// </summary>
        public void SetSite(object site)
        {
            // A non-null site attaches this helper and a null site detaches it. Every handler
            // added here must be removed on detach, because the singletons keep a reference to
            // this object as long as it stays subscribed.
            if (site != null)
            {
                webBrowser = (WebBrowser)site;
                webBrowser.DocumentComplete += new DWebBrowserEvents2_DocumentCompleteEventHandler(OnDocumentComplete);
                webBrowser.DownloadComplete += new DWebBrowserEvents2_DownloadCompleteEventHandler(OnDownloadComplete);
                webBrowser.BeforeNavigate2 += new DWebBrowserEvents2_BeforeNavigate2EventHandler(OnBeforeNavigate);
                webBrowser.WindowStateChanged += new DWebBrowserEvents2_WindowStateChangedEventHandler(OnWindowStateChange);
                webBrowser.OnQuit += new DWebBrowserEvents2_OnQuitEventHandler(OnQuit);
                ConfigurationManager.Instance.ConfigurationUpdated += OnConfigurationUpdated;
                BrowserHelperEventManager.Instance.Register(this);
            }
            else if (webBrowser != null)
            {
                // Detach undoes attach in reverse order. Removing with new delegates works because
                // delegates compare equal when their target and method match.
                BrowserHelperEventManager.Instance.UnRegister(this);
                ConfigurationManager.Instance.ConfigurationUpdated -= OnConfigurationUpdated;
                webBrowser.DocumentComplete -= new DWebBrowserEvents2_DocumentCompleteEventHandler(OnDocumentComplete);
                webBrowser.DownloadComplete -= new DWebBrowserEvents2_DownloadCompleteEventHandler(OnDownloadComplete);
                webBrowser.BeforeNavigate2 -= new DWebBrowserEvents2_BeforeNavigate2EventHandler(OnBeforeNavigate);
                webBrowser.WindowStateChanged -= new DWebBrowserEvents2_WindowStateChangedEventHandler(OnWindowStateChange);
                webBrowser.OnQuit -= new DWebBrowserEvents2_OnQuitEventHandler(OnQuit);
                // Clearing the field turns a second null site into a no-op through the else-if
                // guard.
                webBrowser = null;
            }
        }
    }
}

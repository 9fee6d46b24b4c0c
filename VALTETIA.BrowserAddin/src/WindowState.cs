namespace VALTETIA.BrowserAddin
{
    /// <summary>
    /// Window state flags of DWebBrowserEvents2.WindowStateChanged: a tab that is visible to the
    /// user (1) and enabled (2) is the interactive, focused tab.
    /// </summary>
    public enum WindowState : uint
    {
        INTERACTIVE = 3
    }
}

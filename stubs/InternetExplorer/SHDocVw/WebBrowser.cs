// Stand-in for Internet Explorer's browser control API (the SHDocVw interop assembly, Windows).
// Only the members VALTETIA.BrowserAddin uses (HWND, Document, Refresh2, ShowBrowserBar and the DWebBrowserEvents2
// events its handlers are written for), written from those callers. WebBrowserClass plays one IE
// tab: its host-side members (Navigate, SetWindowState, Quit) load a page into the in-memory
// document of the mshtml stand-in and raise the events IE raises, in IE's order.
using System;
using mshtml;

namespace SHDocVw
{
    public enum RefreshConstants
    {
        REFRESH_NORMAL = 0,
        REFRESH_COMPLETELY = 3
    }

    public delegate void DWebBrowserEvents2_BeforeNavigate2EventHandler(object pDisp, ref object URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers, ref bool Cancel);
    public delegate void DWebBrowserEvents2_DocumentCompleteEventHandler(object pDisp, ref object URL);
    public delegate void DWebBrowserEvents2_DownloadCompleteEventHandler();
    public delegate void DWebBrowserEvents2_WindowStateChangedEventHandler(uint dwWindowStateFlags, uint dwValidFlagsMask);
    public delegate void DWebBrowserEvents2_OnQuitEventHandler();

    public interface WebBrowser
    {
        int HWND { get; }
        object Document { get; }
        void Refresh2(ref object Level);
        void ShowBrowserBar(ref object pvaClsid, ref object pvarShow, ref object pvarSize);

        event DWebBrowserEvents2_BeforeNavigate2EventHandler BeforeNavigate2;
        event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete;
        event DWebBrowserEvents2_DownloadCompleteEventHandler DownloadComplete;
        event DWebBrowserEvents2_WindowStateChangedEventHandler WindowStateChanged;
        event DWebBrowserEvents2_OnQuitEventHandler OnQuit;
    }

    public class WebBrowserClass : WebBrowser
    {
        private string html;

        /// <summary>Host side: a tab in the IE window with the given window handle.</summary>
        public WebBrowserClass(int hwnd) { HWND = hwnd; }

        public int HWND { get; private set; }
        public object Document { get; private set; }
        public HTMLDocumentClass HtmlDocument { get { return (HTMLDocumentClass)Document; } }

        public event DWebBrowserEvents2_BeforeNavigate2EventHandler BeforeNavigate2;
        public event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete;
        public event DWebBrowserEvents2_DownloadCompleteEventHandler DownloadComplete;
        public event DWebBrowserEvents2_WindowStateChangedEventHandler WindowStateChanged;
        public event DWebBrowserEvents2_OnQuitEventHandler OnQuit;

        /// <summary>Host side: navigates to url, whose page is html: BeforeNavigate2, DownloadComplete,
        /// DocumentComplete. The page's change sinks hear of the changes the handlers made.</summary>
        public void Navigate(string url, string html)
        {
            object u = url, flags = 0, frame = null, post = null, headers = null;
            bool cancel = false;
            if (BeforeNavigate2 != null) BeforeNavigate2(this, ref u, ref flags, ref frame, ref post, ref headers, ref cancel);
            if (cancel) return;
            this.html = html;
            Document = new HTMLDocumentClass(url, html);
            if (DownloadComplete != null) DownloadComplete();
            if (DocumentComplete != null) DocumentComplete(this, ref u);
            HtmlDocument.FlushChanges();
        }

        /// <summary>Reloads the page from its markup. Like IE, a refresh raises DownloadComplete but
        /// not DocumentComplete.</summary>
        public void Refresh2(ref object Level)
        {
            if (Document == null) return;
            Document = new HTMLDocumentClass(HtmlDocument.Url, html);
            if (DownloadComplete != null) DownloadComplete();
            HtmlDocument.FlushChanges();
        }

        /// <summary>Host side: raised when a band asks to be shown or hidden (class id, show).</summary>
        public event Action<string, bool> BrowserBarShown;

        public void ShowBrowserBar(ref object pvaClsid, ref object pvarShow, ref object pvarSize)
        {
            if (BrowserBarShown != null) BrowserBarShown((string)pvaClsid, (bool)pvarShow);
        }

        /// <summary>Host side: the tab is brought to the front (3: visible and enabled) or sent back (0).</summary>
        public void SetWindowState(uint flags)
        {
            if (WindowStateChanged != null) WindowStateChanged(flags, 3);
        }

        /// <summary>Host side: the browser closes.</summary>
        public void Quit()
        {
            if (OnQuit != null) OnQuit();
        }
    }
}

// Stand-in for Internet Explorer's HTML document API (the mshtml interop assembly, Windows).
// Only the interfaces and members VALTETIA.BrowserAddin uses, written from those callers; the
// in-memory document behind them is in Document.cs.
using System.Collections;
using System.Runtime.InteropServices;

namespace mshtml
{
    /// <summary>
    /// Unlike the mshtml interop interfaces, which each carry ComImport and their own Guid, this
    /// interface and those below it are plain .NET interfaces. A cast to them succeeds only on a
    /// .NET object that implements them, not on a COM object from the browser.
    /// </summary>
    public interface IHTMLDOMNode
    {
        int nodeType { get; }
        string nodeName { get; }
        object childNodes { get; }
        IHTMLDOMNode parentNode { get; }
        IHTMLDOMNode firstChild { get; }
        bool hasChildNodes();
        IHTMLDOMNode insertBefore(IHTMLDOMNode newChild, object refChild);
        IHTMLDOMNode appendChild(IHTMLDOMNode newChild);
        IHTMLDOMNode removeChild(IHTMLDOMNode oldChild);
    }

    public interface IHTMLDOMTextNode
    {
        string data { get; set; }
    }

    public interface IHTMLDOMChildrenCollection : IEnumerable
    {
        int length { get; }
    }

    public interface IHTMLElementCollection : IEnumerable
    {
        int length { get; }
    }

    public interface IHTMLStyle
    {
        object fontSize { get; set; }
        string fontFamily { get; set; }
        string fontWeight { get; set; }
        object color { get; set; }
        object backgroundColor { get; set; }
        object zIndex { get; set; }
    }

    public interface IHTMLCurrentStyle
    {
        object zIndex { get; }
    }

    public interface IHTMLElement
    {
        void setAttribute(string strAttributeName, object AttributeValue, int lFlags);
        object getAttribute(string strAttributeName, int lFlags);
        string tagName { get; }
        string id { get; set; }
        string className { get; set; }
        IHTMLElement parentElement { get; }
        IHTMLStyle style { get; }
        string innerHTML { get; set; }
        string innerText { get; set; }
        string outerHTML { get; }
        void insertAdjacentText(string where, string text);
        void insertAdjacentHTML(string where, string html);
    }

    public interface IHTMLElement2
    {
        IHTMLCurrentStyle currentStyle { get; }
        /// <summary>The page calls pDisp's default member (DISPID 0) with the event object when the event fires.</summary>
        bool attachEvent(string @event, object pDisp);
    }

    public interface IHTMLElement3
    {
        string contentEditable { get; set; }
    }

    public interface IHTMLAnchorElement
    {
        string href { get; set; }
        string protocol { get; }
    }

    public interface IHTMLInputElement
    {
        string type { get; set; }
        string value { get; set; }
    }

    public interface HTMLInputElement : IHTMLInputElement, IHTMLElement
    {
    }

    public interface IHTMLHeadElement
    {
    }

    public interface IHTMLStyleSheet
    {
        string cssText { get; set; }
    }

    public interface IHTMLStyleSheetsCollection
    {
        int length { get; }
    }

    public interface IHTMLEventObj
    {
        string type { get; }
        IHTMLElement srcElement { get; }
    }

    public interface IHTMLWindow2
    {
        object execScript(string code, string language);
        IHTMLEventObj @event { get; }
    }

    public interface HTMLDocument
    {
        IHTMLElement body { get; }
        IHTMLElementCollection all { get; }
        IHTMLStyleSheetsCollection styleSheets { get; }
        IHTMLWindow2 parentWindow { get; }
        IHTMLElement createElement(string eTag);
        IHTMLDOMNode createTextNode(string text);
        IHTMLStyleSheet createStyleSheet(string bstrHref, int lIndex);
        IHTMLElementCollection getElementsByTagName(string v);
        IHTMLElement getElementById(string v);
    }

    public interface IHTMLChangeSink
    {
        void Notify();
    }

    public interface IMarkupPointer
    {
        void CurrentScope(out IHTMLElement ppElemCurrent);
    }

    public interface IMarkupServices
    {
        void CreateMarkupPointer(out IMarkupPointer ppPointer);
    }

    // The browser add-in asks the document for this interface by its IID.
    [ComVisible(true), Guid("3050F648-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMarkupContainer2
    {
        void RegisterForDirtyRange(IHTMLChangeSink pChangeSink, out uint pdwCookie);
        void GetAndClearDirtyRange(uint dwCookie, IMarkupPointer pIPointerBegin, IMarkupPointer pIPointerEnd);
    }
}

using System;
using System.Runtime.InteropServices;
using mshtml;

namespace VALTETIA.BrowserAddin
{
    /// <summary>
    /// Attaches a .NET handler to an event of an HTML element. The page calls the proxy's default
    /// member (DISPID 0) with the event object, and the proxy raises the handler with itself as
    /// sender, so the handler finds the element in HTMLElement.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class HtmlEventProxy
    {
        private readonly EventHandler eventHandler;

        public object HTMLElement { get; private set; }

        private HtmlEventProxy(object element, EventHandler handler)
        {
            HTMLElement = element;
            eventHandler = handler;
        }

        public static HtmlEventProxy Create(string eventName, object element, EventHandler handler)
        {
            HtmlEventProxy proxy = new HtmlEventProxy(element, handler);
            ((IHTMLElement2)element).attachEvent(eventName, proxy);
            return proxy;
        }

        [DispId(0)]
        public void Invoke(object eventObject)
        {
            eventHandler(this, EventArgs.Empty);
        }
    }
}

// Stand-in for Internet Explorer's HTML renderer (mshtml, Windows): a plain in-memory document
// behind the interfaces in Interfaces.cs. It parses a page, really inserts, removes and reads
// nodes, records the script it is asked to run, calls the handlers attached to an element's
// events when the host fires them, and tells its registered change sinks about markup changes
// when the host lets it (FlushChanges, as IE's message loop would after a handler returns).
// Host-side members (constructor, Url, documentElement, FireEvent, FlushChanges, Scripts) are
// not part of mshtml; the host (examples/BrowserHost, the tests) uses them to play IE.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace mshtml
{
    public abstract class HTMLDOMNodeClass : IHTMLDOMNode
    {
        internal HTMLDocumentClass document;
        internal HTMLElementClass parent;
        internal readonly List<HTMLDOMNodeClass> children = new List<HTMLDOMNodeClass>();

        public abstract int nodeType { get; }
        public abstract string nodeName { get; }
        /// <summary>
        /// In this stub childNodes is a copy taken at each call, while in IE the collection is live
        /// and follows later inserts and removals.
        /// </summary>
        public object childNodes { get { return new NodeList(children.ToArray()); } }
        public IHTMLDOMNode parentNode { get { return parent; } }
        public IHTMLDOMNode firstChild { get { return children.FirstOrDefault(); } }
        public bool hasChildNodes() { return children.Count > 0; }

        public IHTMLDOMNode insertBefore(IHTMLDOMNode newChild, object refChild)
        {
            HTMLDOMNodeClass node = (HTMLDOMNodeClass)newChild;
            if (node.parent != null) node.parent.removeChild(node);
            int index = refChild == null ? children.Count : children.IndexOf((HTMLDOMNodeClass)refChild);
            if (index < 0) throw new COMException("Invalid argument.");
            children.Insert(index, node);
            node.parent = (HTMLElementClass)this;
            document.Changed(this);
            return node;
        }

        public IHTMLDOMNode appendChild(IHTMLDOMNode newChild) { return insertBefore(newChild, null); }

        public IHTMLDOMNode removeChild(IHTMLDOMNode oldChild)
        {
            HTMLDOMNodeClass node = (HTMLDOMNodeClass)oldChild;
            if (!children.Remove(node)) throw new COMException("Invalid argument.");
            node.parent = null;
            document.Changed(this);
            return node;
        }

        internal abstract void Write(StringBuilder sb);

        internal IEnumerable<HTMLElementClass> Descendants()
        {
            foreach (HTMLElementClass child in children.OfType<HTMLElementClass>())
            {
                yield return child;
                foreach (HTMLElementClass e in child.Descendants()) yield return e;
            }
        }
    }

    public class HTMLDOMTextNodeClass : HTMLDOMNodeClass, IHTMLDOMTextNode
    {
        private string text;
        public override int nodeType { get { return 3; } }
        public override string nodeName { get { return "#text"; } }
        public string data { get { return text; } set { text = value; if (parent != null) document.Changed(parent); } }
        internal HTMLDOMTextNodeClass(HTMLDocumentClass doc, string data) { document = doc; text = data; }
        internal override void Write(StringBuilder sb)
        {
            // Only STYLE text is written raw here; text in a SCRIPT element is escaped too, while
            // IE writes script text as it stands.
            sb.Append(parent != null && parent.tagName == "STYLE" ? text : text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;"));
        }
    }

    public class HTMLElementClass : HTMLDOMNodeClass, IHTMLElement, IHTMLElement2, IHTMLElement3
    {
        /// <summary>
        /// Tags missing from this list, such as iframe, option or pre, keep their written case in
        /// this stub, whereas IE gives every HTML element an upper-case tagName.
        /// </summary>
        private static readonly string[] HtmlTags = { "html", "head", "title", "style", "script", "body", "div", "span", "p", "a", "b", "i", "em", "strong", "h1", "h2", "h3", "ul", "ol", "li", "table", "tr", "td", "th", "input", "textarea", "button", "select", "img", "br", "hr", "meta", "link", "form", "label" };
        private readonly List<KeyValuePair<string, object>> attributes = new List<KeyValuePair<string, object>>();
        private readonly Dictionary<string, List<object>> handlers = new Dictionary<string, List<object>>();
        private readonly HTMLStyleClass elementStyle = new HTMLStyleClass();

        internal HTMLElementClass(HTMLDocumentClass doc, string tag)
        {
            document = doc;
            // IE names HTML elements in upper case and keeps other tags as they were written.
            tagName = HtmlTags.Contains(tag.ToLower()) ? tag.ToUpper() : tag;
        }

        public override int nodeType { get { return 1; } }
        public override string nodeName { get { return tagName; } }
        public string tagName { get; private set; }
        public IHTMLElement parentElement { get { return parent; } }
        public IHTMLStyle style { get { return elementStyle; } }
        /// <summary>
        /// Here currentStyle is the same object as style, so it holds only inline values; IE's
        /// currentStyle also carries what style sheets and inheritance give.
        /// </summary>
        public IHTMLCurrentStyle currentStyle { get { return elementStyle; } }
        /// <summary>
        /// Without the attribute, id and className give null in this stub; IE gives an empty
        /// string.
        /// </summary>
        public string id { get { return (string)getAttribute("id", 0); } set { setAttribute("id", value, 0); } }
        public string className { get { return (string)getAttribute("class", 0); } set { setAttribute("class", value, 0); } }
        public string contentEditable { get { return (string)getAttribute("contenteditable", 0) ?? "inherit"; } set { setAttribute("contenteditable", value, 0); } }

        public object getAttribute(string strAttributeName, int lFlags)
        {
            // lFlags is ignored and names always match without regard to case; in mshtml a flag of
            // 1 asks for a case-sensitive match.
            return attributes.FirstOrDefault(a => string.Equals(a.Key, strAttributeName, StringComparison.OrdinalIgnoreCase)).Value;
        }

        public void setAttribute(string strAttributeName, object AttributeValue, int lFlags)
        {
            int index = attributes.FindIndex(a => string.Equals(a.Key, strAttributeName, StringComparison.OrdinalIgnoreCase));
            if (index >= 0) attributes[index] = new KeyValuePair<string, object>(attributes[index].Key, AttributeValue);
            else attributes.Add(new KeyValuePair<string, object>(strAttributeName, AttributeValue));
        }

        public string innerText
        {
            // Text is joined as it stands; IE's innerText also turns BR and block boundaries into
            // line breaks, which this stub does not.
            get { StringBuilder sb = new StringBuilder(); AppendText(this, sb); return sb.ToString(); }
            set { foreach (HTMLDOMNodeClass child in children.ToArray()) removeChild(child); appendChild(new HTMLDOMTextNodeClass(document, value)); }
        }

        public string innerHTML
        {
            get { StringBuilder sb = new StringBuilder(); foreach (HTMLDOMNodeClass child in children) child.Write(sb); return sb.ToString(); }
            set { foreach (HTMLDOMNodeClass child in children.ToArray()) removeChild(child); insertAdjacentHTML("beforeEnd", value); }
        }

        public string outerHTML { get { StringBuilder sb = new StringBuilder(); Write(sb); return sb.ToString(); } }

        public void insertAdjacentText(string where, string text)
        {
            InsertAdjacent(where, new HTMLDOMNodeClass[] { new HTMLDOMTextNodeClass(document, text) });
        }

        public void insertAdjacentHTML(string where, string html)
        {
            HTMLElementClass holder = new HTMLElementClass(document, "div");
            HTMLDocumentClass.Parse(html, holder);
            InsertAdjacent(where, holder.children.ToArray());
        }

        private void InsertAdjacent(string where, HTMLDOMNodeClass[] nodes)
        {
            foreach (HTMLDOMNodeClass node in nodes)
            {
                switch (where.ToLower())
                {
                    case "beforebegin": parent.insertBefore(node, this); break;
                    case "afterbegin": insertBefore(node, firstChild); break;
                    case "beforeend": appendChild(node); break;
                    case "afterend": parent.insertBefore(node, parent.children.ElementAtOrDefault(parent.children.IndexOf(this) + 1)); break;
                    default: throw new COMException("Invalid argument.");
                }
            }
        }

        public bool attachEvent(string @event, object pDisp)
        {
            string name = @event.ToLower();
            if (!handlers.ContainsKey(name)) handlers[name] = new List<object>();
            handlers[name].Add(pDisp);
            return true;
        }

        /// <summary>Host side: the user causes the event (e.g. "onmouseover", "onclick", "onchange").
        /// Each attached handler's default member (DISPID 0) is called with the event object.</summary>
        public bool FireEvent(string eventName)
        {
            List<object> list;
            // Only handlers on this element run; IE bubbles events such as onclick and onmouseover
            // up to handlers attached on the parents, which this stub does not.
            if (!handlers.TryGetValue(eventName.ToLower(), out list)) return false;
            document.window.current = new HTMLEventObjClass { type = eventName.Substring(2), srcElement = this };
            try
            {
                foreach (object handler in list.ToArray())
                {
                    MethodInfo method = handler.GetType().GetMethods().First(m => m.GetCustomAttributes(typeof(DispIdAttribute), true).Any(d => ((DispIdAttribute)d).Value == 0));
                    method.Invoke(handler, new object[] { document.window.current });
                }
            }
            finally
            {
                document.window.current = null;
            }
            return true;
        }

        private static void AppendText(HTMLDOMNodeClass node, StringBuilder sb)
        {
            foreach (HTMLDOMNodeClass child in node.children)
            {
                if (child is HTMLDOMTextNodeClass) sb.Append(((HTMLDOMTextNodeClass)child).data);
                else AppendText(child, sb);
            }
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('<').Append(tagName);
            foreach (KeyValuePair<string, object> a in attributes)
                sb.Append(' ').Append(a.Key).Append("=\"").Append(Convert.ToString(a.Value).Replace("&", "&amp;").Replace("\"", "&quot;")).Append('"');
            if (elementStyle.cssText.Length > 0) sb.Append(" style=\"").Append(elementStyle.cssText).Append('"');
            sb.Append('>');
            if (HTMLDocumentClass.VoidTags.Contains(tagName.ToLower())) return;
            foreach (HTMLDOMNodeClass child in children) child.Write(sb);
            sb.Append("</").Append(tagName).Append('>');
        }
    }

    public class HTMLAnchorElementClass : HTMLElementClass, IHTMLAnchorElement
    {
        internal HTMLAnchorElementClass(HTMLDocumentClass doc, string tag) : base(doc, tag) { }
        /// <summary>
        /// href is the attribute as written here; IE's href property gives the URL resolved against
        /// the page.
        /// </summary>
        public string href { get { return (string)getAttribute("href", 0) ?? string.Empty; } set { setAttribute("href", value, 0); } }
        public string protocol
        {
            get
            {
                Match scheme = Regex.Match(href, @"^[a-zA-Z][\w+.-]*:");
                return scheme.Success ? scheme.Value.ToLower() : Regex.Match(document.Url, @"^[a-zA-Z][\w+.-]*:").Value.ToLower();
            }
        }
    }

    public class HTMLInputElementClass : HTMLElementClass, HTMLInputElement
    {
        internal HTMLInputElementClass(HTMLDocumentClass doc, string tag) : base(doc, tag) { }
        public string type { get { return ((string)getAttribute("type", 0) ?? "text").ToLower(); } set { setAttribute("type", value, 0); } }
        /// <summary>The typed text; kept in the value attribute so the printed page shows it.</summary>
        public string value { get { return (string)getAttribute("value", 0) ?? string.Empty; } set { setAttribute("value", value, 0); } }
    }

    public class HTMLHeadElementClass : HTMLElementClass, IHTMLHeadElement
    {
        internal HTMLHeadElementClass(HTMLDocumentClass doc, string tag) : base(doc, tag) { }
    }

    public class HTMLStyleClass : IHTMLStyle, IHTMLCurrentStyle
    {
        private readonly List<KeyValuePair<string, object>> values = new List<KeyValuePair<string, object>>();

        public object fontSize { get { return Get("font-size"); } set { Set("font-size", value); } }
        public string fontFamily { get { return (string)Get("font-family"); } set { Set("font-family", value); } }
        public string fontWeight { get { return (string)Get("font-weight"); } set { Set("font-weight", value); } }
        public object color { get { return Get("color"); } set { Set("color", value); } }
        public object backgroundColor { get { return Get("background-color"); } set { Set("background-color", value); } }
        public object zIndex { get { return Get("z-index"); } set { Set("z-index", value); } }

        public string cssText
        {
            get { return string.Join("; ", values.Select(v => v.Key + ": " + v.Value)); }
            set
            {
                values.Clear();
                foreach (Match m in Regex.Matches(value ?? string.Empty, @"\s*([\w-]+)\s*:\s*([^;]*)"))
                {
                    int number;
                    Set(m.Groups[1].Value.ToLower(), int.TryParse(m.Groups[2].Value.Trim(), out number) ? (object)number : m.Groups[2].Value.Trim());
                }
            }
        }

        private object Get(string name) { return values.FirstOrDefault(v => v.Key == name).Value; }

        private void Set(string name, object value)
        {
            values.RemoveAll(v => v.Key == name);
            if (value != null && !string.Empty.Equals(value)) values.Add(new KeyValuePair<string, object>(name, value));
        }
    }

    public class HTMLStyleSheetClass : IHTMLStyleSheet
    {
        private readonly HTMLElementClass element;
        internal HTMLStyleSheetClass(HTMLElementClass styleElement) { element = styleElement; }
        public string cssText { get { return element.innerText; } set { element.innerText = value; } }
    }

    public class HTMLEventObjClass : IHTMLEventObj
    {
        public string type { get; internal set; }
        public IHTMLElement srcElement { get; internal set; }
    }

    public class HTMLWindow2Class : IHTMLWindow2
    {
        private readonly HTMLDocumentClass document;
        internal HTMLEventObjClass current;
        internal HTMLWindow2Class(HTMLDocumentClass doc) { document = doc; }

        /// <summary>Host side: every script the page was asked to run, in order.</summary>
        public List<string> Scripts { get; } = new List<string>();

        public IHTMLEventObj @event { get { return current; } }

        /// <summary>Records the script. There is no script engine; only a script that is a call "name.show('markup', z)" or
        /// "name.hide()" on an object an earlier script defined is carried out: the markup is shown in
        /// (or removed with) a layer element with that id at the end of the body. A call on an object no
        /// script defined is a script error, unless the script catches it.</summary>
        public object execScript(string code, string language)
        {
            Scripts.Add(code);
            // Only a call at the very start of the code, after an optional "try {", is recognised;
            // statements after it are recorded but not run.
            Match call = Regex.Match(code, @"^\s*(?:try\s*\{\s*)?(?<obj>\w+)\.(?<fn>show|hide)\((?:'(?<markup>(?:[^'\\]|\\.)*)'\s*,\s*(?<z>\d+))?\)");
            if (!call.Success) return null;
            string name = call.Groups["obj"].Value;
            if (!Scripts.Take(Scripts.Count - 1).Any(s => Regex.IsMatch(s, @"\b" + name + @"\s*=")))
            {
                if (code.TrimStart().StartsWith("try")) return null;
                throw new COMException("'" + name + "' is undefined");
            }
            IHTMLElement layer = document.getElementById(name);
            if (layer != null) document.body_.removeChild((IHTMLDOMNode)layer);
            if (call.Groups["fn"].Value == "show")
            {
                layer = document.createElement("div");
                layer.id = name;
                layer.style.zIndex = int.Parse(call.Groups["z"].Value);
                document.body_.appendChild((IHTMLDOMNode)layer);
                layer.innerHTML = Regex.Replace(call.Groups["markup"].Value, @"\\(.)", "$1");
            }
            return null;
        }
    }

    internal class NodeList : IHTMLDOMChildrenCollection, IHTMLElementCollection
    {
        private readonly IList nodes;
        internal NodeList(IList list) { nodes = list; }
        public int length { get { return nodes.Count; } }
        public IEnumerator GetEnumerator() { return nodes.GetEnumerator(); }
    }

    internal class StyleSheetList : IHTMLStyleSheetsCollection
    {
        internal readonly List<HTMLStyleSheetClass> sheets = new List<HTMLStyleSheetClass>();
        public int length { get { return sheets.Count; } }
    }

    internal class MarkupPointerClass : IMarkupPointer
    {
        internal IHTMLElement scope;
        public void CurrentScope(out IHTMLElement ppElemCurrent) { ppElemCurrent = scope; }
    }

    [ComVisible(true)]
    public class HTMLDocumentClass : HTMLDocument, IMarkupServices, IMarkupContainer2
    {
        internal static readonly string[] VoidTags = { "input", "img", "br", "hr", "meta", "link" };
        private static readonly Regex Token = new Regex(@"<!--.*?-->|<![^>]*>|<(?<end>/)?(?<tag>[\w:-]*)(?<attrs>(?:[^>""']|""[^""]*""|'[^']*')*?)(?<self>/)?>|(?<text>[^<]+)", RegexOptions.Singleline);
        private static readonly Regex Attribute = new Regex(@"(?<name>[^\s=/>]+)(?:\s*=\s*(?:""(?<v>[^""]*)""|'(?<v>[^']*)'|(?<v>[^\s>]+)))?");

        /// <summary>
        /// Only sheets made by createStyleSheet are listed here; STYLE and LINK elements of the
        /// loaded page are not, while IE's styleSheets includes them.
        /// </summary>
        private readonly StyleSheetList sheets = new StyleSheetList();
        private readonly Dictionary<uint, KeyValuePair<IHTMLChangeSink, List<HTMLElementClass>>> sinks = new Dictionary<uint, KeyValuePair<IHTMLChangeSink, List<HTMLElementClass>>>();
        internal readonly HTMLWindow2Class window;

        /// <summary>Host side: loads the page at url from its markup.</summary>
        public HTMLDocumentClass(string url, string html)
        {
            Url = url;
            window = new HTMLWindow2Class(this);
            HTMLElementClass holder = new HTMLElementClass(this, "div");
            Parse(html, holder);
            // A page with no HTML element is rooted at its first element here, and one with no
            // element at all throws; IE builds HTML, HEAD and BODY itself.
            documentElement = holder.children.OfType<HTMLElementClass>().First();
            documentElement.parent = null;
        }

        public string Url { get; private set; }
        public HTMLElementClass documentElement { get; private set; }
        internal HTMLElementClass body_ { get { return documentElement.Descendants().FirstOrDefault(e => e.tagName == "BODY"); } }

        public IHTMLElement body { get { return body_; } }
        public IHTMLElementCollection all { get { return new NodeList(AllElements().ToList()); } }
        public IHTMLStyleSheetsCollection styleSheets { get { return sheets; } }
        public IHTMLWindow2 parentWindow { get { return window; } }

        public IHTMLElement createElement(string eTag)
        {
            switch (eTag.ToLower())
            {
                case "a": return new HTMLAnchorElementClass(this, eTag);
                case "input": return new HTMLInputElementClass(this, eTag);
                case "head": return new HTMLHeadElementClass(this, eTag);
                default: return new HTMLElementClass(this, eTag);
            }
        }

        public IHTMLDOMNode createTextNode(string text) { return new HTMLDOMTextNodeClass(this, text); }

        public IHTMLStyleSheet createStyleSheet(string bstrHref, int lIndex)
        {
            // bstrHref and lIndex are ignored: the new STYLE always goes at the end of the head,
            // or of the root, while IE loads the href and places the sheet at lIndex.
            HTMLElementClass styleElement = (HTMLElementClass)createElement("style");
            ((HTMLElementClass)getElementsByTagName("head").Cast<object>().FirstOrDefault() ?? documentElement).appendChild(styleElement);
            HTMLStyleSheetClass sheet = new HTMLStyleSheetClass(styleElement);
            sheets.sheets.Add(sheet);
            return sheet;
        }

        public IHTMLElementCollection getElementsByTagName(string v)
        {
            return new NodeList(AllElements().Where(e => string.Equals(e.tagName, v, StringComparison.OrdinalIgnoreCase)).ToList());
        }

        public IHTMLElement getElementById(string v) { return AllElements().FirstOrDefault(e => e.id == v); }

        public void CreateMarkupPointer(out IMarkupPointer ppPointer) { ppPointer = new MarkupPointerClass(); }

        public void RegisterForDirtyRange(IHTMLChangeSink pChangeSink, out uint pdwCookie)
        {
            pdwCookie = (uint)sinks.Count + 1;
            sinks[pdwCookie] = new KeyValuePair<IHTMLChangeSink, List<HTMLElementClass>>(pChangeSink, new List<HTMLElementClass>());
        }

        /// <summary>The range runs from the first changed element to the last, in document order.</summary>
        public void GetAndClearDirtyRange(uint dwCookie, IMarkupPointer pIPointerBegin, IMarkupPointer pIPointerEnd)
        {
            List<HTMLElementClass> dirty = sinks[dwCookie].Value;
            List<HTMLElementClass> order = AllElements().Where(dirty.Contains).ToList();
            ((MarkupPointerClass)pIPointerBegin).scope = order.FirstOrDefault();
            ((MarkupPointerClass)pIPointerEnd).scope = order.LastOrDefault();
            dirty.Clear();
        }

        /// <summary>Host side: tells each change sink whose range holds changes; what is still dirty after
        /// a notification (the sinks' own edits) comes in a further one, as in IE, for at most 5 rounds.</summary>
        public void FlushChanges()
        {
            for (int round = 0; round < 5 && sinks.Values.Any(s => s.Value.Count > 0); round++)
                foreach (KeyValuePair<IHTMLChangeSink, List<HTMLElementClass>> sink in sinks.Values.ToList())
                    if (sink.Value.Count > 0) sink.Key.Notify();
        }

        /// <summary>Host side: every script the page was asked to run.</summary>
        public List<string> Scripts { get { return window.Scripts; } }

        internal void Changed(HTMLDOMNodeClass node)
        {
            HTMLDOMNodeClass root = node;
            while (root.parent != null) root = root.parent;
            if (root != documentElement) return;
            foreach (KeyValuePair<IHTMLChangeSink, List<HTMLElementClass>> sink in sinks.Values)
                if (!sink.Value.Contains(node)) sink.Value.Add((HTMLElementClass)node);
        }

        private IEnumerable<HTMLElementClass> AllElements()
        {
            return new[] { documentElement }.Concat(documentElement.Descendants());
        }

        internal static void Parse(string html, HTMLElementClass container)
        {
            HTMLElementClass current = container;
            foreach (Match m in Token.Matches(html))
            {
                if (m.Groups["text"].Success)
                {
                    // Entities are decoded and tags are parsed even inside SCRIPT and STYLE here,
                    // while IE takes the content of those elements as raw text.
                    current.children.Add(new HTMLDOMTextNodeClass(container.document, WebUtility.HtmlDecode(m.Value)) { parent = current });
                }
                else if (m.Groups["end"].Success)
                {
                    // "</>" closes the open element; otherwise the nearest open element of that name.
                    HTMLElementClass open = current;
                    while (open != container && m.Groups["tag"].Length > 0 && !string.Equals(open.tagName, m.Groups["tag"].Value, StringComparison.OrdinalIgnoreCase)) open = open.parent;
                    if (open != container) current = open.parent;
                }
                else if (m.Groups["tag"].Length > 0)
                {
                    HTMLElementClass element = (HTMLElementClass)container.document.createElement(m.Groups["tag"].Value);
                    foreach (Match a in Attribute.Matches(m.Groups["attrs"].Value))
                    {
                        string value = WebUtility.HtmlDecode(a.Groups["v"].Value);
                        if (a.Groups["name"].Value.ToLower() == "style") ((HTMLStyleClass)element.style).cssText = value;
                        else element.setAttribute(a.Groups["name"].Value, value, 0);
                    }
                    element.parent = current;
                    current.children.Add(element);
                    // Only the six VoidTags are empty here, so area, base, col or param without a
                    // slash swallow what follows, and a trailing slash closes any tag; IE ignores
                    // that slash on non-void elements.
                    if (!m.Groups["self"].Success && !VoidTags.Contains(element.tagName.ToLower())) current = element;
                }
            }
        }
    }
}

/*
 * Scans one browser document for numbers, wraps them, and then keeps the page in step as it
 * changes. The public TraverseDocument walks the whole body. On the first pass over a document it
 * inserts a marker element and registers this object with the document's markup container, so
 * later DOM edits call Notify, which reads the changed range, finds the smallest enclosing element
 * and walks only that. Each walk hands text nodes, tel links and text inputs to
 * MatchedHTMLElement. When anything was wrapped, UpdatePage adds styles, runs the page script and
 * hooks mouse-over on the wrappers, which shows the menu and hooks the call button's click to
 * start a call.
 */
using System;
using System.Collections.Generic;
using VALTETIA.Common;
using mshtml;
using System.Runtime.InteropServices;
using log4net;
using System.Reflection;

namespace VALTETIA.BrowserAddin
{
	public class DOM: IHTMLChangeSink
	{
		private WebPage currentPage = null;
		/// <summary>
		/// Notify replaces this with the browser's current document before each incremental walk;
		/// the other methods read the field rather than taking a document argument.
		/// </summary>
		private HTMLDocument document = null;

		//RFE-3071 Parent Document
		private HTMLDocument parentDocument = null;
		private CssConfiguration cssConfiguration = null;
		/// <summary>
		/// Handle returned by RegisterForDirtyRange; Notify passes it back to read and clear the
		/// range that has changed so far.
		/// </summary>
		private uint cookie;
		private IMarkupContainer2 markupContainer = null;
		private SHDocVw.WebBrowser webBrowser = null;
		private SHDocVw.WebBrowser parentWebBrowser = null;

		/// <summary>
		/// Starting z-index for the menu. UpdatePage only ever raises it to the highest z-index
		/// seen on the page, and MouseOverHandler draws the menu 100 above it.
		/// </summary>
		private int zindex = 1000;

		private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		//RFE-3071 Parent Document
		public DOM(WebPage wp, CssConfiguration css, SHDocVw.WebBrowser browser, SHDocVw.WebBrowser parentBrowser)
		{
			//RFE-3071 Parent Document
			webBrowser = browser;
			parentWebBrowser = parentBrowser;
			currentPage = wp;
			// Both documents are cast once here; Notify re-reads both from their browsers before
			// each incremental walk.
			document = (HTMLDocument)webBrowser.Document;
			//RFE-3071 Parent Document
			parentDocument = (HTMLDocument) parentWebBrowser.Document;
			cssConfiguration = css;
		}

		/// <summary>
		/// Marks the numbers of the whole document. The first pass over a document locks it and
		/// registers for its changes, so later passes over the same document do not register again.
		/// </summary>
		public void TraverseDocument()
		{
			// The marker is looked up by its id. Finding it means this document was already locked
			// and registered, so registration is skipped.
			if (document.getElementById(Constants.DOMLock) == null)
			{
				LockDom();
				StartChangeNotification();
			}

			// UpdatePage runs only when at least one node was wrapped or changed during the walk.
			if (TraverseDocument((IHTMLDOMNode)document.body))
				UpdatePage();
		}

		private void LockDom()
		{
			// The marker is created with the DOMLockID tag and given the DOMLock id, which is the
			// value TraverseDocument searches for.
			IHTMLElement lockElm = document.createElement(Constants.DOMLockID);

			lockElm.setAttribute("id", Constants.DOMLock, 0);
			// The body's parent is the root element; the marker goes before the root's first
			// child.
			IHTMLDOMNode rootNode = (IHTMLDOMNode) document.body.parentElement;

			/* Only contained HTML element is the HEAD */
			if (rootNode.hasChildNodes() && rootNode.firstChild != null)
				rootNode.insertBefore((IHTMLDOMNode) lockElm, rootNode.firstChild);
			else
				rootNode.appendChild((IHTMLDOMNode) lockElm);
		}

		private void StartChangeNotification()
		{
			try
			{
				// GetIUnknownForObject and QueryInterface each add a COM reference.
				// GetObjectForIUnknown returns a runtime wrapper that holds its own reference, so
				// both raw pointers are released right after to keep the counts balanced.
				IntPtr ptrHtmlDocument = Marshal.GetIUnknownForObject(webBrowser.Document);
				IntPtr ptrMarkupContainer;
				Guid IID_IMarkupContainer2 = new Guid("{3050F648-98B5-11CF-BB82-00AA00BDCE0B}");
				Marshal.QueryInterface(ptrHtmlDocument, ref IID_IMarkupContainer2, out ptrMarkupContainer);

				object container = Marshal.GetObjectForIUnknown(ptrMarkupContainer);
				Marshal.Release(ptrHtmlDocument);
				Marshal.Release(ptrMarkupContainer);

				markupContainer = (IMarkupContainer2)container;
				// From here the document calls Notify on this object when its markup changes. If
				// setup throws before markupContainer is set, Notify skips its work.
				markupContainer.RegisterForDirtyRange(this, out cookie);
			}
			catch (Exception ex)
			{
				logger.Error("Setup notification Error:", ex);
			}
		}

		public void Notify()
		{
			try
			{
				/* IHTMLChangeSink is a pure virtual function. Every time we notifiy that there is a change in the way
				*  we traverse the DOM, we need to update the document object to pull the latest changes in the DOM
				*  in order to traverse properly.
				*/
				HTMLDocument currentDocument = document;
				// The old document is kept in currentDocument so that the hide-menu script can
				// still run in the window of the document that earlier passes worked on.
				document = (HTMLDocument) webBrowser.Document;
				parentDocument = (HTMLDocument) parentWebBrowser.Document;

				IMarkupServices markup = webBrowser.Document as IMarkupServices;
				if (markup == null)
				{
				    logger.Error("Failed to obtain IMarkupServices object.");
				    return;
				}

				IMarkupPointer start = null;
				IMarkupPointer end = null;

				markup.CreateMarkupPointer(out start);
				markup.CreateMarkupPointer(out end);

				if ((start != null) && (end != null) && (markupContainer != null))
				{
					// Reads the range that changed since the last call and resets it, leaving
					// start and end at its edges.
					markupContainer.GetAndClearDirtyRange(cookie, start, end);

					IHTMLElement parentElement = null;
					IHTMLElement startElement = null;
					IHTMLElement endElement = null;

					/* Find the common parent element in the potentially changed section of the DOM */
					start.CurrentScope(out startElement);
					// CurrentScope gives the element that contains each pointer; endElement may be
					// null.
					end.CurrentScope(out endElement);

					/* There is only one element with changed (possibly new) nodes */
					if ((startElement == endElement) || (endElement == null))
					{
						// The wrapper tag is in ExcludedTags, so BlockedElement rejects it. The
						// second test lets a changed wrapper through so that it can be unwrapped
						// below.
						if ((BlockedElement(startElement as IHTMLDOMNode) == false) || (startElement.tagName == Constants.MatchedElementTag))
							parentElement = startElement;
					}
					else if (startElement is IHTMLHeadElement == true)
					{
						// A range that starts in the head, which is itself blocked, is narrowed to
						// its end element.
						if (BlockedElement(endElement as IHTMLDOMNode) == false)
							parentElement = endElement;
					}
					else
					{
						/* Find common ancestor to both elements that contain changes */
						List<IHTMLElement> startAncestors = new System.Collections.Generic.List<IHTMLElement>();
						List<IHTMLElement> endAncestors = new System.Collections.Generic.List<IHTMLElement>();

						for (IHTMLElement currentElement = startElement; currentElement != null; currentElement = currentElement.parentElement)
							startAncestors.Add(currentElement);

						for (IHTMLElement currentElement = endElement; currentElement != null; currentElement = currentElement.parentElement)
							endAncestors.Add(currentElement);

						// After reversing, both lists run from the root down, so the equal entries
						// form a shared prefix.
						startAncestors.Reverse();
						endAncestors.Reverse();

						int i;

						// i stops at the first depth where the two chains differ. For example,
						// [html, body, div, p1] and [html, body, div, p2] stop at i = 3, so the
						// div at index 2 becomes the common parent.
						for (i = 0; (i < Math.Min(startAncestors.Count, endAncestors.Count)) && (startAncestors[i] == endAncestors[i]); i++) ;

						/* Without a shared ancestor the whole body holds the changes */
						parentElement = (i > 0) ? startAncestors[i - 1] : document.body;
					}

					if (parentElement != null)
					{
						// A change inside an existing wrapper is handled by dissolving the wrapper
						// into plain text and re-walking its parent, so the number is matched
						// afresh.
						if (parentElement.tagName == Constants.MatchedElementTag)
							parentElement = UpdateMatchedElement(parentElement);

						/* See if the node we are looking at changed or if any new nodes were added from this node */
						if (TraverseDocument((IHTMLDOMNode)parentElement))
						{
							try
							{
								// A script failure here only logs a warning, so UpdatePage still
								// runs.
								currentDocument.parentWindow.execScript(JavaScript.HideMenu(), Constants.ScriptType);
							}
							catch (Exception e)
							{
								logger.Warn("Hide Menu Java Script Failure:", e);
							}
							UpdatePage();
						}
					}
				}
			}
			catch (Exception e)
			{
                logger.Error("Failure in Notify:", e);
			}
		}

		/* Remove any spurious nodes created by advertisements.
		 * These create problems where a phone number is overlayed with html tags that distort the phone number,
		 * so that callback doesn't work anymore
		 */
		private IHTMLElement UpdateMatchedElement(IHTMLElement elm)
		{
			// If anything below throws, the original element is returned as it is.
			IHTMLElement retVal = elm;

			try
			{
				IHTMLDOMNode node = (IHTMLDOMNode)elm;
				string text = string.Empty;

                // Only direct text children (nodeType 3) are collected. For example, a wrapper
                // holding "555-", an inserted span and "1234" yields "555-1234", and the span is
                // dropped along with the wrapper.
                foreach (IHTMLDOMNode childNode in (IHTMLDOMChildrenCollection)node.childNodes)
                {
                    if (childNode.nodeType == 3)
                        text += ((IHTMLDOMTextNode) childNode).data;
                }

				// The merged text goes in front of the wrapper before the wrapper is removed, so
				// the number stays in place as plain text.
				elm.insertAdjacentText("beforeBegin", text);

				IHTMLDOMNode parent = node.parentNode;

				parent.removeChild(node);
				// The parent is returned so that the caller re-walks the area that now holds the
				// plain text.
				retVal = parent as IHTMLElement;
			}
			catch (Exception e)
			{
				logger.Error("UpdateMatchedElement failure:", e);
			}

			return retVal;
		}

		private void UpdatePage()
		{
			// Below 31 style sheets, a new sheet holding the whole CSS configuration is added;
			// otherwise the style is applied to each wrapper element directly.
			if (document.styleSheets.length < 31)
			{
				document.createStyleSheet(string.Empty, -1).cssText = cssConfiguration.ToString();
			}
			else
			{
				foreach (IHTMLElement elm in document.getElementsByTagName(Constants.MatchedElementTag))
					cssConfiguration.UpdateStyle(elm);
			}

			try
			{
				//find max zindex so our menu doesn't get clipped
				try
				{
					// Each element's computed z-index is used when it is an int, with its inline
					// style as the fallback; values that are not ints count as 0.
					foreach (IHTMLElement2 element in document.all)
					{
						int elementZIndex = 0;
						IHTMLCurrentStyle curStyle = element.currentStyle;
						if ((curStyle != null) && (curStyle.zIndex != null) && (curStyle.zIndex is int))
						{
							elementZIndex = (int)curStyle.zIndex;
						}
						else
						{
							IHTMLElement elm = element as IHTMLElement;
							if (elm != null)
							{
								if (elm.style != null)
								{
									if ((elm.style.zIndex != null) && (elm.style.zIndex is int))
										elementZIndex = (int)elm.style.zIndex;
								}
							}
						}
						zindex = Math.Max(zindex, elementZIndex);
					}
				}
				catch (Exception e)
				{
					logger.Warn("zindex exception:", e);
				}
				// Access-denied failures here or below are logged as warnings; other exceptions
				// leave the method.
				document.parentWindow.execScript(JavaScript.Script, Constants.ScriptType);

				foreach (IHTMLElement elm in document.getElementsByTagName(Constants.MatchedElementTag))
				{
					// Handlers are attached to all wrappers in the document, not only to the ones
					// just made.
					HtmlEventProxy.Create("onmouseover", elm, MouseOverHandler);
				}
			}
			catch (System.UnauthorizedAccessException e)
			{
				logger.Warn("Update Page Unauth " + currentPage.Url + ":", e);
			}
		}

		private void MouseOverHandler(object sender, EventArgs e)
		{
			try
			{
				IHTMLElement elm = ((HtmlEventProxy)sender).HTMLElement as IHTMLElement;
				IHTMLEventObj evt = document.parentWindow.@event;
				// The number to call comes from the wrapper's attribute. Wrappers whose attribute
				// is empty, such as inputs whose value stopped matching, show no menu.
				string callElement = (string)elm.getAttribute(Constants.CallElementAttr, 0);

				if (!string.IsNullOrEmpty(callElement))
				{
					try
					{
						// The menu is drawn 100 above the highest z-index found by UpdatePage. The
						// element with the call button id is then looked up and given a click
						// handler.
						document.parentWindow.execScript(JavaScript.ShowMenu(callElement, zindex + 100), Constants.ScriptType);
						IHTMLElement callButton = document.getElementById(Constants.CallButtonID);
						if (callButton != null)
						{
							HtmlEventProxy.Create("onclick", callButton, CallButtonClickHandler);
						}
					}
					catch (System.UnauthorizedAccessException ex)
					{
						logger.Warn("MouseOver Event Unauth " + currentPage.Url + ":", ex);
					}
				}
			}
			catch (Exception ex)
			{
				logger.Error("MouseOver Event Handler Error", ex);
			}
		}

		private void CallButtonClickHandler(object sender, EventArgs e)
		{
			try
			{
				IHTMLElement elm = ((HtmlEventProxy)sender).HTMLElement as IHTMLElement;
				IHTMLEventObj evt = document.parentWindow.@event;
				// The attribute is read from the call button element itself, not from the hovered
				// wrapper.
				string callElement = (string)elm.getAttribute(Constants.CallElementAttr, 0);

				// A failure to start the call is only logged.
				CommsDispatcher.Dispatcher.MakeCallAsync(callElement);
			}
			catch (Exception ce)
			{
				logger.Error("Call Button Click Failure:", ce);
			}
		}

		private bool BlockedElement(IHTMLDOMNode currentElement)
		{
			// Null nodes count as blocked.
			bool retVal = true;

			if (currentElement != null)
			{
				// Tag names are lowercased before lookup to match the lowercase ExcludedTags
				// entries.
				retVal = Constants.ExcludedTags.Contains(currentElement.nodeName.ToLower());

				if (retVal == false && currentElement is IHTMLElement)
				{
					IHTMLElement element = (IHTMLElement)currentElement;

					retVal = Constants.ExcludedIds.Contains(element.id);
					if (retVal == false && currentElement is IHTMLElement3)
					{
						string contentEditable = (currentElement as IHTMLElement3).contentEditable;
						// A contentEditable of "true" marks the element as blocked. Any other
						// value leaves it unblocked, including values TryParse cannot read,
						// because a failed TryParse sets the result to false.
						bool.TryParse(contentEditable, out retVal);
					}
				}
			}

			return retVal;
		}

		private bool IsTelHref(IHTMLDOMNode elm)
		{
			bool retVal = false;

			if (elm is IHTMLAnchorElement)
			{
				IHTMLAnchorElement anchor = (IHTMLAnchorElement)elm;

				// IHTMLAnchorElement.protocol includes the trailing colon, so links are recognised
				// by the exact "tel:" value.
				if (anchor.protocol == "tel:")
					retVal = true;
			}

			return retVal;
		}

		private bool TraverseDocument(IHTMLDOMNode currentElement)
		{
			bool retVal = false;

			try
			{
				// nodeType 3 is a text node and 1 is an element; other node types, such as
				// comments, are ignored.
				if (currentElement.nodeType == 3)
				{
					retVal = MatchedHTMLElement.UpdateNode(currentPage, document, (IHTMLDOMTextNode)currentElement);
				}
				else if (currentElement.nodeType == 1)
				{
					/* Code to remove bad observer formated text */
						if(currentElement is HTMLInputElement)
						{
							HTMLInputElement inputNode = currentElement as HTMLInputElement;
							string newVal = string.Empty;

							if (currentElement.nodeName.Equals("TEXTAREA") ||
                                currentElement.nodeName.Equals("INPUT"))
							{
								// Wrapper markup can end up inside form values as text, and the
								// regex strips it. For example, a value "<avayaelement
								// class=x>555</avayaelement>" becomes "555".
								if (inputNode.value.Contains(Constants.MatchedElementTag))
								{
									string inputValue = inputNode.value;
									newVal = System.Text.RegularExpressions.Regex.Replace(
										inputValue, Constants.MatchedElementTagPattern, string.Empty);
									inputNode.value = newVal;
									if (currentElement.nodeName.Equals("INPUT"))
									{
										inputNode.innerHTML = newVal;
										inputNode.innerText = newVal;
									}
								}
							}
						}

					/* Only look at elements that are not blocked */
					if (BlockedElement(currentElement) == false)
					{
						// A tel link or an input is handled as a unit, and its children are not
						// walked.
						if (IsTelHref(currentElement))
							retVal =
								MatchedHTMLElement.UpdateNode(currentPage, document,
								(IHTMLAnchorElement)currentElement);
						else if (currentElement is IHTMLInputElement)
							retVal = MatchedHTMLElement.UpdateNode(currentPage, document,
								(IHTMLInputElement)currentElement, cssConfiguration);
						else
							foreach (IHTMLDOMNode node in (IHTMLDOMChildrenCollection)currentElement.childNodes)
							{
								// Children detached during the walk have no parent and are
								// skipped. retVal is OR-ed, so one change anywhere makes the whole
								// walk report true.
								if (node.parentNode != null)
									retVal |= TraverseDocument(node);
							}
					}
				}
			}
			catch (System.Exception e)
			{
				// An exception stops the walk of this subtree only; changes counted before the
				// throw are still returned.
				logger.Error("Traversing Failure:" + currentPage.Url + ":", e);
			}

			return retVal;
		}
	}
}

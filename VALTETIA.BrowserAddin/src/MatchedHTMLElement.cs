/*
 * Turns number matches from MatchedElement.FindElements into wrapper elements in the live
 * document. Text nodes are split around each match, and each match is moved into a new wrapper
 * that carries the number in an attribute. Tel links and text inputs that match exactly once are
 * wrapped whole. Every entry point returns true only when it changed the DOM, and DOM uses that to
 * decide whether to refresh the page. Wrapped inputs get an onchange handler that re-matches the
 * value and then updates or clears the wrapper's attribute and style.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using VALTETIA.Common;
using mshtml;
using log4net;
using System.Reflection;

namespace VALTETIA.BrowserAddin
{
	public static class MatchedHTMLElement
	{
		private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		private static void AddFormatedElement(string text, string callText, HTMLDocument document,
			IHTMLDOMNode node, ArrayList nodeCollection)
		{
			// The wrapper is built but not inserted; the caller places it from nodeCollection. The
			// inline font size, family and weight of the text's parent are copied so the number
			// keeps its look.
			IHTMLDOMNode galdeviaElmNode = (IHTMLDOMNode)document.createElement(Constants.MatchedElementTag);
			IHTMLElement parent = node.parentNode as IHTMLElement;
			IHTMLElement galdeviaElement = (IHTMLElement)galdeviaElmNode;

			galdeviaElement.className = Constants.MatchedElementClass;
			if (parent.style.fontSize != null)
				galdeviaElement.style.fontSize = parent.style.fontSize;
			if (parent.style.fontFamily != null)
				galdeviaElement.style.fontFamily = parent.style.fontFamily;
			if (parent.style.fontWeight != null)
				galdeviaElement.style.fontWeight = parent.style.fontWeight;
			galdeviaElement.setAttribute(Constants.CallElementAttr, callText, 0);
			galdeviaElmNode.appendChild(document.createTextNode(text));
			nodeCollection.Add(galdeviaElmNode);
		}

		public static bool UpdateNode(WebPage page, HTMLDocument document, IHTMLDOMTextNode node)
		{
			return UpdateNode(node.data, page, document, (IHTMLDOMNode)node);
		}

		private static bool UpdateNode(string searchText, WebPage page, HTMLDocument document, IHTMLDOMNode node)
		{
			bool retVal = false;
			List<MatchedElement> elementList =
				MatchedElement.FindElements(searchText, new MatchingProperties(page));

			if (elementList.Count > 0)
			{
				ArrayList nodeCollection = new ArrayList();
				int runningOffset = 0;

				foreach (MatchedElement element in elementList)
				{
					// Index points into the original text, but searchText shrinks after each
					// match, and runningOffset holds how much was cut. For example, "call 555-1234
					// or 555-9876" with matches at 5 and 17 of length 8: the first match yields
					// "call " and cuts 13 characters; the second has firstIndex 17 - 13 = 4, which
					// yields " or ". Matches must be in ascending, non-overlapping order, or
					// Substring throws.
					int firstIndex = element.Index - runningOffset;
					int lastIndex = firstIndex + element.Length;
					string firstTagText = searchText.Substring(0, firstIndex);
					string phoneNumber = searchText.Substring(firstIndex, element.Length);

					if (firstTagText.Length > 0)
						nodeCollection.Add(document.createTextNode(firstTagText));

					AddFormatedElement(phoneNumber, element.CallElement, document, node, nodeCollection);
					searchText = searchText.Remove(0, lastIndex);
					runningOffset += lastIndex;
				}

				if (searchText.Length > 0)
					nodeCollection.Add(document.createTextNode(searchText));

				IHTMLDOMNode curElement = node;

				// Each new node goes before the original text node in turn, which keeps their
				// order, and then the original is removed.
				foreach (IHTMLDOMNode newNode in nodeCollection)
					curElement.parentNode.insertBefore(newNode, curElement);

				curElement.parentNode.removeChild(curElement);
				retVal = true;
			}

			return retVal;
		}

		public static bool UpdateNode(WebPage page, HTMLDocument document, IHTMLAnchorElement elm)
		{
			bool retVal = false;

			if ((elm != null) && (elm.protocol == "tel:"))
			{
				// The protocol prefix is cut off; for example, href "tel:5551234" leaves
				// "5551234".
				string phoneNumber = elm.href.Substring(elm.protocol.Length);

				if (!string.IsNullOrEmpty(phoneNumber))
				{
					List<MatchedElement> elementList = MatchedElement.FindElements(phoneNumber, new MatchingProperties(page));

					// Only an exact single match is wrapped; the anchor is moved inside the
					// wrapper and keeps its own link.
					if (elementList.Count == 1)
					{
						IHTMLDOMNode spanNode = (IHTMLDOMNode)document.createElement(Constants.MatchedElementTag);
						IHTMLElement span = (IHTMLElement)spanNode;
						IHTMLDOMNode anchorNode = (IHTMLDOMNode)elm;

						span.setAttribute(Constants.CallElementAttr, elementList[0].CallElement, 0);
						anchorNode.parentNode.insertBefore(spanNode, anchorNode);
						anchorNode.parentNode.removeChild(anchorNode);
						spanNode.appendChild(anchorNode);
						retVal = true;
					}
				}
			}
			return retVal;
		}

		public static bool UpdateNode(WebPage page, HTMLDocument document, IHTMLInputElement elm, CssConfiguration css)
		{
			bool retVal = false;

			if ((elm != null) && !string.IsNullOrEmpty(elm.type) && elm.type.ToLower().Equals("text"))
			{
				List<MatchedElement> elementList = MatchedElement.FindElements(elm.value, new MatchingProperties(page));

				if (elementList.Count == 1)
				{
					IHTMLDOMNode spanNode = (IHTMLDOMNode)document.createElement(Constants.MatchedElementTag);
					IHTMLDOMNode inputNode = (IHTMLDOMNode)elm;

					// The inline style is saved before UpdateStyle changes it, so
					// InputChangedHandler can restore it when the value stops matching.
					SavedStyle savedStyle = new SavedStyle(((IHTMLElement)elm).style);

					inputNode.parentNode.insertBefore(spanNode, inputNode);
					inputNode.parentNode.removeChild(inputNode);
					spanNode.appendChild(inputNode);
					((IHTMLElement)spanNode).setAttribute(Constants.CallElementAttr, elementList[0].CallElement, 0);

					css.UpdateStyle(elm);

					// The closure captures page, savedStyle and css, so each input keeps its own
					// saved style.
					HtmlEventProxy.Create("onchange", elm, delegate(object sender, EventArgs e)
									{
										InputChangedHandler(sender, page, savedStyle, css);
									});

					retVal = true;
				}
			}

			return retVal;
		}

		private static void InputChangedHandler(object sender, WebPage page, SavedStyle origStyle, CssConfiguration css)
		{
			try
			{
				IHTMLInputElement input = ((HtmlEventProxy)sender).HTMLElement as IHTMLInputElement;
				IHTMLElement callElm = ((IHTMLDOMNode) input).parentNode as IHTMLElement;

				// The handler acts only while the input still sits directly inside a wrapper.
				if (callElm.tagName.Equals(Constants.MatchedElementTag))
				{
					List<MatchedElement> elementList = MatchedElement.FindElements(input.value, new MatchingProperties(page));

					if (elementList.Count == 1)
					{
						callElm.setAttribute(Constants.CallElementAttr, elementList[0].CallElement, 0);
						css.UpdateStyle(input);
					}
					else
					{
						// Clearing the attribute stops MouseOverHandler in DOM from showing the
						// menu for this input.
						callElm.setAttribute(Constants.CallElementAttr, string.Empty, 0);
						origStyle.Restore((IHTMLElement)input);
					}
				}
				else
					logger.Warn("InputChangedHandler: callElm is not a MatchedElementTag.");
			}
			catch (Exception ex)
			{
				logger.Error("InputChangedHandler Event Handler Error", ex);
			}
		}
	}
}

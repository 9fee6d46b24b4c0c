/*
 * Captures an element's inline style colour so it can be written back later with Restore. An empty
 * string stands in when the style or its colour is null.
 */
using System;
using mshtml;
namespace VALTETIA.BrowserAddin
{
    class SavedStyle
    {
        private Object Color
        { get; set; }

        public SavedStyle(IHTMLStyle style)
        {
            Color = String.Empty;
            if ((style != null) && (style.color != null))
            {
                 Color = style.color;
            }
            else
            {
                Color = String.Empty;
            }
        }

        public void Restore(IHTMLElement elm)
        {
            elm.style.color = Color;
        }
    }
}

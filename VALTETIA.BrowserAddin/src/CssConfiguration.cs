/*
 * Holds the background and foreground colours used to highlight matched page elements. The
 * constructor loads them from a registry key and PersistData writes them back, storing each colour
 * as its signed ARGB integer in text or as "Empty". ToString turns the colours into a CSS rule,
 * and the UpdateStyle overloads apply them inline to a live element. An empty colour means "leave
 * this property alone" in every output path.
 */
using System;
using System.Drawing;
using Microsoft.Win32;
using mshtml;

namespace VALTETIA.BrowserAddin
{
    /// <summary>
    ///  CSS Configuration
    /// </summary>
    public class CssConfiguration
    {
        /// <summary>
        /// The formats emit only R, G and B, so any alpha stored in the registry never reaches the
        /// page.
        /// </summary>
        private const string ColorFormat = "rgb({0}, {1}, {2})";
        private const string BackgroundColorFormat = "background-color: rgb({0}, {1}, {2});";
        private const string ForegroundColorFormat = "color:  rgb({0}, {1}, {2});";




        /// <summary>
        /// Braces are doubled because the text goes through string.Format. With a red background
        /// only, the result is "avayaelement.GaldeviaMatchedElement  { background-color: rgb(255,
        /// 0, 0); }".
        /// </summary>
        static readonly string CssElement = "avayaelement.GaldeviaMatchedElement  {{ {0} }}";

        /// <summary>
        /// Color.Empty here means no background rule is emitted or applied.
        /// </summary>
        public Color BackgroundColor { get; set; }
        public Color ForegroundColor { get; set; }

        /// <summary>
        /// Create instance from the datastore
        /// </summary>
        /// <param name="key"></param>
        public CssConfiguration(RegistryKey key)
        {
            if (null == key)
            {
                throw new ArgumentNullException("Regisry key cannot be null.");
            }
            // A missing value defaults to "Empty", so a fresh key gives no background. A value
            // stored as a non-string registry type fails the cast, and non-numeric text makes
            // Int32.Parse throw.
            String bgColor =
                (string) key.GetValue(CssRegistryElements.bgColor.ToString(), "Empty");
            // Red is stored as "-65536", the signed form of 0xFFFF0000, and FromArgb restores it
            // with full alpha.
            BackgroundColor = bgColor.Equals("Empty") ? Color.Empty : Color.FromArgb(Int32.Parse(bgColor));

            // Unlike the background, a missing foreground defaults to blue's ARGB text, not to
            // "Empty".
            String fgColor =
                (string) key.GetValue(CssRegistryElements.fgColor.ToString(), Color.Blue.ToArgb().ToString());
            ForegroundColor = fgColor.Equals("Empty") ? Color.Empty : Color.FromArgb(Int32.Parse(fgColor));
        }

        /// <summary>
        /// Write the Css Configuration element into the registry key
        /// </summary>
        /// <param name="key"></param>
        public void PersistData(RegistryKey key)
        {
            if (null == key)
            {
                throw new ArgumentNullException("Regisry key cannot be null.");
            }
            // Writes the same text forms the constructor reads, so a saved and reloaded
            // configuration keeps its colours. FromArgb always yields an unnamed colour, though.
            key.SetValue(CssRegistryElements.bgColor.ToString(),BackgroundColor.IsEmpty?"Empty": BackgroundColor.ToArgb().ToString());
            key.SetValue(CssRegistryElements.fgColor.ToString(), ForegroundColor.IsEmpty ? "Empty" : ForegroundColor.ToArgb().ToString());
        }

        #region Equality Operators

        /// <summary>
        /// Both null counts as equal, and one null as unequal. Casting to object avoids calling
        /// this operator again.
        /// </summary>
        public static bool operator ==(CssConfiguration left, CssConfiguration right)
        {
            bool leftIsNullorEmpty = (object)left==null;
            bool rightIsNullOrEmpty = (object)right==null;

            bool areEqual = false;

            if(leftIsNullorEmpty && rightIsNullOrEmpty)
            {
                areEqual = true;
            }
            else if(!leftIsNullorEmpty && !rightIsNullOrEmpty)
            {
                // Color equality also weighs whether a colour is named, so Color.Blue and the
                // FromArgb copy loaded from the registry compare unequal.
                areEqual = left.BackgroundColor == right.BackgroundColor &&
                           left.ForegroundColor == right.ForegroundColor;
            }

            return areEqual;
        }

        public static bool operator !=(CssConfiguration left, CssConfiguration right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            bool areEqual = false;
            if (obj is CssConfiguration)
            {
                // Delegates to the operator, so Equals and == always agree.
                areEqual = (this == (CssConfiguration)obj);
            }
            return areEqual;
        }

        /// <summary>
        /// XOR of the two colour hashes stays consistent with the operator, because equal colours
        /// hash equally.
        /// </summary>
        public override int GetHashCode()
        {
            return BackgroundColor.GetHashCode() ^
                   ForegroundColor.GetHashCode();
        }

        #endregion
        /// <summary>
        /// The member names are written as the registry value names, so renaming them orphans
        /// stored settings.
        /// </summary>
        private enum CssRegistryElements
        {
            bgColor,
            fgColor
        }

        /// <summary>
        /// ToString Implementation
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string myStyle = string.Empty;
            // With both colours empty, myStyle stays empty and the rule has an empty body.
            if(BackgroundColor!=Color.Empty)
            {
                myStyle+= string.Format(BackgroundColorFormat,BackgroundColor.R, BackgroundColor.G, BackgroundColor.B);
            }
            if(ForegroundColor != Color.Empty)
            {
                myStyle+=String.Format(ForegroundColorFormat, ForegroundColor.R, ForegroundColor.G, ForegroundColor.B);
            }

            return string.Format(CssElement,myStyle);
        }


        /// <summary>
        /// Apply new Css settings on the Element
        /// </summary>
        /// <param name="elm"></param>
        public void UpdateStyle(IHTMLElement elm)
        {
            if (BackgroundColor != Color.Empty)
            {
                elm.style.backgroundColor =
                    String.Format(ColorFormat, BackgroundColor.R, BackgroundColor.G, BackgroundColor.B);
            }
            if (ForegroundColor != Color.Empty)
            {
                elm.style.color = String.Format(ColorFormat, ForegroundColor.R, ForegroundColor.G,
                                                     ForegroundColor.B);
            }
        }
        /// <summary>
        /// Apply new Css settings on the InputElement
        /// </summary>
        /// <param name="inputElm"></param>
        public void UpdateStyle(IHTMLInputElement inputElm)
        {
            // Input elements get only the text colour, even when a background colour is set.
            var elm = inputElm as IHTMLElement;

            if (ForegroundColor != Color.Empty)
            {
                elm.style.color = String.Format(ColorFormat, ForegroundColor.R, ForegroundColor.G,
                                                     ForegroundColor.B);
            }
        }
    }
}

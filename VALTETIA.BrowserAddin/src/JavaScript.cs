using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using log4net;
using log4net.Core;
using System.Reflection;

namespace VALTETIA.BrowserAddin
{
    /// <summary>
    /// JavaScript generation class for browser addin.
    /// </summary>
    public static class JavaScript
    {
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Quotes are written as \' because this markup ends up inside the single-quoted string in
        /// ShowMenuScriptFormat. The placeholders are the id ({0}), an attribute name ({1}) and
        /// value ({2}), the image ({3}) and the label ({4}).
        /// </summary>
        private const string ButtonFormat = "<li onmouseover=\"this.style.backgroundColor=\\'#D3D3D3\\';this.style.color=\\'#000000\\';\"  onmouseout=\"this.style.backgroundColor=\\'#FFFFFF\\';this.style.color=\\'#000000\\';\"  style=\"cursor:default;paddingLeft:0px;list-style-type:none; padding:1px;margin:1px;clear:both;font-family: Verdana,Arial,helvetica; font-size:10pt; font-weight: normal; color: Black; vertical-align: middle;list-style-image: none; background-image:none; \"  id=\"{0}\" {1}=\"{2}\" >{3}{4}</>";
        private const string CallButtonImageFormat = "<img class=\"galdeviaBrowserAddinImage\" id=\"imgCall\" alt= \"\" src=\"{0}\" width=\"26\" height=\"26\" style=\"position:relative;vertical-align: middle;height: 26px;width: 26px;\"/>";
        /// <summary>
        /// Built once when the type initializes. For a PNG resource the result starts with
        /// "data:image/Png;base64,".
        /// </summary>
        private static readonly string CallButtonImage = string.Format(CallButtonImageFormat, ImageToBase64(Properties.Resources.call, null));

        private const string MenuFormat = "<ul style=\"margin:0px;padding:0px;\">{0}</ul>";

        /// <summary>
        /// The menu markup goes into a single-quoted JS string, and the z argument is inserted as a
        /// bare number.
        /// </summary>
        private const string ShowMenuScriptFormat = "galdeviaAddin556C73820153440BBDEDE2E56964B840.show('{0}',{1});";

        /// <summary>
        /// The try block keeps the hide call from raising a script error when the injected object
        /// is not defined on the page.
        /// </summary>
        private const string HideMenuScript = "try { galdeviaAddin556C73820153440BBDEDE2E56964B840.hide(); } catch(err){}";

        private static string script = null;

        /// <summary>
        /// Gets the complete JavaScript that the browser addin injects into the document body.
        /// </summary>
        public static string Script
        {
            get
            {
                // Double-checked locking loads the resource once. After a failed load the field
                // stays null, so callers get null and the next access retries.
                if (script == null)
                {
                    lock (scriptLock)
                    {
                        if (script == null)
                        {
                            try
                            {
                                using (StreamReader sr = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(Constants.ACEJavaScript)))
                                {
                                    script = sr.ReadToEnd();
                                    sr.Close();
                                }
                            }
                            catch (Exception ex)
                            {
                                script = null;
                                logger.Error("Failed to load Java Script:", ex);
                            }
                        }
                    }
                }

                return script;
            }
        }

        private static object scriptLock = new object();

        /// <summary>
        /// Gets the JavaScript to show the call to action menu for the given call element.
        /// </summary>
        public static string ShowMenu(string callElement, int z)
        {
            /* Encode the page text for use inside the markup and the script string literal */
            string encodedCallElement = EncodeForMarkup(callElement);

            /* Format the Call button to be used */
            string callButtonHtml = string.Format(VALTETIA.Languages.Properties.Resources.callButton, encodedCallElement).Replace("'", "&#39;");
            
            /* Get the button html */
            string btn = string.Format(ButtonFormat, Constants.CallButtonID, Constants.CallElementAttr, encodedCallElement, ConfigurationManager.Instance.IEVersion > 7 ? CallButtonImage : string.Empty, callButtonHtml);

            /* Format the whole menu */
            string menu = string.Format(MenuFormat, btn);

            /* Get the script. */
            return string.Format(ShowMenuScriptFormat, menu, z);
        }

        /// <summary>
        /// Gets the JavaScript to hide the call to action menu.
        /// </summary>
        /// <returns></returns>
        public static string HideMenu()
        {
            return HideMenuScript;
        }

        private static string EncodeForMarkup(string value)
        {
            // A null value is encoded as an empty string.
            string encoded = WebUtility.HtmlEncode(value ?? string.Empty);
            // Backslashes and line terminators would end or change the JS string literal, so they
            // become character references. For example, "a\b" becomes "a&#92;b".
            return encoded.Replace("\\", "&#92;").Replace("\r", "&#13;").Replace("\n", "&#10;").Replace("\u2028", "&#8232;").Replace("\u2029", "&#8233;");
        }

        #region Images

        private static string ImageToBase64(Image image, ImageFormat format = null)
        {
            if (image == null)
                throw new ArgumentNullException("image");

            using (MemoryStream stream = new MemoryStream())
            {
                // With no format given, the image is saved in the format it was loaded from.
                if (format == null)
                {
                    format = GetImageFormat(image);
                }

                image.Save(stream, format);
                byte[] imageBytes = stream.ToArray();

                string base64String = Convert.ToBase64String(imageBytes);
                // The ImageFormat name becomes the MIME subtype, for example "Png".
                return string.Format("data:image/{0};base64,{1}", format.ToString(), base64String);
            }
        }

        //this function was needed because we did not know which type of png we have 
        //supports 10 different image formats
        private static ImageFormat GetImageFormat(Image img)
        {
            if (img.RawFormat.Equals(ImageFormat.Jpeg))
                return ImageFormat.Jpeg;
            if (img.RawFormat.Equals(ImageFormat.Bmp))
                return ImageFormat.Bmp;
            if (img.RawFormat.Equals(ImageFormat.Png))
                return ImageFormat.Png;
            if (img.RawFormat.Equals(ImageFormat.Emf))
                return ImageFormat.Emf;
            if (img.RawFormat.Equals(ImageFormat.Exif))
                return ImageFormat.Exif;
            if (img.RawFormat.Equals(ImageFormat.Gif))
                return ImageFormat.Gif;
            if (img.RawFormat.Equals(ImageFormat.Icon))
                return ImageFormat.Icon;
            if (img.RawFormat.Equals(ImageFormat.MemoryBmp))
                return ImageFormat.MemoryBmp;
            if (img.RawFormat.Equals(ImageFormat.Tiff))
                return ImageFormat.Tiff;
            else
                return ImageFormat.Wmf;
        }

        #endregion Images
    }
}

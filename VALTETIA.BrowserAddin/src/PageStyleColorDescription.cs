using System;

using log4net;

using VALTETIA.Common;
using VALTETIA.Languages.Properties;

namespace VALTETIA.BrowserAddin
{
    // Supports getting a colour in a text form from the browsercontrol. 
    // The text is a description of the colour.
    // Supplies a colour description retrieved from the resource file.
    static class PageStyleColorDescription
    {
        /// <summary>
        /// Maps each colour level to its localized label. Any value outside None, Basic and Custom
        /// returns an empty string instead of throwing.
        /// </summary>
        public static String Description(this PageStyleColor c)
        {
            // Returned for enum values the switch does not list.
            String colourLevelDesc = String.Empty;
            switch (c)
            {
                case PageStyleColor.None:
                    {
                        colourLevelDesc = Languages.Properties.Resources.lblNoColor;
                        break;
                    }
                case PageStyleColor.Basic:
                    {
                        colourLevelDesc = Languages.Properties.Resources.lblBasicColor;
                        break;
                    }
                case PageStyleColor.Custom:
                    {
                        colourLevelDesc = Languages.Properties.Resources.lblCustomColor;
                        break;
                    }
            }

            return colourLevelDesc;
        }
    }
}

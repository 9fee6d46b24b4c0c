/*
 * Simple holder for a toolbar's URL and its current and default ISO codes, which both start as
 * "unknown". ToString produces a multi-line dump and prints a null Url as "null".
 */
using System;
namespace VALTETIA.BrowserAddin
{
    class ToolbarConfig
    {
        public String Url { get; set; }
        public String Iso { get; set; }
        public String DefaultIso { get; set; }

        public ToolbarConfig()
        {
            Url = null;
            Iso = "unknown";
            DefaultIso = "unknown";
        }

        public override String ToString()
        {
            return "Toolbar Config:" + Environment.NewLine +
                         " Url: " + (Url == null ? "null" : Url) + Environment.NewLine +
                         " Iso: " + Iso + Environment.NewLine +
                         " Def Iso: " + DefaultIso + Environment.NewLine;
        }
    }
}

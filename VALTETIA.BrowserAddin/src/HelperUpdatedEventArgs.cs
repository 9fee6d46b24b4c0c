using System;

namespace VALTETIA.BrowserAddin
{
    /// <summary>
    /// The state of a helper at the time it fired its update.
    /// </summary>
    public class HelperUpdatedEventArgs : EventArgs
    {
        public string Url { get; private set; }

        public string Iso { get; private set; }

        public string DefaultIso { get; private set; }

        public HelperUpdatedEventArgs(BrowserHelperElement element)
        {
            Url = element.Url;
            Iso = element.Iso;
            DefaultIso = element.DefaultIso;
        }
    }
}

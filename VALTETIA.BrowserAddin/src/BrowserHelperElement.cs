using System;

namespace VALTETIA.BrowserAddin
{
    /// <summary>
    /// A helper of one browser tab as the BrowserHelperEventManager keeps it: its window, the
    /// page it shows and that page's countries.
    /// </summary>
    public abstract class BrowserHelperElement
    {
        /// <summary>
        /// Tells this helper apart from the other helpers of the same window.
        /// </summary>
        internal Guid Id { get; private set; }

        internal abstract int WindowId { get; }

        internal abstract string Url { get; }

        internal abstract string Iso { get; }

        internal abstract string DefaultIso { get; }

        protected BrowserHelperElement()
        {
            Id = Guid.NewGuid();
        }

        /// <summary>
        /// Tells the toolbars of this helper's window that its page or country changed.
        /// </summary>
        protected void FireUpdatedEvent()
        {
            BrowserHelperEventManager.Instance.FireHelperUpdated(this);
        }
    }
}

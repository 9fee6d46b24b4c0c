/*
 * Per-window state held by BrowserHelperEventManager: a table of helpers keyed by id, plus an
 * event that FireHelperUpdated raises synchronously with arguments built from the given element.
 */
using System;
using System.Collections;

namespace VALTETIA.BrowserAddin
{
    public class ExplorerWindow
    {
        public delegate void HelperUpdatedEventHandler(Object sender, HelperUpdatedEventArgs e);
          
        public event HelperUpdatedEventHandler HelperUpdated;

        public Hashtable Helpers { get; private set; }

        public ExplorerWindow()
        {           
            Helpers = new Hashtable();
        }

        public HelperUpdatedEventArgs FireHelperUpdated(BrowserHelperElement element)
        {
            HelperUpdatedEventArgs args = new HelperUpdatedEventArgs(element);

            if (HelperUpdated != null)
            {
                HelperUpdated(this, args);
            }

            // The arguments are returned even when nobody is subscribed, so the caller can cache
            // them.
            return args;
        }
    }
}

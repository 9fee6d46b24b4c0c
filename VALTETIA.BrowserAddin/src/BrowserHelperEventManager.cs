/*
 * Process-wide registry, reached through Instance, that groups browser helper elements by window
 * id and routes update notifications to them. Register and AddHelperUpdatedHandler create an
 * ExplorerWindow on first use of a window id, so they may be called in either order.
 * FireHelperUpdated only raises the event for a helper id already registered in that window, and
 * it caches the resulting arguments in ActiveHelper. UnRegister drops a window once its last
 * helper is gone, and the handlers attached to that window go with it. One ReaderWriterLockSlim
 * guards the table: changes run under the write lock and firing runs under the read lock.
 */
using System;
using VALTETIA.CommsDispatcher;
using System.Threading;
using System.Collections;

namespace VALTETIA.BrowserAddin
{
    public sealed class BrowserHelperEventManager
    {  
        // ************************************************************************
        // Members associated with implementing a Singleton pattern.
        // ************************************************************************
        static readonly BrowserHelperEventManager instance = new BrowserHelperEventManager();

        public static BrowserHelperEventManager Instance
        {
            get
            {
                return instance;
            }
        }
        // ************************************************************************
    
        
        // ************************************************************************
        // Delegate methods to update the user when their is data which requires
        // the display to be updated. This data can represent both a change 
        // in an ISO, a change in button colour.
        // ************************************************************************
        private ReaderWriterLockSlim lockSlim;
        /// <summary>
        /// Keys are boxed Int32 window ids. The Hashtable indexer returns null for a missing key,
        /// and every method uses that null to mean "no window yet".
        /// </summary>
        private Hashtable explorerWindows;

        // Cache the active helper (i.e. set the arguments for a reactilvate)
        public HelperUpdatedEventArgs ActiveHelper { get; private set; }

        private BrowserHelperEventManager(){ 
            
            lockSlim = new ReaderWriterLockSlim();
            explorerWindows = new Hashtable();
        }

        /// <summary>
        /// Subscribes the handler on that window, creating an empty window if needed. A later
        /// Register for the same id then adds helpers to this same window.
        /// </summary>
        public void AddHelperUpdatedHandler(Int32 windowId, ExplorerWindow.HelperUpdatedEventHandler eventHandler)
        {
            lockSlim.EnterWriteLock();

            try
            {
                ExplorerWindow window = (ExplorerWindow)explorerWindows[windowId]; 
                if (window == null) {
                    window = new ExplorerWindow();
                    explorerWindows[windowId] = window;
                }

                window.HelperUpdated += eventHandler;
            }
            finally
            {
                lockSlim.ExitWriteLock();
            }
        }

        // ************************************************************************
        // Members associated with registering and unregistering helpers
        // for HelperUpdated events.
        // ************************************************************************
        internal void FireHelperUpdated(BrowserHelperElement element)
        {
            // Handlers run synchronously while this read lock is held. The lock uses the default
            // no-recursion policy, so a handler that calls Register, UnRegister or
            // AddHelperUpdatedHandler here would hit a LockRecursionException.
            lockSlim.EnterReadLock();
            try
            {
                ExplorerWindow window = (ExplorerWindow)explorerWindows[element.WindowId];
                    
                // A helper that is unregistered, or whose window is unknown, is ignored silently,
                // and ActiveHelper keeps its previous value.
                if (window != null && window.Helpers.Contains(element.Id)) {
               
                    ActiveHelper = window.FireHelperUpdated(element);
                }

            }
            finally
            {
                lockSlim.ExitReadLock();
            }
        }

        public void Register(BrowserHelperElement element)
        {
            lockSlim.EnterWriteLock();

            try
            {
                ExplorerWindow window = (ExplorerWindow)explorerWindows[element.WindowId];
                    
                if (window == null) {
                    window = new ExplorerWindow();
                    explorerWindows[element.WindowId] = window;
                }
                // Re-registering the same Id replaces the stored element instead of adding a
                // duplicate.
                window.Helpers[element.Id] = element;
            }
            finally
            {
                lockSlim.ExitWriteLock();
            }
        }

        public void UnRegister(BrowserHelperElement element)
        {
            lockSlim.EnterWriteLock();

            try
            {
                ExplorerWindow window = (ExplorerWindow)explorerWindows[element.WindowId];
                
                if (window != null && window.Helpers.Contains(element.Id))
                {
                    window.Helpers.Remove(element.Id);
                    // Removing the window also discards its HelperUpdated subscribers, so a new
                    // Register for this id starts without handlers.
                    if (window.Helpers.Count == 0) {
                        explorerWindows.Remove(element.WindowId);
                    }
                }
            }
            finally
            {
                lockSlim.ExitWriteLock();
            }
        }
    } 
}

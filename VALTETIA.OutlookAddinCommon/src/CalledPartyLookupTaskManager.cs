using System;
using System.Threading;
using log4net;

using O = Microsoft.Office.Interop.Outlook;
using VALTETIA.OfficeAddinCommon;
using System.Collections;
using VALTETIA.HelpLauncher;

namespace VALTETIA.OutlookAddinCommon
{
    /// <summary>
    /// Provides a wrapper class around active Inspector items. For each inspector
    /// a task looks up the called party once in the background.
    /// </summary>
    public class CalledPartyLookupTaskManager
    {
        #region Private fields
        private static ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private Hashtable tasks;
        private OutlookAddinCommon outlookAddin;
        #endregion

        #region Constructor
        /// <summary>
        /// Create an instance of CalledPartyLookupTaskManager
        /// </summary>
        /// <param name="addIn">A reference to the outlook addin used to convert an outlook object to a called party.</param>
        public CalledPartyLookupTaskManager(OutlookAddinCommon addIn)
        {
            if (addIn == null)
            {
                throw new ArgumentNullException("addIn");
            }

            // Keyed by inspector, with at most one lookup task each.
            this.tasks = new Hashtable();
            this.outlookAddin = addIn;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Create an instance of a called party look up task thats waits for a called party to be found on
        /// the supplied inspector.
        /// </summary>
        /// <param name="context">Outlook inspector item.</param>
        public void CreateTask(O.Inspector context)
        {
            // A second call for the same inspector does nothing, so the lookup runs only once.
            if (context != null && !this.tasks.Contains(context))
            {
                CalledPartyLookupTask task = new CalledPartyLookupTask(context, this.outlookAddin);
                this.tasks.Add(context, task);
            }
        }

        /// <summary>
        /// Remove and destroy the called party look task associated with the supplied inspector.
        /// </summary>
        /// <param name="context">Outlook inspector item to remove.</param>
        public void Remove(O.Inspector context)
        {
            if (context != null)
            {
                // Only drops the entry; a lookup already running for that inspector is not
                // stopped.
                this.tasks.Remove(context);
            }
        }

        /// <summary>
        /// Gets the called party instance that was resolved on the supplied inspector.
        /// </summary>
        /// <param name="context">Inspector to query for called party.</param>
        /// <returns>Instance of called party, can return null.</returns>
        public CalledParty GetCalledParty(O.Inspector context)
        {
            CalledParty result = null;

            try
            {
                //Check if we have an inspector...
                if (context != null)
                {
                    // Inspectors without a task give null rather than starting a lookup.
                    if (this.tasks.Contains(context))
                    {
                        result = ((CalledPartyLookupTask)this.tasks[context]).CalledParty;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error("GetCalledParty error:", ex);
            }

            return result;
        }
        #endregion

        #region Private classes
        /// <summary>
        /// Runs one lookup on its own thread and holds the result under a lock.
        /// </summary>
        private class CalledPartyLookupTask
        {
            #region Private fields                
            private static ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
            private CalledParty calledParty;
            private object lockObject = new object();
            private Thread thread;
            #endregion

            #region Constructor
            public CalledPartyLookupTask(O.Inspector inspector, OutlookAddinCommon addIn)
            {
                thread = new Thread(() =>
                {
                    // The lock is held for the whole lookup; the CalledParty getter joins the
                    // thread, so it waits until the lookup finishes.
                    lock (lockObject)
                    {
                        try
                        {
                            LookupCalledParty(inspector, addIn);
                        }
                        catch (Exception ex)
                        {
                            logger.Error("CalledPartyLookupTask error:", ex);
                        }
                    }
                });
                // The thread starts before the task is added to the table, so a read can follow at
                // once and then waits for the thread.
                thread.Start();
                // Yields the time slice so the new thread can start before any reader asks for the
                // result.
                Thread.Sleep(0);
            }
            #endregion

            #region Public properties
            /// <summary>
            /// Waits for the lookup to end; null when it failed or found nothing.
            /// </summary>
            public CalledParty CalledParty
            {
                get
                {
                    CalledParty cp = null;
                    thread.Join();
                    lock (lockObject)
                    {
                        cp = this.calledParty;
                    }
                    return cp;
                }
            }
            #endregion

            #region Private methods
            private void LookupCalledParty(O.Inspector inspector, OutlookAddinCommon addIn)
            {
                CalledParty cp = null;
                try
                {
                    if (inspector != null && inspector.CurrentItem != null)
                    {                        
                        cp = addIn.GetCalledPartyFromOutlookObject(inspector.CurrentItem);                        
                    }
                }
                catch (Exception ex)
                {
                    logger.Error("LookupCalledParty error:", ex);
                }
                // Set even after an exception, so a failed lookup gives null.
                this.calledParty = cp;
            }
            #endregion
        }
        #endregion
    }
}

using System;
using System.Windows.Forms;
using System.Threading;
using log4net;

using VALTETIA.Common;

namespace VALTETIA.CustomConfiguration
{
    /// <summary>
    /// A named Mutex serialising config-file reads and writes across processes.
    /// </summary>
    public class ConfigurationLock
    {
        private static ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public static String ConfigFileUpdateLock
        {
            get { return SystemUtilities.FormatMutexId("{2D2EB481-D0DB-4844-8822-FA282F520F00}"); }
        }

        public static void PerformLockedAction(String lockId, MethodInvoker method)
        {
            // Created without initial ownership; the using block disposes the handle after
            // release.
            using (Mutex lockObject = new Mutex(false, lockId))
            {
                try
                {
                    // Wait until it is safe to enter 
                    // There is a possibility that other process may terminate without releasing the mutex 
                    // because of any problem whith the process. So we need to safegaurd for 
                    // AbandonedMutexException. 
                    // If some other process has terminated withot releasing we will be owning to operation. 

                    lockObject.WaitOne(Timeout.Infinite, false);
                }
                catch (AbandonedMutexException abandonedException)
                {
                    // On AbandonedMutexException the mutex is still acquired, so the action runs
                    // and ReleaseMutex below is valid.
                    logger.Warn("Locked Action Failure:", abandonedException);
                }

                try
                {
                    method();
                }
                finally
                {
                    // Release the Mutex.
                    lockObject.ReleaseMutex();
                }
            }
        }
    }
}

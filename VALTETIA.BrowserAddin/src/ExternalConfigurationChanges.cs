using System;
using System.Threading;
using System.Reflection;

using log4net;

namespace VALTETIA.BrowserAddin
{
    // This class monitor the EventWaitHandle that is triggered by Wizard app;
    public class ExternalConfigurationChanges
    {
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static volatile ExternalConfigurationChanges instance = null;
        private static Object instLock = new Object();

        //* Set to false once the change event has been received */

        private bool performUpdate  = true;

        //*****  Delegate method to check the invoke's the 'GetExternalConfigurationChanges' method *****/
        private delegate void GetExternalConfigurationChangesDelegate();
        private GetExternalConfigurationChangesDelegate invokeGetExternalChanges;

        //***** EventWaitHandle initiated as backup option to listen for external configuration changes from the WizardApplication *****/
        private EventWaitHandle externalChangeEvent;
        
        private ExternalConfigurationChanges()
        {
            this.invokeGetExternalChanges = new GetExternalConfigurationChangesDelegate(WaitForExternalConfigurationChanges);
            // A named manual-reset event, so the setup tool and every browser process share it. It
            // stays set until Reset.
            this.externalChangeEvent = new EventWaitHandle(false, EventResetMode.ManualReset, @"Galdevia.IE.506A7AF0-14AB-47c3-997A-DD03D5B29E84");

            ConfigurationManager.Instance.ConfigurationUpdated += new ConfigurationManager.ConfigurationUpdatedEventHandler(OnConfigurationUpdated);

            // Starts the first background wait. Each completion queues the next one.
            GetExternalConfigurationChanges();
        }

        /// <summary>
        /// Double-checked creation. A failure is logged and leaves instance null, so a later Start
        /// tries again.
        /// </summary>
        public static void Start()
        {
            if (instance == null)
            {
                lock (instLock)
                {
                    if (instance == null)
                    {
                        try
                        {
                            instance = new ExternalConfigurationChanges();
                        }
                        catch (Exception e)
                        {
                            instance = null;
                            if (null != logger)
                            {
                                logger.Error("Failed to create ExternalConfigurationChanges object: " + e.ToString());
                            }
                        }
                    }
                }
            }
        }

        // call back from our own ConfigurationManager when something is changed
        private void OnConfigurationUpdated(object sender, BrowserConfiguration e)
        {
            // Our own saves also set the shared event. The flag is cleared before Set so the
            // completed wait skips reloading what was just saved.
            this.performUpdate = false;
            externalChangeEvent.Set();
        }

        /** Use the EventWaitHandle as a method of listning for external configuration changes */
        private void WaitForExternalConfigurationChanges()
        {
            // Runs on a thread-pool thread through BeginInvoke and blocks there until the event is
            // set.
            this.externalChangeEvent.WaitOne();
        }

        /** Call GetExternalConfigurationChanges to check for external changes */
        private void GetExternalConfigurationChanges()
        {
            this.invokeGetExternalChanges.BeginInvoke(new AsyncCallback(ExternalChangesNotify), null);
        }

        private void ExternalChangesNotify(IAsyncResult ar)
        {
            if (this.performUpdate)
            {
                // Reset before the reload, so the next wait blocks until the next change.
                externalChangeEvent.Reset();
                // Unsubscribed around the reload so that any ConfigurationUpdated raised by it
                // does not reach OnConfigurationUpdated and mark the change as our own.
                ConfigurationManager.Instance.ConfigurationUpdated -= new ConfigurationManager.ConfigurationUpdatedEventHandler(OnConfigurationUpdated);
                ConfigurationManager.Instance.UpdateConfiguration(ConfigurationManager.Instance.Configuration);
                ConfigurationManager.Instance.ConfigurationUpdated += new ConfigurationManager.ConfigurationUpdatedEventHandler(OnConfigurationUpdated);
            }
            else
            {
                this.performUpdate = true;
                Thread.Sleep(0);
                // A manual-reset event stays set, so without this the next WaitOne would return at
                // once.
                externalChangeEvent.Reset();
            }

            // wait for next change
            GetExternalConfigurationChanges();
        }
    }
}

/*
 * Resolves the text behind a smart tag into a CalledParty holding contact numbers and places calls
 * to them. Setting Name looks the text up through an Outlook add-in proxy loaded by reflection
 * when the host, the current process or any running process is Outlook; in Internet Explorer, text
 * with no contact found is taken as a number. Setting Number builds a party from that one number.
 * The indexer and HasContacts read the result, and MakeCall hands a contact's Uri to the comms
 * dispatcher.
 */
using System;
using System.Reflection;
using System.Diagnostics;

using VALTETIA.OfficeAddinCommon;

using log4net;

namespace VALTETIA.OfficeSmartTag
{
    public class SmartTagCalledParty
    {
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private string applicationName = string.Empty;
        private string name = string.Empty;
        private string number = string.Empty;

        private const string ProxyAssembly = "VALTETIA.OutlookAddinProxy";
        private const string ProxyClass = "VALTETIA.OutlookAddinProxy.OutlookAddin";

        /// <summary>
        /// Created on first use by AddIn; it stays null after a failed load, so the next access
        /// tries again.
        /// </summary>
        private IAddInUtilities addIn;
        private CalledParty calledParty;

        public SmartTagCalledParty(string appName)
        {
            applicationName = appName;
        }
        
        #region Private Properties

        /// <summary>
        /// A failure reading the current process name yields an empty string, which then matches
        /// neither host check.
        /// </summary>
        private static string ProcessName
        {
            get
            {
                string processName = string.Empty;
                try
                {
                    processName = Process.GetCurrentProcess().ProcessName;
                }
                catch
                {
                }
                return processName;
            }
        }

        private bool RunningInOutlook
        {
            get
            {
                return applicationName == Constants.OutlookApplication ||
                        SmartTagCalledParty.ProcessName == Constants.OutlookAssembly;
            }
        }

        private bool RunningInternetExplorer
        {
            get
            {
                return applicationName == Constants.InternetExplorerApplication ||
                        SmartTagCalledParty.ProcessName == Constants.IexploreAssembly;
            }
        }

        /// <summary>
        /// Walks every process on each read, so every Name assignment pays for a full process
        /// listing.
        /// </summary>
        private static bool OutlookRunning
        {
            get
            {
                bool rc = false;

                // enumerate all processes and look for a match against 'OUTLOOK'
                foreach (Process p in Process.GetProcesses())
                {
                    if (p.ProcessName == Constants.OutlookAssembly)
                    {
                        rc = true;
                        break;
                    }
                }
                return rc;
            }
        }

        private IAddInUtilities AddIn
        {
            get
            {
                if (addIn == null)
                {
                    try
                    {
                        Assembly assembly = Assembly.GetExecutingAssembly();
                        // The clone has only its Name replaced, so the proxy assembly is loaded
                        // with the same version, culture and public key token as this one.
                        AssemblyName asmName = (AssemblyName)assembly.GetName().Clone();

                        logger.Debug(" AddIn - GetExecutingAssembly().GetName() strongName=[" + asmName.ToString() + "]");

                        asmName.Name = ProxyAssembly;
                        if (logger.IsDebugEnabled)
                        {
                            logger.Debug("AddIn - new AssemblyName strongName.Name=[" + ProxyAssembly +
                                    "] strongName=[" + asmName.ToString() + "]");
                        }

                        Assembly proxyAssembly = Assembly.Load(asmName);

                        if (proxyAssembly != null)
                        {
                            logger.Debug("AddIn - load new Assembly a.Name=[" + proxyAssembly.GetName().Name +
                                    "] strongName=[" + proxyAssembly.GetName() + "]");
                        }

                        Type type = proxyAssembly.GetType(ProxyClass);
                        // A missing type makes CreateInstance throw, which is logged; an instance
                        // that is not an IAddInUtilities leaves addIn null.
                        addIn = Activator.CreateInstance(type) as IAddInUtilities;
                    }
                    catch (Exception e)
                    {
                        logger.Error("Addin proxy creation failure.", e);
                    }
                }
                return addIn;
            }
        }
        #endregion Private Properties

        #region Public Properties

        // we use this routine as a basis from which to obtain the number associated with the parsed name.
        public string Name
        {
            get
            {
                // A set number takes priority, so in the browser fallback the name reads back as
                // the text that was taken as a number.
                return string.IsNullOrEmpty(Number) ? name : Number;
            }

            set
            {
                // Clearing through Number leaves an empty contact list, so calledParty is reset to
                // null; a contact found below, or in the browser the text itself, fills it.
                Number = string.Empty;
                name = string.Empty;
                calledParty = null;

                if (RunningInOutlook || OutlookRunning)
                {
                    name = value;
                    calledParty = null;
                    try
                    {
                        // If AddIn is null this throws; the error is logged and calledParty stays
                        // null, which leaves the browser fallback below.
                        calledParty = AddIn.GetCalledPartyData(name);
                    }

                    catch (Exception e)
                    {
                        logger.Error("Set Name Failure:", e);
                    }
                }

                // Reached with calledParty null when the lookup did not run, failed or returned
                // null; outside Internet Explorer the party then stays empty.
                if (calledParty == null && RunningInternetExplorer)
                {
                    Number = value;
                }
            }
        }

        public string Number
        {
            get
            {
                return number;
            }
            set
            {
                // Replaces any earlier lookup: the name is cleared and a fresh CalledParty is
                // built from just this number, whose position 0 the call-assistant verb dials.
                number = value;
                name = string.Empty;
                calledParty = new CalledParty();
                calledParty.AddNumber(number);
            }
        }

        public ContactNumber this[int pos]
        {
            get
            {
                ContactNumber contact = null;
                // Returns null when no party is loaded or pos is at or past the contact count,
                // e.g. pos 3 with three contacts.
                if (calledParty != null && pos < calledParty.Contacts.Count)
                {
                    contact = calledParty.Contacts[pos];
                }
                return contact;
            }
        }

        public bool HasContacts
        {
            get
            {
                return calledParty != null && calledParty.Contacts.Count > 0;
            }
        }

        #endregion Public Properties

        public void MakeCall(int idx)
        {
            try
            {
                // An index beyond the contacts throws inside the try and is logged like a dispatch
                // failure, so no call is made.
                if (calledParty != null && calledParty.Contacts[idx] != null)
                {
                    CommsDispatcher.Dispatcher.MakeCallAsync(calledParty.Contacts[idx].Uri);
                }
            }

            catch (Exception e)
            {
                logger.Error("Make Call Failure:", e);
            }
        }
    }
}

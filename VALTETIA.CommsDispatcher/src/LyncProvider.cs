/*
 * Restricts the URI handler provider to the two add-in handler names, and only while a separately
 * named client process is also running.
 */
using System.Diagnostics;

namespace VALTETIA.CommsDispatcher
{
    internal class LyncProvider : BaseUriProvider
    {
        #region properties...

        protected override bool ProviderAvailable(string registeredProcess)
        {
            bool retValue = false;

            if (!string.IsNullOrEmpty(registeredProcess))
                {
                    // Exact, case-sensitive match; any other registered handler leaves this
                    // provider unavailable.
                    if (registeredProcess == "MocAddin" || registeredProcess == "LyncAddin")// OCS 2007 or Lync 2010/2013/2015
                    {
                        // Protect against stranded URI handler when MOC/Lync has been removed.
                        if (Process.GetProcessesByName( "communicator" ).Length != 0 )
                        {
                            // Both processes must be running: the client process checked just
                            // above and the registered add-in process.
                            retValue = base.ProviderAvailable(registeredProcess);
                        }
                    }
            }
            return retValue;
        }

        #endregion
    }
}

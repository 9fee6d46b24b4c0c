// Stand-in for the Visual Studio Tools for Office runtime's add-in base classes
// (Microsoft.Office.Tools.AddInBase, Microsoft.Office.Tools.Outlook.OutlookAddInBase), which the
// VSTO runtime supplies on Windows. Only what the add-in's start class (015 ThisAddIn) uses, plus
// the calls the runtime makes when Office loads the add-in, written from those callers.
using System;

namespace Microsoft.Office.Tools
{
    public abstract class AddInBase
    {
        /// <summary>Raised once Office has loaded the add-in.</summary>
        public event EventHandler Startup;

        /// <summary>Raised as Office unloads the add-in.</summary>
        public event EventHandler Shutdown;

        /// <summary>Office asks for an extension interface, e.g. IRibbonExtensibility.</summary>
        protected virtual object RequestService(Guid serviceGuid)
        {
            return null;
        }

        /// <summary>The object other programs get through COMAddIn.Object.</summary>
        protected virtual object RequestComAddInAutomationService()
        {
            return null;
        }

        // What the VSTO runtime calls for Office.

        public void OnStartup()
        {
            if (Startup != null)
            {
                Startup(this, EventArgs.Empty);
            }
        }

        public void OnShutdown()
        {
            if (Shutdown != null)
            {
                Shutdown(this, EventArgs.Empty);
            }
        }

        public object GetService(Guid serviceGuid)
        {
            return RequestService(serviceGuid);
        }

        public object GetAutomationObject()
        {
            return RequestComAddInAutomationService();
        }
    }
}

namespace Microsoft.Office.Tools.Outlook
{
    /// <summary>Base of an Outlook add-in; the runtime hands it the host's Application.</summary>
    public abstract class OutlookAddInBase : Microsoft.Office.Tools.AddInBase
    {
        protected OutlookAddInBase(Microsoft.Office.Interop.Outlook.Application application)
        {
            Application = application;
        }

        public Microsoft.Office.Interop.Outlook.Application Application { get; private set; }
    }
}

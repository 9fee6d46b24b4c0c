using System;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace VALTETIA.OutlookAddin
{
    /// <summary>
    /// The add-in Outlook loads (registered as VALTETIA.OutlookAddin). All of its work is done by
    /// OutlookAddinCommon; this class only forwards Office's calls to it.
    /// </summary>
    public partial class ThisAddIn : Microsoft.Office.Tools.Outlook.OutlookAddInBase
    {
        private OutlookAddinCommon.OutlookAddinCommon addin;

        public ThisAddIn(Outlook.Application application) : base(application)
        {
            addin = new OutlookAddinCommon.OutlookAddinCommon(Application);
            Startup += addin.Startup;
            Shutdown += addin.Shutdown;
        }

        protected override object RequestService(Guid serviceGuid)
        {
            return addin.RequestService(serviceGuid);
        }

        protected override object RequestComAddInAutomationService()
        {
            return addin.RequestComAddInAutomationService();
        }
    }
}

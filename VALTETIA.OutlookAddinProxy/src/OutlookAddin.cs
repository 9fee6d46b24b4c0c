using VALTETIA.OfficeAddinCommon;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace VALTETIA.OutlookAddinProxy
{
    /// <summary>
    /// What the smart tags load (011 SmartTagCalledParty) to look names up in Outlook: reaches the
    /// running Outlook's add-in through its automation object (RequestComAddInAutomationService).
    /// </summary>
    public class OutlookAddin : IAddInUtilities
    {
        public CalledParty GetCalledPartyData(string name)
        {
            object addInName = Constants.OutlookAddinName;
            Outlook.Application outlook = new Outlook.ApplicationClass();
            IAddInUtilities addIn = (IAddInUtilities)outlook.COMAddIns.Item(ref addInName).Object;
            return addIn.GetCalledPartyData(name);
        }
    }
}

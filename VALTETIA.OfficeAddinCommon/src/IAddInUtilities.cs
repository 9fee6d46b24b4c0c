using System.Runtime.InteropServices;

namespace VALTETIA.OfficeAddinCommon
{
    /// <summary>
    /// What the Outlook add-in offers the other Office add-ins (the smart tag): the called party
    /// behind a display name.
    /// </summary>
    [ComVisible(true)]
    public interface IAddInUtilities
    {
        CalledParty GetCalledPartyData(string name);
    }
}

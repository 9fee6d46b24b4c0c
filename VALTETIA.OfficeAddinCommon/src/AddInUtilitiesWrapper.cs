using System.Runtime.InteropServices;

namespace VALTETIA.OfficeAddinCommon
{
    /// <summary>
    /// The COM-visible object the Outlook add-in hands out as its automation service; it forwards
    /// to the implementation the add-in sets.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class AddInUtilitiesWrapper : IAddInUtilities
    {
        public IAddInUtilities Implementation { get; set; }

        public CalledParty GetCalledPartyData(string name)
        {
            return Implementation.GetCalledPartyData(name);
        }
    }
}

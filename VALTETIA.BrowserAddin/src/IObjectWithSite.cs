using System;
using System.Runtime.InteropServices;

namespace VALTETIA.BrowserAddin
{
    /// <summary>
    /// The COM interface through which Internet Explorer hands its add-ins (helper objects and
    /// bands) their site, and takes it back with a null site when it lets them go.
    /// </summary>
    [ComVisible(true)]
    [Guid("FC4801A3-2BA9-11CF-A229-00AA003D7352")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IObjectWithSite
    {
        void SetSite(object site);

        void GetSite(ref Guid guid, out object ppvSite);
    }
}

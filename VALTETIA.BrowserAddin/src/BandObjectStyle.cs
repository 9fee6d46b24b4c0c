using System;

namespace VALTETIA.BrowserAddin
{
    /// <summary>
    /// What an add-in class is to Internet Explorer (see BandObjectAttribute); AddinInstaller
    /// writes the registration each flag needs.
    /// </summary>
    [Flags]
    public enum BandObjectStyle : uint
    {
        BHO = 1,
        Horizontal = 2,
        ExplorerToolbar = 4
    }
}

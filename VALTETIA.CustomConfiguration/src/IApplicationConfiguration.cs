using System;

namespace VALTETIA.CustomConfiguration
{
    /// <summary>
    /// The registry keys of the application whose settings ApplicationConfiguration gives.
    /// </summary>
    public interface IApplicationConfiguration
    {
        /// <summary>The application's key under HKEY_LOCAL_MACHINE.</summary>
        String ApplicationConfigurationKey { get; }

        /// <summary>The application's key under HKEY_CURRENT_USER.</summary>
        String ApplicationUserDataKey { get; }
    }
}

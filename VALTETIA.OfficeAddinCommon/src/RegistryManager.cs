using VALTETIA.Common;
using Microsoft.Win32;

namespace VALTETIA.OfficeAddinCommon
{
	internal static class RegistryManager
	{
		/// <summary>
		/// Gets a value from local machine.
		/// </summary>
		/// <param name="elm">Name of registry element.</param>
		/// <param name="def">Default value in case the element doesn't exist.</param>
		/// <returns>Value either defined in registry or default value.</returns>
		internal static object GetRegistryData(this ApplicationData.RegistryElement elm, object def)
		{
			// OpenSubKey returns null when the key is absent, so a missing add-in key makes the
			// next line throw instead of returning the default.
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ApplicationData.OfficeAddin.Registry))
			{
				// The default is returned only when the key exists but the named value does not.
				return key.GetValue(elm.ToString(), def);
			}
		}

		/// <summary>
		/// Sets the data under the given value.
		/// </summary>
		/// <param name="elm">Name of registry element.</param>
		/// <param name="val">value to set</param>
		internal static void SetRegistryData(this ApplicationData.RegistryElement elm, object val)
		{
			// Opened writable under HKEY_LOCAL_MACHINE, which usually needs administrative rights;
			// a missing key yields null here.
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ApplicationData.OfficeAddin.Registry, true))
			{
				key.SetValue(elm.ToString(), val);
			}
		}
	}
}

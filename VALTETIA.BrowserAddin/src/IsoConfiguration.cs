using System.Collections.Generic;
using Microsoft.Win32;

namespace VALTETIA.BrowserAddin
{
    /// <summary>
    /// The country the user chose for the pages of a host: one value (host = ISO code) per host
    /// under the IsoOverrideHost key.
    /// </summary>
    public class IsoConfiguration
    {
        private readonly Dictionary<string, string> overrides = new Dictionary<string, string>();

        /// <summary>
        /// Create instance from the datastore
        /// </summary>
        public IsoConfiguration(RegistryKey key)
        {
            foreach (string host in key.GetValueNames())
            {
                overrides[host] = (string)key.GetValue(host);
            }
        }

        /// <summary>
        /// Write the overrides into the registry key
        /// </summary>
        public void PersistData(RegistryKey key)
        {
            foreach (string name in key.GetValueNames())
            {
                if (!overrides.ContainsKey(name))
                {
                    key.DeleteValue(name, false);
                }
            }
            foreach (KeyValuePair<string, string> entry in overrides)
            {
                key.SetValue(entry.Key, entry.Value);
            }
        }

        /// <summary>
        /// The country chosen for the page at url, null when there is none. Setting an empty
        /// code removes the choice.
        /// </summary>
        public string this[string url]
        {
            get
            {
                string iso;
                string host = BlockedConfiguration.HostOf(url);
                return host != null && overrides.TryGetValue(host, out iso) ? iso : null;
            }
            set
            {
                string host = BlockedConfiguration.HostOf(url);
                if (host == null)
                {
                    return;
                }
                if (string.IsNullOrEmpty(value))
                {
                    overrides.Remove(host);
                }
                else
                {
                    overrides[host] = value;
                }
            }
        }
    }
}

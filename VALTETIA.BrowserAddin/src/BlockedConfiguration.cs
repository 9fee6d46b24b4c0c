using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace VALTETIA.BrowserAddin
{
    /// <summary>
    /// The hosts whose pages the add-in leaves alone: one value per host under the BlockedHost
    /// key, plus the hosts in Constants.BlockedPages, which are always blocked.
    /// </summary>
    public class BlockedConfiguration
    {
        private readonly List<string> hosts = new List<string>();

        /// <summary>
        /// Create instance from the datastore
        /// </summary>
        public BlockedConfiguration(RegistryKey key)
        {
            hosts.AddRange(key.GetValueNames());
        }

        /// <summary>
        /// Write the blocked hosts into the registry key
        /// </summary>
        public void PersistData(RegistryKey key)
        {
            foreach (string name in key.GetValueNames())
            {
                if (!hosts.Contains(name))
                {
                    key.DeleteValue(name, false);
                }
            }
            foreach (string host in hosts)
            {
                key.SetValue(host, bool.TrueString);
            }
        }

        /// <summary>
        /// Whether the page at url is blocked; false for a null or empty url.
        /// </summary>
        public bool this[string url]
        {
            get
            {
                string host = HostOf(url);
                return host != null && (hosts.Contains(host) || Constants.BlockedPages.Contains(host));
            }
        }

        public static BlockedConfiguration operator +(BlockedConfiguration config, string url)
        {
            string host = HostOf(url);
            if (host != null && !config.hosts.Contains(host))
            {
                config.hosts.Add(host);
            }
            return config;
        }

        public static BlockedConfiguration operator -(BlockedConfiguration config, string url)
        {
            config.hosts.Remove(HostOf(url));
            return config;
        }

        /// <summary>
        /// The host name of url (the url itself when it has none), null for a null or empty url.
        /// </summary>
        internal static string HostOf(string url)
        {
            Uri uri;
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }
            return Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.Host.Length > 0 ? uri.Host : url;
        }
    }
}

using System;
using System.IO;
using Microsoft.Win32;

namespace VALTETIA.Common
{
    public class ProxyBypass
    {
        /// <summary>
        /// []{URI/BypassProxyList}
        /// 
        /// Used to store the format for a URI based Proxy Bypass Registry file.
        /// 
        /// </summary> 
        private const string RegistryFileNameFormat
            = "ProxyBypass.{0}.reg";

        /// <summary>
        /// []{URI/BypassProxyList}
        /// 
        /// Used to store the file Header, denoting the version of registry
        /// file (currently 5.00).
        /// </summary>
        private static readonly string RegistryFileHeader
            = "Windows Registry Editor Version 5.00" + Environment.NewLine + Environment.NewLine;

        /// <summary>
        /// []{URI/BypassProxyList}
        /// 
        /// Used to store the format of each required registry entry in
        /// programmatically generated Proxy Bypass List file.
        /// </summary>
        private static readonly string RegistryFileEntry
            = "[HKEY_LOCAL_MACHINE\\{0}]" + Environment.NewLine + "\"{1}\"=\"\"" + Environment.NewLine;

        /// <summary>
        /// []{URI/BypassProxyList}
        /// 
        /// Used to store the registry key name where Proxy Bypass Lists
        /// will be stored.
        /// </summary>
        private const string RegistryKeyName
            = "ProxyBypassList";

        /// <summary>
        /// []{URI/BypassProxyList}
        /// 
        /// Used to store the registry key in 32 bit architectures.
        /// </summary>
        private const string RegistryKey
            = @"SOFTWARE\Galdevia\VALTETIA\ProxyBypassList";

        /// <summary>
        /// []{URI/BypassProxyList}
        /// 
        /// Used to store the registry key in 64 bit architectures.
        /// </summary>
        private const string RegistryWow3264Key
            = @"SOFTWARE\Wow6432Node\Galdevia\VALTETIA\ProxyBypassList";

        /// <summary>
        /// []{URI/BypassProxyList}
        /// 
        /// Static method used to generate a compatible registry file, which
        /// can be used to enable proxy bypassing for a given URI.
        /// 
        /// The file will be saved in a temporary location on disk until it
        /// is used by an application to enable bypassing of the network proxy.
        /// The file is not automatically deleted, the caller of the method
        /// is responsible for cleaning up the file after it is finished with.
        /// </summary>
        /// <param name="url">
        /// URL for which to enable proxy bypass.
        /// </param>
        /// <param name="dest">
        /// Destination path where RegFile is to be stored.
        /// </param>
        public static void CreateProxyBypassRegistryFile(string url, string dest)
        {
            if(string.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException("url");
            }
            if(string.IsNullOrEmpty(dest))
            {
                throw new ArgumentNullException("dest");
            }

            // extract the host name from the MyGaldevia Web Service URI
            // e.g. https://some-domain.com/some/other/path
            // would result in simply "some-domain.com"
            var webHost = new Uri(url).Host;

            // Files go in a ProxyBypassList subfolder of dest, one per host, named e.g.
            // ProxyBypass.some-domain.com.reg, so writing again for the same host replaces that
            // host's file only.
            var destDir = Path.Combine(dest, RegistryKeyName);
            // The host comes from new Uri(url), so a relative or malformed url throws
            // UriFormatException before any file or folder is touched.
            var path = Path.Combine(destDir, string.Format(RegistryFileNameFormat, webHost));

            // if the destination directory does not exist then
            // create one
            if(!Directory.Exists(destDir))
            {
                Directory.CreateDirectory(destDir);
            }
            else if(File.Exists(path))
            {
                // A file is only deleted when the folder already existed; a newly created folder
                // cannot hold one.
                File.Delete(path);
            }

            // CreateText overwrites any existing file anyway, so the delete above does not change
            // the result.
            var destFile = File.CreateText(path);
            try
            {
                // construct the registry file
                var fileContents = RegistryFileHeader;

                // write regkey into fileContents
                fileContents += String.Format(RegistryFileEntry, RegistryKey, webHost);
                // Both the native and the Wow6432Node key get the host as an empty string value,
                // so 32 and 64 bit readers find the same entry after import.
                fileContents += String.Format(RegistryFileEntry, RegistryWow3264Key, webHost);

                // write contents to file
                destFile.WriteLine(fileContents);
                // Closing here and disposing in finally is harmless, since a second dispose of the
                // writer does nothing.
                destFile.Close();
            }
            finally
            {
                if(destFile != null)
                {
                    destFile.Dispose();
                }
            }
        }

        /// <summary>
        /// []{URI/BypassProxyList}
        /// 
        /// Static method to check whether the proxy bypass is enabled for the
        /// given URI.
        /// </summary>
        /// <param name="url">
        /// URL to check for proxy bypass.
        /// </param>
        /// <returns>
        /// Returns true if the proxy bypass is enabled for the given path,
        /// false otherwise.
        /// </returns>
        public static bool BypassProxy(string url)
        {
            var bypass = false;
            // extract the host name from the MyGaldevia Web Service URI
            // e.g. https://some-domain.com/some/other/path
            // would result in simply "some-domain.com"
            if(!String.IsNullOrEmpty(url))
            {
                var webHost = new Uri(url).Host;
                // Only the native key path is opened, with the view of the running process; the
                // Wow6432Node entry is never read here.
                using(var regKey = Registry.LocalMachine.OpenSubKey(RegistryKey))
                {
                    if(regKey != null)
                    {
                        foreach(var entry in regKey.GetValueNames())
                        {
                            // Value names are compared to the host with exact, case-sensitive
                            // string equality, so "Some-Domain.com" would not match
                            // "some-domain.com".
                            if(webHost == entry)
                            {
                                bypass = true;
                                break;
                            }
                        }
                    }
                }
            }
            // Stays false for a null or empty url, a missing key, or no matching value name.
            return bypass;
        }
    }
}

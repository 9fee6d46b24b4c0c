/*
 * Reads conference details kept in an older per-user layout, at a fixed path under the Office
 * add-in key, and can delete that layout. In this layout the dial-in numbers are not subkeys but
 * values of a ConferenceBridges subkey: each value name is a number and its data is the
 * description. The constructor is private, so LoadFromRegistry is the only way to get an instance.
 * CleanRegistry removes the whole tree, so any load must come before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;

namespace VALTETIA.Common
{
    public class ConferenceDetailsVersion620
    {                        
        private const String ConferenceDetails620Key = @"SOFTWARE\Galdevia\VALTETIA\Office Add-in\ConferenceDetails";
        public String PassCode { get; private set; }
        public String HostCode { get; private set; }
        public string WebCollaborationUrl { get; private set; }
        public string HostWebCollaborationUrl { get; private set; }
        public List<AccessNumber> ConferenceBridges { get; private set; }
        #region Constructor
        private ConferenceDetailsVersion620(String passCode, List<AccessNumber> conferenceBridges, String webCollaborationUrl = null, String hostCode = null, String hostWebCollaborationUrl = null)
        {
            if (String.IsNullOrEmpty(passCode)) { throw new ArgumentNullException("passcode"); }
            if (conferenceBridges == null || conferenceBridges.Count <= 0) { throw new ArgumentNullException("conferenceBridges"); }            

            PassCode = passCode;
            ConferenceBridges = conferenceBridges;
            WebCollaborationUrl = String.IsNullOrEmpty(webCollaborationUrl) ? String.Empty : webCollaborationUrl;
            HostCode = String.IsNullOrEmpty(hostCode) ? String.Empty : hostCode;
            HostWebCollaborationUrl = String.IsNullOrEmpty(hostWebCollaborationUrl) ? String.Empty : hostWebCollaborationUrl;
        }
        #endregion

        #region Load And Save
        public static ConferenceDetailsVersion620 LoadFromRegistry()
        {
            ConferenceDetailsVersion620 details = null;

            // The key is opened writable because the ConferenceBridges subkey is fetched with
            // CreateSubKey, which creates it, empty, when it is absent.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ConferenceDetails620Key, true))
            {
                if (key != null)
                {
                    string passCode = (string)key.GetValue(ConferenceRegistryElement.PassCode.ToString(), String.Empty);
                    String hostCode = (string)key.GetValue(ConferenceRegistryElement.HostCode.ToString(), String.Empty);
                    String webCollaborationUrl = (string)key.GetValue(ConferenceRegistryElement.WebCollaborationUrl.ToString(), String.Empty);
                    String hostWebCollaborationUrl = (string)key.GetValue(ConferenceRegistryElement.HostWebCollaborationUrl.ToString(), String.Empty);
    
                    List<AccessNumber> conferenceBridges = new List<AccessNumber>();
                    using (RegistryKey conferenceBridgesKey = key.CreateSubKey(ConferenceRegistryElement.ConferenceBridges.ToString())) {
                        // Each value becomes an AccessNumber: a value named 5550100 with the data
                        // Main line becomes that number with that description.
                        foreach (String itemName in conferenceBridgesKey.GetValueNames()) {
                            conferenceBridges.Add(new AccessNumber(itemName, (string)conferenceBridgesKey.GetValue(itemName, String.Empty)));
                        }
                    }

                    // Returns null unless a pass code and at least one number were found, matching
                    // the constructor's checks.
                    if (!String.IsNullOrEmpty(passCode) && conferenceBridges.Count > 0) { 
                        details = new ConferenceDetailsVersion620(passCode, conferenceBridges, webCollaborationUrl, hostCode, hostWebCollaborationUrl); 
                    }
                }
            }

            return details;
        }

        public static void CleanRegistry()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ConferenceDetails620Key))
            {
                // The key is opened first only to test that it exists, because DeleteSubKeyTree
                // throws when the subkey is missing. When the key is missing, this method does
                // nothing.
                if (key != null) { Registry.CurrentUser.DeleteSubKeyTree(ConferenceDetails620Key); }
            }
        }
        #endregion

        /// <summary>
        /// Through ToString, these names are the value and subkey names that LoadFromRegistry
        /// reads.
        /// </summary>
        private enum ConferenceRegistryElement
        {
            PassCode,
            HostCode,
            WebCollaborationUrl,
            HostWebCollaborationUrl,
            ConferenceBridges
        }
    }
}

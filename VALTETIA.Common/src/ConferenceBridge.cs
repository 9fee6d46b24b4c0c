/*
 * Describes a conference bridge and stores it under a registry key: a description, a pass code, an
 * optional host code and web links, and one or more dial-in numbers. The single-valued fields are
 * plain values on the key. Each AccessNumber lives in its own subkey, named AccessNumber plus an
 * index, and is read and written through AccessNumber's registry methods. LoadFromRegistry returns
 * null unless it finds a description, a pass code and at least one usable number, which are the
 * same things the constructor requires.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System.Text.RegularExpressions;

namespace VALTETIA.Common
{
    public class ConferenceBridge
    {
        /// <summary>
        /// Case-insensitive and not anchored, so any subkey name containing AccessNumber followed
        /// by digits qualifies, for example AccessNumber0 or accessnumber12.
        /// </summary>
        private static readonly String AccessNumberKeyMatch = String.Format(@"(?i){0}\d+", AccessNumberKeyPrefix);
        private const String AccessNumberKeyPrefix = "AccessNumber";
        private const String AccessNumberRegistryKeyFormat = AccessNumberKeyPrefix + "{0}";

        public String Description { get; private set; }
        public String PassCode { get; private set; }
        public String HostCode { get; private set; }
        public String WebCollaborationUrl { get; private set; }
        public String HostWebCollaborationUrl { get; private set; }
        public List<AccessNumber> AccessNumbers { get; private set; }
        #region Constructor
        /// <summary>
        /// An empty list is rejected with ArgumentNullException, just like a null one. The list is
        /// stored as given, not copied, so later changes to the caller's list show up here and in
        /// PersistData.
        /// </summary>
        public ConferenceBridge(String description, String passCode, List<AccessNumber> accessNumbers, String webCollaborationUrl = null, String hostCode = null, String hostWebCollaborationUrl = null)
        {
            if (String.IsNullOrEmpty(description)) { throw new ArgumentNullException("description"); }
            if (String.IsNullOrEmpty(passCode)) { throw new ArgumentNullException("passcode"); }
            if (accessNumbers == null || accessNumbers.Count <= 0) { throw new ArgumentNullException("accessNumbers"); }  

            Description = description;
            PassCode = passCode;
            AccessNumbers = accessNumbers;
            // Optional values become empty strings, so PersistData never passes null to SetValue.
            WebCollaborationUrl = String.IsNullOrEmpty(webCollaborationUrl) ? String.Empty : webCollaborationUrl;
            HostCode = String.IsNullOrEmpty(hostCode) ? String.Empty : hostCode;
            HostWebCollaborationUrl = String.IsNullOrEmpty(hostWebCollaborationUrl) ? String.Empty : hostWebCollaborationUrl;
        }
        #endregion

        #region Load And Save
        public static ConferenceBridge LoadFromRegistry(RegistryKey key)
        {
            ConferenceBridge bridge = null;

            if (key == null) { throw (new System.ArgumentNullException("key")); }

            // read the configuration
            string description = (string)key.GetValue(ConferenceBridgeRegistryElement.Description.ToString(), String.Empty);
            string passCode = (string)key.GetValue(ConferenceBridgeRegistryElement.PassCode.ToString(), String.Empty);
            String hostCode = (string)key.GetValue(ConferenceBridgeRegistryElement.HostCode.ToString(), String.Empty);
            String webCollaborationUrl = (string)key.GetValue(ConferenceBridgeRegistryElement.WebCollaborationUrl.ToString(), String.Empty);
            String hostWebCollaborationUrl = (string)key.GetValue(ConferenceBridgeRegistryElement.HostWebCollaborationUrl.ToString(), String.Empty);
            List<AccessNumber> accessNumbers = new List<AccessNumber>();
            // Sorted as Windows' registry enumerates them; Mono's file registry gives directory order.
            foreach (String subKeyName in key.GetSubKeyNames().OrderBy(name => name, StringComparer.OrdinalIgnoreCase))
            {
                // The sort compares text, not the index, so AccessNumber10 is read before
                // AccessNumber2 when a bridge has more than ten numbers.
                if (Regex.IsMatch(subKeyName, AccessNumberKeyMatch))
                {
                    using (RegistryKey subKey = key.OpenSubKey(subKeyName))
                    {
                        AccessNumber accessNumber = AccessNumber.LoadFromRegistry(subKey);
                        // A subkey whose number value is empty yields null and is left out, rather
                        // than failing the whole load.
                        if (accessNumber != null)
                        {
                            accessNumbers.Add(accessNumber);
                        }
                    }
                }
            }

            if (!String.IsNullOrEmpty(description) && 
                !String.IsNullOrEmpty(passCode) && 
                accessNumbers.Count > 0) { 
                    bridge = new ConferenceBridge(description, passCode, accessNumbers, webCollaborationUrl, hostCode, hostWebCollaborationUrl); 
            }

            return bridge;
        }

        public void PersistData(RegistryKey key) 
        { 
            if (key == null) { throw (new System.ArgumentNullException("key")); }

            key.SetValue(ConferenceBridgeRegistryElement.Description.ToString(), Description);
            key.SetValue(ConferenceBridgeRegistryElement.PassCode.ToString(), PassCode);
            key.SetValue(ConferenceBridgeRegistryElement.HostCode.ToString(), HostCode);
            key.SetValue(ConferenceBridgeRegistryElement.WebCollaborationUrl.ToString(), WebCollaborationUrl);
            key.SetValue(ConferenceBridgeRegistryElement.HostWebCollaborationUrl.ToString(), HostWebCollaborationUrl);

            // remove existing access numbers, this implementation dumps any odd names or existing access numbers
            foreach (String subKeyName in key.GetSubKeyNames())
            {
                // Deleting before writing matters: after saving two numbers over a key that held
                // five, AccessNumber2 to AccessNumber4 would otherwise remain and be loaded back.
                // The names were fetched into an array first, so deleting inside the loop does not
                // disturb it.
                if (Regex.IsMatch(subKeyName, AccessNumberKeyMatch))
                {
                    key.DeleteSubKeyTree(subKeyName);
                }
            }

            // write access numbers
            for (Int32 count = 0; count < AccessNumbers.Count; count++)
            {
                // Indices restart at 0 on every save and follow list order, so the first list
                // entry is always AccessNumber0.
                using (RegistryKey subKey = key.CreateSubKey(String.Format(AccessNumberRegistryKeyFormat, count)))
                {
                    AccessNumbers[count].PersistData(subKey);
                }
            }

            // set the default access number to the first
            key.SetValue(ConferenceBridgeRegistryElement.DefaultAccessNumber.ToString(), String.Format(AccessNumberRegistryKeyFormat, 0));
        }
        #endregion

        /// <summary>
        /// Through ToString, the member names are the registry value names. DefaultAccessNumber is
        /// only written here; LoadFromRegistry never reads it.
        /// </summary>
        private enum ConferenceBridgeRegistryElement
        {
            Description,
            PassCode,
            HostCode,
            WebCollaborationUrl,
            HostWebCollaborationUrl,
            DefaultAccessNumber
        }
    }
}

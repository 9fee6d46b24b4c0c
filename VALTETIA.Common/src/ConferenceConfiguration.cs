/*
 * Holds the list of conference bridges stored under the current user's collaboration registry key,
 * along with limits on how many bridges and how many access numbers per bridge are allowed; it
 * loads, saves and searches that list. LoadFromRegistry reads both limits first, then opens the
 * ConferenceDetails subkey and builds bridges from its Bridge-numbered subkeys. When no Version
 * value exists, it converts the older details into one bridge, writes them in the new layout and
 * cleans the old data. PersistData writes Version, replaces every Bridge subkey with Bridge0,
 * Bridge1 and so on in list order, and points DefaultBridge at Bridge0. The lookup methods match a
 * dialed number and a code against the stored bridges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using System.Reflection;
using System.Diagnostics;
using VALTETIA.Languages;
using VALTETIA.Extensions;

namespace VALTETIA.Common
{
    public class ConferenceConfiguration
    {
        /// <summary>
        /// Fallbacks used when the registry value is missing or does not parse as an unsigned
        /// integer.
        /// </summary>
        private const uint DefaultMaxNumberOfBridges = 10;
        private const uint DefaultMaxNumberOfAccessNumbers = 20;
        private const string CollaborationRegistryRoot = "SOFTWARE\\Avaya\\Collaboration";

        /// <summary>
        /// Re-reads the registry on every access and creates the keys if they are absent. The
        /// default passed to GetValue is the fallback as text, so a missing value yields 10. A
        /// stored value must be a string to pass the cast, and text such as "-1" or "abc" fails
        /// TryParse and keeps 10.
        /// </summary>
        public static uint MaxNumberOfBridges
        {
            get
            {
                uint returnValue = DefaultMaxNumberOfBridges;

                using (RegistryKey collaborationKey = Registry.CurrentUser.CreateSubKey(CollaborationRegistryRoot))
                {
                    using (RegistryKey conferenceDetailsKey = collaborationKey.CreateSubKey(ApplicationData.CollaborationRegistryElement.ConferenceDetails.ToString()))
                    {
                        uint parsedValue = returnValue;
                        if (uint.TryParse((string)conferenceDetailsKey.GetValue(ConferenceConfigurationRegistryElement.MaxNumberOfBridges.ToString(), returnValue.ToString()), out parsedValue))
                        {
                            returnValue = parsedValue;
                        }
                    }
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Same lookup as MaxNumberOfBridges with a fallback of 20, so callers reading both
        /// properties open the key twice.
        /// </summary>
        public static uint MaxNumberOfAccessNumbers
        {
            get
            {
                uint returnValue = DefaultMaxNumberOfAccessNumbers;

                using (RegistryKey collaborationKey = Registry.CurrentUser.CreateSubKey(CollaborationRegistryRoot))
                {
                    using (RegistryKey conferenceDetailsKey = collaborationKey.CreateSubKey(ApplicationData.CollaborationRegistryElement.ConferenceDetails.ToString()))
                    {
                        uint parsedValue = returnValue;
                        if (uint.TryParse((string)conferenceDetailsKey.GetValue(ConferenceConfigurationRegistryElement.MaxNumberOfAccessNumbers.ToString(), returnValue.ToString()), out parsedValue))
                        {
                            returnValue = parsedValue;
                        }
                    }
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Each member's name, via ToString, is the registry value name under ConferenceDetails.
        /// </summary>
        private enum ConferenceConfigurationRegistryElement
        {
            Version,
            DefaultBridge,
            MaxNumberOfBridges,
            MaxNumberOfAccessNumbers,
        }

        private const string BridgeKeyPrefix = "Bridge";
        /// <summary>
        /// Case-insensitive "Bridge" followed by digits, not anchored, so "bridge3" matches and so
        /// does any name merely containing such text.
        /// </summary>
        private static readonly string BridgeKeyMatch = String.Format("(?i){0}\\d+", BridgeKeyPrefix);
        /// <summary>
        /// Names written on save, for example index 0 becomes "Bridge0".
        /// </summary>
        private const string BridgeRegistryKeyFormat = BridgeKeyPrefix + "{0}";

        /// <summary>
        /// Assigned only by the constructor, which stores the caller's list itself rather than a
        /// copy.
        /// </summary>
        public List<ConferenceBridge> ConferenceBridges { get; private set; }

        /// <summary>
        /// Requires 1 to MaxNumberOfBridges bridges, each with 1 to MaxNumberOfAccessNumbers access
        /// numbers, with the limits read from the registry at construction time. Any breach,
        /// including a count that is too high, throws ArgumentNullException.
        /// </summary>
        public ConferenceConfiguration(List<ConferenceBridge> conferenceBridges)
        {
            if(conferenceBridges == null || conferenceBridges.Count <= 0 || conferenceBridges.Count > MaxNumberOfBridges)
            {
                throw new ArgumentNullException("conferenceBridges");
            }

            foreach(ConferenceBridge conferenceBridge in conferenceBridges)
            {
                if (conferenceBridge.AccessNumbers == null || conferenceBridge.AccessNumbers.Count <= 0 || conferenceBridge.AccessNumbers.Count > MaxNumberOfAccessNumbers)
                {
                    throw new ArgumentNullException("conferenceBridges");
                }
            }

            ConferenceBridges = conferenceBridges;
        }

        public static ConferenceConfiguration LoadFromRegistry()
        {
            ConferenceConfiguration retValue = null;
            // Mono's registry drops every open handle of a key when another handle of it closes, so
            // the limits, which open and close this key, are read before the key is held open.
            uint maxBridges = MaxNumberOfBridges, maxAccessNumbers = MaxNumberOfAccessNumbers;

            using (RegistryKey collaborationKey = Registry.CurrentUser.CreateSubKey(CollaborationRegistryRoot))
            {
                using (RegistryKey conferenceDetailsKey = collaborationKey.CreateSubKey(ApplicationData.CollaborationRegistryElement.ConferenceDetails.ToString()))
                {
                    // The result is null when neither the old nor the new layout yields a bridge.
                    retValue = LoadFromRegistry(conferenceDetailsKey, maxBridges, maxAccessNumbers);
                }
            }

            return retValue;
        }

        /// <summary>
        /// Works on an already opened key with the limits passed in, so this overload does not open
        /// the ConferenceDetails key itself.
        /// </summary>
        private static ConferenceConfiguration LoadFromRegistry(RegistryKey key, uint maxBridges, uint maxAccessNumbers)
        {
            ConferenceConfiguration retValue = null;

            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            // A missing Version value reads as an empty string and selects the conversion branch.
            string version = (string)key.GetValue(ConferenceConfigurationRegistryElement.Version.ToString(), string.Empty);
            List<ConferenceBridge> conferenceBridges = new List<ConferenceBridge>();

            if (String.IsNullOrEmpty(version)) // version before 6.2.2 so we need to convert the information
            {
                ConferenceDetailsVersion620 details620 = ConferenceDetailsVersion620.LoadFromRegistry();

                if(details620 != null)
                {
                    // The old details become a single bridge described with the localized format
                    // and the number 1.
                    conferenceBridges.Add(
                        new ConferenceBridge(
                            string.Format(VALTETIA.Languages.Properties.Resources.defaultBridgeDescriptionFormat, 1),
                            details620.PassCode,
                            details620.ConferenceBridges,
                            details620.WebCollaborationUrl,
                            details620.HostCode,
                            details620.HostWebCollaborationUrl));

                    retValue = new ConferenceConfiguration(conferenceBridges);
                    // Persisting writes a Version value, so the next load takes the other branch.
                    // The old data is cleaned only after the new layout has been written.
                    retValue.PersistData();
                    ConferenceDetailsVersion620.CleanRegistry();
                }
            }
            else
            {
                // Bridges come back in the order of their subkey names, sorted as Windows' registry
                // enumerates them (Mono's file registry gives directory order).
                foreach (string subKeyName in key.GetSubKeyNames().OrderBy(name => name, StringComparer.OrdinalIgnoreCase))
                {
                    // Subkeys that do not match the Bridge pattern are ignored.
                    if (Regex.IsMatch(subKeyName, BridgeKeyMatch))
                    {
                        using (RegistryKey bridgeRegistryKey = key.OpenSubKey(subKeyName))
                        {
                            ConferenceBridge conferenceBridge = ConferenceBridge.LoadFromRegistry(bridgeRegistryKey);
                            // Bridges that would fail the constructor are skipped silently instead
                            // of aborting the load: null results, bridges past maxBridges, and
                            // bridges with zero or too many access numbers. The sort is ordinal,
                            // so with a limit of 10 and subkeys Bridge0 to Bridge11, the order is
                            // Bridge0, Bridge1, Bridge10, Bridge11, Bridge2 and so on, and Bridge8
                            // and Bridge9 are dropped.
                            if (conferenceBridge != null && conferenceBridges.Count < maxBridges && conferenceBridge.AccessNumbers != null && conferenceBridge.AccessNumbers.Count > 0 && conferenceBridge.AccessNumbers.Count <= maxAccessNumbers)
                            {
                                conferenceBridges.Add(conferenceBridge);
                            }
                        }
                    }
                }
                // Returns null rather than letting the constructor throw on an empty list.
                if (conferenceBridges.Count > 0)
                {
                    retValue = new ConferenceConfiguration(conferenceBridges);
                }
            }

            return retValue;
        }

        /// <summary>
        /// Opens or creates the keys and delegates to the private overload; the conversion path
        /// calls this while the loading method still holds its own handle.
        /// </summary>
        public void PersistData()
        {
            using (RegistryKey collaborationKey = Registry.CurrentUser.CreateSubKey(CollaborationRegistryRoot))
            {
                using (RegistryKey conferenceDetailsKey = collaborationKey.CreateSubKey(ApplicationData.CollaborationRegistryElement.ConferenceDetails.ToString()))
                {
                    PersistData(conferenceDetailsKey);
                }
            }
        }

        private void PersistData(RegistryKey key)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            // Version is the file version of the executing assembly.
            key.SetValue(ConferenceConfigurationRegistryElement.Version.ToString(), FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion);

            // Every existing Bridge subkey is removed first so a shorter list leaves nothing
            // stale. For example, saving 2 bridges over 5 removes Bridge2 to Bridge4.
            foreach (string bridgeKeyName in key.GetSubKeyNames())
            {
                if (Regex.IsMatch(bridgeKeyName, BridgeKeyMatch))
                {
                    key.DeleteSubKeyTree(bridgeKeyName);
                }
            }

            // The list index becomes the subkey suffix, so list order is the order in which
            // bridges are stored.
            for (int i = 0; i < ConferenceBridges.Count; i++)
            {
                using (RegistryKey bridgeRegistryKey = key.CreateSubKey(string.Format(BridgeRegistryKeyFormat, i)))
                {
                    ConferenceBridges[i].PersistData(bridgeRegistryKey);
                }
            }
            // The default is always the first bridge in the list.
            key.SetValue(ConferenceConfigurationRegistryElement.DefaultBridge.ToString(), string.Format(BridgeRegistryKeyFormat, 0));
        }

        /// <summary>
        /// Both arguments must be non-empty, otherwise the result is null. The passcode must equal
        /// the bridge's PassCode exactly, and the number must equal one of its access numbers after
        /// CleanNumber is applied to both sides. Bridges are checked in list order, so the earliest
        /// match wins.
        /// </summary>
        public ConferenceBridge GetConferenceBridge(string number, string passcode)
        {
            if(!string.IsNullOrEmpty(number) && !string.IsNullOrEmpty(passcode))
            {
                string cleanNumber = number.CleanNumber();
                foreach (ConferenceBridge bridge in ConferenceBridges)
                {
                    if (bridge.PassCode == passcode)
                    {
                        foreach(AccessNumber accessNumber in bridge.AccessNumbers)
                        {
                            if(accessNumber.Number.CleanNumber() == cleanNumber)
                            {
                                return bridge;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same search as GetConferenceBridge, but the code is compared with HostCode and the
        /// result is only whether a match exists.
        /// </summary>
        public bool IsHostConferenceDetails(string number, string passcode)
        {
            if (!string.IsNullOrEmpty(number) && !string.IsNullOrEmpty(passcode))
            {
                string cleanNumber = number.CleanNumber();
                foreach (ConferenceBridge bridge in ConferenceBridges)
                {
                    if (bridge.HostCode == passcode)
                    {
                        foreach (AccessNumber accessNumber in bridge.AccessNumbers)
                        {
                            if (accessNumber.Number.CleanNumber() == cleanNumber)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }
    }
}

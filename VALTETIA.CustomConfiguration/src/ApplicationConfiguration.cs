using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using Microsoft.Win32;

using VALTETIA.Common;

namespace VALTETIA.CustomConfiguration
{
    /// <summary>
    /// Gives every part its settings from the custom configuration file of the registered
    /// application: the file named by the CustomConfiguration value under the application's
    /// HKLM key. The file is read on each request, so an update is seen at once; with no
    /// registration, no value or no file every setting is absent.
    /// </summary>
    public static class ApplicationConfiguration
    {
        private static IApplicationConfiguration configuration;

        /// <summary>
        /// The last registration wins; registering again is harmless.
        /// </summary>
        public static void RegisterConfiguration(IApplicationConfiguration applicationConfiguration)
        {
            configuration = applicationConfiguration;
        }

        private static ConfigurationReader Reader
        {
            get
            {
                String filename = null;
                if (configuration != null && configuration.ApplicationConfigurationKey != null)
                {
                    // Not closed: under Mono every handle of a key shares one, so closing this
                    // one would close the one the add-in keeps open (its ConfigurationManager).
                    RegistryKey key = Registry.LocalMachine.OpenSubKey(configuration.ApplicationConfigurationKey);
                    {
                        if (key != null)
                        {
                            filename = key.GetValue(ApplicationData.RegistryElement.CustomConfiguration.ToString()) as String;
                        }
                    }
                }

                return String.IsNullOrEmpty(filename) || !File.Exists(filename) ? null : new ConfigurationReader(filename);
            }
        }

        private static TConfigurationItem GetItem<TConfigurationItem>()
            where TConfigurationItem : class, ISerializedConfigurationItem, new()
        {
            ConfigurationReader reader = Reader;
            return reader == null ? null : reader.GetItem<TConfigurationItem>();
        }

        private static List<TConfigurationItem> GetItemList<TConfigurationItem>()
            where TConfigurationItem : class, ISerializedConfigurationItem, new()
        {
            ConfigurationReader reader = Reader;
            return reader == null ? new List<TConfigurationItem>() : reader.GetItemList<TConfigurationItem>();
        }

        public static String ServerUrl
        {
            get
            {
                ServerConfigItem item = GetItem<ServerConfigItem>();
                return item == null ? null : item.ServerUrl;
            }
        }

        public static ConferenceDialerConfigItem ConferenceDialerConfiguration
        {
            get { return GetItem<ConferenceDialerConfigItem>(); }
        }

        public static CrmIntegrationConfigItem CrmIntegrationConfiguration
        {
            get { return GetItem<CrmIntegrationConfigItem>(); }
        }

        public static List<IPatternMatchingRule> OfficePatternMatchingRules
        {
            get { return GetItemList<SmartTagPatternRuleConfigItem>().ConvertAll<IPatternMatchingRule>(r => r); }
        }

        public static List<IRangeMatchingRule> OfficeRangeMatchingRules
        {
            get { return GetItemList<SmartTagRangeRuleConfigItem>().ConvertAll<IRangeMatchingRule>(r => r); }
        }

        /// <summary>
        /// The Url pattern rules whose UrlRule matches the url and the Subnet pattern rules whose
        /// subnet holds one of the addresses.
        /// </summary>
        public static List<IPatternMatchingRule> GetBrowserPatternMatchingRules(String url, IPAddress[] addresses)
        {
            List<IPatternMatchingRule> rules = new List<IPatternMatchingRule>();
            ConfigurationReader reader = Reader;
            if (reader != null)
            {
                rules.AddRange(reader.GetItemList<UrlPatternRuleConfigItem>().FindAll(r => IsUrlMatch(r, url)).ConvertAll<IPatternMatchingRule>(r => r));
                rules.AddRange(reader.GetItemList<SubnetPatternRuleConfigItem>().FindAll(r => IsSubnetMatch(r, addresses)).ConvertAll<IPatternMatchingRule>(r => r));
            }
            return rules;
        }

        /// <summary>
        /// The range counterpart of GetBrowserPatternMatchingRules.
        /// </summary>
        public static List<IRangeMatchingRule> GetBrowserRangeMatchingRules(String url, IPAddress[] addresses)
        {
            List<IRangeMatchingRule> rules = new List<IRangeMatchingRule>();
            ConfigurationReader reader = Reader;
            if (reader != null)
            {
                rules.AddRange(reader.GetItemList<UrlRangeRuleConfigItem>().FindAll(r => IsUrlMatch(r, url)).ConvertAll<IRangeMatchingRule>(r => r));
                rules.AddRange(reader.GetItemList<SubnetRangeRuleConfigItem>().FindAll(r => IsSubnetMatch(r, addresses)).ConvertAll<IRangeMatchingRule>(r => r));
            }
            return rules;
        }

        private static bool IsUrlMatch(UrlRuleConfigItem rule, String url)
        {
            return url != null && Regex.IsMatch(url, rule.UrlRule);
        }

        /// <summary>
        /// An address is in the subnet when it equals the subnet on every bit the mask sets; the
        /// addresses are null when the page's host could not be resolved.
        /// </summary>
        private static bool IsSubnetMatch(SubnetRuleConfigItem rule, IPAddress[] addresses)
        {
            byte[] subnet = IPAddress.Parse(rule.Subnet).GetAddressBytes();
            byte[] mask = IPAddress.Parse(rule.Mask).GetAddressBytes();
            foreach (IPAddress address in addresses ?? new IPAddress[0])
            {
                byte[] bytes = address.GetAddressBytes();
                if (bytes.Length == subnet.Length && bytes.Length == mask.Length)
                {
                    bool match = true;
                    for (int i = 0; i < bytes.Length; i++)
                    {
                        match &= (bytes[i] & mask[i]) == (subnet[i] & mask[i]);
                    }
                    if (match)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The user's conference bridges, kept under HKEY_CURRENT_USER; null when none are stored.
        /// </summary>
        public static ConferenceConfiguration UserConferenceDetails
        {
            get { return ConferenceConfiguration.LoadFromRegistry(); }
            set { value.PersistData(); }
        }
    }
}

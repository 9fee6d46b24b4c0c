/*
 * Tests the custom configuration resource: ConfigurationWriter serialises configuration items to a
 * file or stream, ConfigurationReader reads them back, and ApplicationConfiguration exposes them
 * once a file is registered under an application's LocalMachine key. Each test instance gets its
 * own temporary file name, and Dispose deletes the registry key and the file after each test.
 * Register writes the file first, then stores its path under the CustomConfiguration value, and
 * only then calls RegisterConfiguration.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Microsoft.Win32;
using VALTETIA.Common;
using VALTETIA.CustomConfiguration;
using Galdevia.VALTETIA.CrmIntegration.Types;
using Xunit;

namespace VALTETIA.Tests
{
    // Needs stubs/lib/libieframe.so on LD_LIBRARY_PATH (ConfigurationLock -> SystemUtilities.IsProtectedMode).
    public class CustomConfigurationTests : IDisposable
    {
        class Pattern : IPatternMatchingRule { public string Rule { get; set; } }
        class Range : IRangeMatchingRule { public string RangeFrom { get; set; } public string RangeTo { get; set; } }
        /// <summary>
        /// Both keys point at the same test-only key, so the single deletion in Dispose removes
        /// everything the tests wrote.
        /// </summary>
        class App : IApplicationConfiguration
        {
            public string ApplicationConfigurationKey { get { return @"SOFTWARE\Galdevia\VALTETIA\CustomConfigurationTests"; } }
            public string ApplicationUserDataKey { get { return @"SOFTWARE\Galdevia\VALTETIA\CustomConfigurationTests"; } }
        }

        private readonly App app = new App();
        private readonly string file = Path.Combine(Path.GetTempPath(), "cc-" + Guid.NewGuid() + ".resources");

        /// <summary>
        /// DeleteSubKeyTree with false and File.Delete do not throw when the key or file is absent,
        /// as in a test that never creates the file.
        /// </summary>
        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(app.ApplicationConfigurationKey, false);
            File.Delete(file);
        }

        private void Register(ConfigurationWriter writer)
        {
            writer.CreateResource(file);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(app.ApplicationConfigurationKey))
            {
                key.SetValue(ApplicationData.RegistryElement.CustomConfiguration.ToString(), file);
            }
            ApplicationConfiguration.RegisterConfiguration(app);
        }

        /// <summary>
        /// Writes the items into memory and returns a reader over that stream, without touching the
        /// registry.
        /// </summary>
        private static ConfigurationReader RoundTrip<T>(params T[] items) where T : class, ISerializedConfigurationItem, new()
        {
            ConfigurationWriter writer = new ConfigurationWriter();
            foreach (T item in items) writer.AddItem(item);
            MemoryStream memory = new MemoryStream();
            writer.CreateResource(memory);
            return new ConfigurationReader(memory);
        }

        [Fact]
        public void ApplicationConfigurationGivesEachItemOfTheRegisteredFile()
        {
            ConfigurationWriter writer = new ConfigurationWriter();
            writer.AddItem(new ServerConfigItem("http://127.0.0.1:8080/"));
            // The dialer item carries "pin" as its passcode tokens, which the assertions below
            // read back.
            writer.AddItem(new ConferenceDialerConfigItem("^0", "", "pin"));
            writer.AddItem(new CrmIntegrationConfigItem(new Dynamics4ConfigItem("http://127.0.0.1/crm", "Org")));
            writer.AddItem(new SmartTagPatternRuleConfigItem(new Pattern { Rule = "0[0-9]+" }));
            writer.AddItem(new SmartTagRangeRuleConfigItem(new Range { RangeFrom = "100", RangeTo = "199" }));
            Register(writer);

            // Each getter returns the single item of its type from the registered file.
            Assert.Equal("http://127.0.0.1:8080/", ApplicationConfiguration.ServerUrl);
            Assert.Equal("pin", ApplicationConfiguration.ConferenceDialerConfiguration.PasscodeTokens);
            CrmIntegrationConfigItem crm = ApplicationConfiguration.CrmIntegrationConfiguration;
            Assert.Equal(CrmAdapterType.Dynamics4_0, crm.CrmAdapter);
            Assert.Equal("Org", ((Dynamics4ConfigItem)crm.CrmConfigItem).OrganisationName);
            Assert.Equal("0[0-9]+", ApplicationConfiguration.OfficePatternMatchingRules.Single().Rule);
            Assert.Equal("199", ApplicationConfiguration.OfficeRangeMatchingRules.Single().RangeTo);
        }

        [Fact]
        public void BrowserRulesAreFilteredByUrlAndSubnet()
        {
            ConfigurationWriter writer = new ConfigurationWriter();
            writer.AddItem(new UrlPatternRuleConfigItem("^http://intranet/", new Pattern { Rule = "u" }));
            writer.AddItem(new UrlRangeRuleConfigItem("^http://crm/", new Range { RangeFrom = "1", RangeTo = "2" }));
            writer.AddItem(new SubnetPatternRuleConfigItem("10.1.0.0", "255.255.0.0", new Pattern { Rule = "s" }));
            writer.AddItem(new SubnetRangeRuleConfigItem("192.168.5.0", "255.255.255.0", new Range { RangeFrom = "3", RangeTo = "4" }));
            Register(writer);

            IPAddress[] inSubnet = { IPAddress.Parse("::1"), IPAddress.Parse("10.1.200.3") };
            // The URL rule's result comes before the subnet rule's.
            Assert.Equal(new[] { "u", "s" }, ApplicationConfiguration.GetBrowserPatternMatchingRules("http://intranet/page", inSubnet).Select(r => r.Rule));
            Assert.Empty(ApplicationConfiguration.GetBrowserPatternMatchingRules("http://other/", new[] { IPAddress.Parse("10.2.0.1") }));
            // A URL that only a pattern rule matches and a null address list give no range rules.
            Assert.Empty(ApplicationConfiguration.GetBrowserRangeMatchingRules("http://intranet/", null));
            Assert.Equal(new[] { "1", "3" }, ApplicationConfiguration.GetBrowserRangeMatchingRules("http://crm/x", new[] { IPAddress.Parse("192.168.5.77") }).Select(r => r.RangeFrom));
        }

        [Fact]
        public void WithoutAFileEverySettingIsAbsent()
        {
            // The path is registered but no file is ever written there, so every setting below
            // comes back null or empty instead of throwing.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(app.ApplicationConfigurationKey))
            {
                key.SetValue(ApplicationData.RegistryElement.CustomConfiguration.ToString(), file);
            }
            ApplicationConfiguration.RegisterConfiguration(app);

            Assert.Null(ApplicationConfiguration.ServerUrl);
            Assert.Null(ApplicationConfiguration.ConferenceDialerConfiguration);
            Assert.Null(ApplicationConfiguration.CrmIntegrationConfiguration);
            Assert.Empty(ApplicationConfiguration.OfficePatternMatchingRules);
            Assert.Empty(ApplicationConfiguration.GetBrowserRangeMatchingRules("http://crm/", new IPAddress[0]));
        }

        [Fact]
        public void ItemsRoundTripThroughAMemoryStream()
        {
            // All four fields survive the round trip in their order.
            SfdcConfigItem sfdc = (SfdcConfigItem)RoundTrip(new CrmIntegrationConfigItem(new SfdcConfigItem("i", "s", "r", "l")))
                .GetItem<CrmIntegrationConfigItem>().CrmConfigItem;
            Assert.Equal("i s r l", string.Join(" ", sfdc.ClientId, sfdc.ClientSecret, sfdc.RedirectUrl, sfdc.LoginUrl));
            Assert.IsType<CustomConfigItem>(RoundTrip(new CrmIntegrationConfigItem(new CustomConfigItem()))
                .GetItem<CrmIntegrationConfigItem>().CrmConfigItem);

            // With two items of one type, GetItem returns null, while GetItemList returns both in
            // the order written.
            ConfigurationReader twoServers = RoundTrip(new ServerConfigItem("a"), new ServerConfigItem("b"));
            Assert.Null(twoServers.GetItem<ServerConfigItem>());
            Assert.Equal(new[] { "a", "b" }, twoServers.GetItemList<ServerConfigItem>().Select(s => s.ServerUrl));

            // The copy takes both server items from the reader. Asking it to copy a dialer item
            // that the source lacks does not stop the resource from being written.
            ConfigurationWriter copy = new ConfigurationWriter();
            copy.AddList<ServerConfigItem>(twoServers);
            copy.AddItem<ConferenceDialerConfigItem>(twoServers);
            MemoryStream memory = new MemoryStream();
            copy.CreateResource(memory);
            Assert.Equal(2, new ConfigurationReader(memory).GetItemList<ServerConfigItem>().Count);
        }

        [Fact]
        public void InvalidItemsAreRefused()
        {
            // An invalid regular expression for the URL is refused, and so is an empty rule.
            Assert.Throws<ArgumentException>(() => new UrlPatternRuleConfigItem("(", new Pattern { Rule = "x" }));
            Assert.Throws<ArgumentException>(() => new UrlPatternRuleConfigItem("x", new Pattern { Rule = "" }));
            Assert.Equal("Range To must be greaterthan Range From.",
                Assert.Throws<ArgumentException>(() => new SmartTagRangeRuleConfigItem(new Range { RangeFrom = "9", RangeTo = "10" })).Message);
            // A three-part address is refused as a subnet.
            Assert.Throws<ArgumentException>(() => new SubnetRangeRuleConfigItem("10.0.0", "255.0.0.0", new Range { RangeFrom = "1", RangeTo = "2" }));
            Assert.Equal("SubnetRuleConfigItem:Empty mask is not valid.",
                Assert.Throws<ArgumentException>(() => new SubnetPatternRuleConfigItem("10.0.0.0", "", new Pattern { Rule = "x" })).Message);
            // For these CRM items the exception message is the name of the missing field.
            Assert.Equal("ClientSecret", Assert.Throws<ArgumentException>(() => new SfdcConfigItem("i", "", "r", "l")).Message);
            Assert.Equal("OrganisationName", Assert.Throws<ArgumentException>(() => new Dynamics4ConfigItem("u", null)).Message);
            // A null second argument gives ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => new ConferenceDialerConfigItem("", null, ""));
        }

        [Fact]
        public void UserConferenceDetailsAreSavedAndReadBack()
        {
            const string root = @"SOFTWARE\Avaya";
            // Whether the root existed decides cleanup: only the ConferenceDetails subkey is
            // removed if it did, and the whole root is removed if it did not.
            bool existed = Registry.CurrentUser.OpenSubKey(root) != null;
            try
            {
                // Setting the property saves the bridges, and the getter below reads them back.
                ApplicationConfiguration.UserConferenceDetails = new ConferenceConfiguration(new List<ConferenceBridge>
                {
                    new ConferenceBridge("Team", "1234", new List<AccessNumber> { new AccessNumber("+44 20 7946 0000") }, null, "9876")
                });
                ConferenceConfiguration read = ApplicationConfiguration.UserConferenceDetails;
                Assert.Equal("1234", read.ConferenceBridges.Single().PassCode);
                // The host code is recognised for the digits-only form of the saved number.
                Assert.True(read.IsHostConferenceDetails("+442079460000", "9876"));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(existed ? root + @"\Collaboration\ConferenceDetails" : root, false);
            }
        }
    }
}

/*
 * Exercises the VALTETIA.Common library through xUnit facts: finding phone numbers and email
 * addresses in free text under a country rule, attaching passcodes, country-code and ISO lookups,
 * the IP-to-country updater against a local HTTP server, conference bridges stored in the current
 * user's registry, and the URL, proxy-bypass and enum-description helpers. Small nested classes
 * implement the library's locale and rule interfaces, so each test can build exactly the inputs it
 * needs. Tests that write to the registry or to disk clear the keys or files they use first and
 * remove them again in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using VALTETIA.Common;
using Xunit;

namespace VALTETIA.Tests
{
    public class CommonTests
    {
        /// <summary>
        /// Minimal ILocale whose default country rule is built from the calling code passed in. The
        /// custom rule lists start empty for tests to fill, and the custom passcode tokens are
        /// always empty.
        /// </summary>
        class Locale : ILocale
        {
            public Locale(string code) { DefaultCountryRule = new CountryRule(code); }
            public CountryRule DefaultCountryRule { get; private set; }
            public List<IPatternMatchingRule> CustomPatternMatchingRules { get; set; } = new List<IPatternMatchingRule>();
            public List<IRangeMatchingRule> CustomRangeMatchingRules { get; set; } = new List<IRangeMatchingRule>();
            public string CustomPasscodeTokens { get { return String.Empty; } }
        }

        class Pattern : IPatternMatchingRule { public string Rule { get; set; } }

        class Range : IRangeMatchingRule { public string RangeFrom { get; set; } public string RangeTo { get; set; } }

        enum Shade { [Description("Light blue")] Light, Dark }

        /// <summary>
        /// Runs element finding on the text and renders each hit as the matched substring, '=',
        /// then the element's call string, so one comparison checks both the span and the
        /// normalised result. For example, "020 7946 0958" under code 44 renders as "020 7946
        /// 0958=+442079460958".
        /// </summary>
        static string[] Find(ILocale locale, string text, bool email = false, bool passcode = false)
        {
            return MatchedElement.FindElements(text, new MatchingProperties(locale, email, passcode))
                .Select(e => text.Substring(e.Index, e.Length) + "=" + e.CallElement).ToArray();
        }

        [Fact]
        public void FindsNationalAndInternationalFormsByTheCountryRule()
        {
            // A locale for one country still resolves another country's number: the 0049 form
            // under the 44 locale gives +49.
            Assert.Equal(new[] {
                    "020 7946 0958=+442079460958",          // national, trunk 0 dropped
                    "+44 (0)20 7946 0958=+442079460958",    // international with (0)
                    "0049 30 12345678=+493012345678" },     // international access code 00
                Find(new Locale("44"), "Call 020 7946 0958, +44 (0)20 7946 0958 or 0049 30 12345678."));
            Assert.Equal(new[] { "(212) 555-0100=+12125550100", "1-800-555-0199=+18005550199" },
                Find(new Locale("1"), "Ring (212) 555-0100 or 1-800-555-0199"));
            // Clock times, room numbers and a dotted IPv4 address must all yield no element.
            Assert.Empty(Find(new Locale("44"), "Meeting at 10:30 in room 12, 192.168.0.1"));
        }

        [Fact]
        public void AnOpenBracketBeforeTheNumberIsSkipped()
        {
            // "call (" is six characters, so the span starts at index 6 and covers the 13
            // characters of "0207 946 0958", with the unmatched bracket left outside.
            Assert.Equal(new[] { "0207 946 0958=+442079460958" }, Find(new Locale("44"), "call (0207 946 0958"));
        }

        [Fact]
        public void CustomPatternAndRangeRulesMatchAfterTheHeadGuard()
        {
            Locale locale = new Locale("44");
            // The pattern rule matches "x1234" and returns it unchanged as its call element.
            locale.CustomPatternMatchingRules.Add(new Pattern { Rule = @"x\d{4}" });
            // "44-55" reads as 4455, which lies inside 4000 to 4999 and is returned without its
            // dash. "41-2" reads as 412, which is below 4000 and so gives nothing.
            locale.CustomRangeMatchingRules.Add(new Range { RangeFrom = "4000", RangeTo = "4999" });
            Assert.Equal(new[] { "x1234=x1234", "44-55=4455" }, Find(locale, "ext x1234 or 44-55 or 41-2"));
            // A '$' directly before a number stops the custom range rule and the country rule
            // alike from producing a match.
            Assert.Empty(Find(locale, "pay $44-55 or $020 7946 0958"));
        }

        [Fact]
        public void EmailsTakeTheFirstPasscode()
        {
            // With both flags on, the one passcode in the text is appended as ",123456#" to every
            // element, including the email address that comes before it.
            Assert.Equal(new[] { "ann@example.co.uk=ann@example.co.uk,123456#", "020 7946 0958=+442079460958,123456#" },
                Find(new Locale("44"), "Mail ann@example.co.uk or call 020 7946 0958, passcode 123 456#", true, true));
            // The spaces are removed, and "123 456" becomes "pp123456#".
            Assert.Equal("pp123456#", ConferencePasscode.NormalisePasscode("123 456"));
            // Printing an element leaves its passcode and its span (narrowed past the '(') as found.
            MatchedElement found = MatchedElement.FindElements("call (0207 946 0958, passcode 123 456#", new MatchingProperties(new Locale("44"), false, true)).Single();
            // The element's text form reports its validity.
            Assert.Contains("Valid = True", found.ToString());
            Assert.Equal(new object[] { 6, 13, "+442079460958,123456#" }, new object[] { found.Index, found.Length, found.CallElement });
        }

        [Fact]
        public void CountryRuleAndIsoLookups()
        {
            // From "+44 20" only the calling code 44 is kept. The rule gets "00" as its
            // international prefix, and its pattern opens with an optional trunk 0 captured as the
            // named group local.
            CountryRule rule = new CountryRule("+44 20");
            Assert.Equal("44", rule.Code);
            Assert.Equal("00", rule.Prefix);
            Assert.StartsWith("^(?<local>0)?", rule.Rule);
            // An unknown calling code yields a rule marked invalid rather than an exception.
            Assert.False(new CountryRule("999").Valid);
            // The ISO code "uk" maps to 44, and an unknown code such as "zz" gives -1.
            Assert.Equal(44, IsoUtilities.IsoToCallingCode("uk"));
            Assert.Equal(-1, IsoUtilities.IsoToCallingCode("zz"));
            // This assertion and the next depend on the locale of the environment the tests run
            // in.
            Assert.Equal("gb", IsoUtilities.DesktopIsoCode); // LANG=en_GB.UTF-8
            Assert.Equal("44", IsoUtilities.DesktopCountryCode);
            Assert.Equal("Germany", CountryNames.Instance.IsoToName("de"));
            Assert.Equal(250, CountryNames.Instance.Countries.Count);
            // This address maps to gb, while the next one has no entry in the data and gives null.
            Assert.Equal("gb", IsoUtilities.IpToIso(IPAddress.Parse("212.58.244.1")));
            Assert.Null(IsoUtilities.IpToIso(IPAddress.Parse("217.8.0.1")));
            Assert.Null(IsoUtilities.IpToIso(IPAddress.Parse("::ffff:212.58.244.1"))); // IPv6, as a dual-mode socket gives
        }

        [Fact]
        public void WritableFolderPathComesBackWhole()
        {
            // stubs/ieframe answers the local application data folder; the call is made on major version 6 or more.
            Assert.Equal(Environment.OSVersion.Version.Major >= 6 ? Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) : "",
                SystemUtilities.GetWritableFolderPath(SystemUtilities.FolderIDLocalAppDataLow));
        }

        /// <summary>
        /// Serves a one-row IpToCountry.csv inside a zip from a local HttpListener, points the
        /// updater at it through the registry, and polls until an address in the new range
        /// resolves.
        /// </summary>
        [Fact]
        public void UpdaterDownloadsZipAndServesTheNewIpData()
        {
            // Listening on port 0 lets the OS pick a free port. The port is read and the probe is
            // stopped so the HttpListener can bind that same port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            MemoryStream zip = new MemoryStream();
            using (ZipArchive archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            using (StreamWriter w = new StreamWriter(archive.CreateEntry("IpToCountry.csv").Open()))
                w.Write("# test\n\"3405803776\",\"3405804031\",\"apnic\",\"0\",\"NZ\",\"NZL\",\"New Zealand\"\n");
            HttpListener server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            // Every request is answered: an update started earlier may ask first.
            AsyncCallback serve = null;
            // The callback re-arms before replying, so the next request is accepted while this one
            // is answered. Closing the listener in finally makes a pending EndGetContext throw,
            // and the empty catch absorbs that.
            serve = ar =>
            {
                try
                {
                    HttpListenerContext c = server.EndGetContext(ar);
                    server.BeginGetContext(serve, null);
                    // The same zip bytes are written whatever path or query is requested, so the
                    // "?DL=2" in the URL does not affect the reply.
                    c.Response.OutputStream.Write(zip.ToArray(), 0, (int)zip.Length);
                    c.Response.Close();
                }
                catch (Exception) { }
            };
            server.BeginGetContext(serve, null);

            string folder = Path.Combine(SystemUtilities.UserApplicationDataDirectory, "VALTETIA.Common.Data.IpData.dat");
            // Data left by an earlier run would answer before the download.
            if (Directory.Exists(folder))
                foreach (string file in Directory.GetFiles(folder))
                    File.Delete(file);
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Galdevia\VALTETIA"))
            {
                // Both values are removed again in finally so they do not affect other tests.
                key.SetValue("DownloadUrl", "http://127.0.0.1:" + port + "/geo-ip/?DL=2");
                key.SetValue("DownloadLifetime", "00:00:00");
            }
            try
            {
                Assert.Null(IsoUtilities.IpToIso(IPAddress.Parse("203.0.113.9")));
                // The update finishes after this call returns, so the loop polls up to 100 times
                // at 200 ms, about 20 seconds in all.
                IpToCountryUpdater.CheckForUpdates();
                string iso = null;
                for (int i = 0; i < 100 && iso == null; i++)
                {
                    Thread.Sleep(200);
                    // An IOException can occur while the updater is still writing the data files,
                    // and the loop simply retries.
                    try { iso = IsoUtilities.IpToIso(IPAddress.Parse("203.0.113.9")); } catch (IOException) { }
                }
                Assert.Equal("nz", iso);
            }
            finally
            {
                server.Close();
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Galdevia\VALTETIA"))
                {
                    key.DeleteValue("DownloadUrl", false);
                    key.DeleteValue("DownloadLifetime", false);
                }
                Thread.Sleep(500);
                foreach (string file in Directory.GetFiles(folder))
                    File.Delete(file);
            }
        }

        /// <summary>
        /// Details is where bridges are stored under the current user's hive. Details620 is the
        /// older ConferenceDetails key under the add-in key, which is read by the migration test.
        /// </summary>
        const string Details = @"SOFTWARE\Avaya\Collaboration";
        const string AddIn = @"SOFTWARE\Galdevia\VALTETIA\Office Add-in";
        const string Details620 = AddIn + @"\ConferenceDetails";

        [Fact]
        public void ConferenceBridgesPersistAndAreFoundByNumberAndCode()
        {
            // Clearing the key before and after the test keeps bridges saved by other tests or
            // runs out of the assertions.
            Registry.CurrentUser.DeleteSubKeyTree(Details, false);
            try
            {
                // Team's fifth argument, "999", is its host code, and its fourth is null. Board
                // passes only the first three arguments.
                new ConferenceConfiguration(new List<ConferenceBridge> {
                    new ConferenceBridge("Team", "123456", new List<AccessNumber> { new AccessNumber("+44 20 7946 0958", "London") }, null, "999"),
                    new ConferenceBridge("Board", "777", new List<AccessNumber> { new AccessNumber("+1 212 555 0100") }) }).PersistData();
                ConferenceConfiguration loaded = ConferenceConfiguration.LoadFromRegistry();
                // The descriptions are sorted, so this assertion does not depend on load order;
                // the next test checks order separately.
                Assert.Equal(new[] { "Board", "Team" }, loaded.ConferenceBridges.Select(b => b.Description).OrderBy(d => d));
                // Lookup ignores punctuation, so "+44 (20) 7946-0958" finds the bridge stored as
                // "+44 20 7946 0958" with passcode 123456.
                Assert.Equal("Team", loaded.GetConferenceBridge("+44 (20) 7946-0958", "123456").Description);
                // The host code does not work as a passcode for lookup. It is recognised only by
                // IsHostConferenceDetails, which here is given a digits-only number.
                Assert.Null(loaded.GetConferenceBridge("+44 20 7946 0958", "999"));
                Assert.True(loaded.IsHostConferenceDetails("+442079460958", "999"));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(Details, false);
            }
        }

        [Fact]
        public void SavedBridgesComeBackInTheirOrder()
        {
            Registry.CurrentUser.DeleteSubKeyTree(Details, false);
            try
            {
                // Five bridges each get four numbers "+44 20 7946 00" + bridge + index, so bridge
                // 4, number 3 is "+44 20 7946 0043".
                new ConferenceConfiguration(Enumerable.Range(0, 5).Select(b => new ConferenceBridge("Bridge " + b, "123",
                    Enumerable.Range(0, 4).Select(n => new AccessNumber("+44 20 7946 00" + b + n)).ToList())).ToList()).PersistData();
                ConferenceConfiguration loaded = ConferenceConfiguration.LoadFromRegistry();
                Assert.Equal(new[] { "Bridge 0", "Bridge 1", "Bridge 2", "Bridge 3", "Bridge 4" }, loaded.ConferenceBridges.Select(b => b.Description));
                Assert.Equal(new[] { "+44 20 7946 0040", "+44 20 7946 0041", "+44 20 7946 0042", "+44 20 7946 0043" }, loaded.ConferenceBridges[4].AccessNumbers.Select(n => n.Number));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(Details, false);
            }
        }

        [Fact]
        public void ConferenceDetailsOf620AreMigrated()
        {
            Registry.CurrentUser.DeleteSubKeyTree(Details, false);
            // Records whether the add-in key already existed, so cleanup removes only what this
            // test created.
            RegistryKey addin = Registry.CurrentUser.OpenSubKey(AddIn);
            addin?.Close();
            // Writes the older layout: passcode and host code as values, and access numbers as
            // name-and-description values under ConferenceBridges.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Details620))
            {
                key.SetValue("PassCode", "4321");
                key.SetValue("HostCode", "8765");
                using (RegistryKey numbers = key.CreateSubKey("ConferenceBridges"))
                    numbers.SetValue("+1 212 555 0100", "New York");
            }
            try
            {
                // Loading turns the older details into one bridge with the default name
                // "Conference bridge 1".
                ConferenceBridge bridge = ConferenceConfiguration.LoadFromRegistry().ConferenceBridges.Single();
                Assert.Equal("Conference bridge 1", bridge.Description);
                Assert.Equal("8765", bridge.HostCode);
                Assert.Equal("+1 212 555 0100", bridge.AccessNumbers.Single().Number);
                // After migration the older key is gone.
                Assert.Null(Registry.CurrentUser.OpenSubKey(Details620));
                // A second load, now reading the migrated data, still carries the passcode 4321.
                Assert.Equal("4321", ConferenceConfiguration.LoadFromRegistry().ConferenceBridges.Single().PassCode);
            }
            finally
            {
                // If the add-in key did not exist before, the whole key is deleted; otherwise only
                // the ConferenceDetails subkey is.
                Registry.CurrentUser.DeleteSubKeyTree(addin == null ? AddIn : Details620, false);
                Registry.CurrentUser.DeleteSubKeyTree(Details, false);
            }
        }

        [Fact]
        public void WebConferenceProxyBypassAndEnumDescriptions()
        {
            Assert.Equal("http://www.example.com/meet/42", "Join www.example.com/meet/42 now".FindUrl());
            Assert.True("https://example.com".IsUrl());

            string dest = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // Writes a .reg file, named after the host, into dest\ProxyBypassList; it adds the
            // host as an empty value under the ProxyBypassList key.
            ProxyBypass.CreateProxyBypassRegistryFile("https://meet.example.com/x", dest);
            string reg = File.ReadAllText(Path.Combine(dest, "ProxyBypassList", "ProxyBypass.meet.example.com.reg"));
            Assert.Contains("[HKEY_LOCAL_MACHINE\\SOFTWARE\\Galdevia\\VALTETIA\\ProxyBypassList]" + Environment.NewLine + "\"meet.example.com\"=\"\"", reg);
            Directory.Delete(dest, true);

            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Galdevia\VALTETIA\ProxyBypassList"))
                key.SetValue("meet.example.com", "");
            try
            {
                // Only a host listed as a value under the ProxyBypassList key is bypassed.
                Assert.True(ProxyBypass.BypassProxy("https://meet.example.com/x"));
                Assert.False(ProxyBypass.BypassProxy("https://other.example.com/"));
            }
            finally
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Galdevia\VALTETIA\ProxyBypassList"))
                    key.DeleteValue("meet.example.com", false);
            }

            // Each member of the enum is listed in declaration order, using its Description
            // attribute where it has one and its name otherwise.
            Assert.Equal(new object[] { "Light blue", "Dark" }, ResourceUtilities.FillListWithEnum(Shade.Dark).ToArray());
        }
    }
}

/*
 * Builds a configuration resource holding one item of each kind, writes its path into the browser
 * add-in's machine registry key, registers BrowserAddin with ApplicationConfiguration and prints
 * what each setting reads back, then removes the registry value and the file. The try block covers
 * only building and writing the file. If it throws ArgumentException, the program prints the
 * refusal and returns 1 without touching the registry. The registry value goes under the same key
 * that BrowserAddin reports as its configuration key, and it is set before RegisterConfiguration
 * is called.
 */
using System;
using System.IO;
using System.Net;
using Microsoft.Win32;
using VALTETIA.Common;
using VALTETIA.CustomConfiguration;

// Plays the administrator's tool and the Browser Add-in: writes a custom configuration file,
// points the add-in's CustomConfiguration registry value at it, registers the add-in and prints
// what ApplicationConfiguration gives. "bad" as argument adds a rule whose regex is invalid.
class Program
{
    class Pattern : IPatternMatchingRule { public string Rule { get; set; } }
    /// <summary>
    /// Smallest IRangeMatchingRule: both bounds are digit strings, e.g. "441000" to "441999".
    /// </summary>
    class Range : IRangeMatchingRule { public string RangeFrom { get; set; } public string RangeTo { get; set; } }
    /// <summary>
    /// Gives ApplicationConfiguration the browser add-in's machine key and user data key names, the
    /// first being the key written below.
    /// </summary>
    class BrowserAddin : IApplicationConfiguration
    {
        public string ApplicationConfigurationKey { get { return ApplicationData.BrowserAddin.Registry; } }
        public string ApplicationUserDataKey { get { return ApplicationData.BrowserAddin.UserRegistry; } }
    }

    static int Main(string[] args)
    {
        // The same path is stored in the registry value and deleted at the end.
        string file = Path.Combine(Path.GetTempPath(), "VALTETIA.CustomConfiguration.resources");
        try
        {
            ConfigurationWriter writer = new ConfigurationWriter();
            writer.AddItem(new ServerConfigItem("http://127.0.0.1:8080/aie"));
            writer.AddItem(new ConferenceDialerConfigItem("^0+", "^9", "pin,code"));
            writer.AddItem(new CrmIntegrationConfigItem(new SfdcConfigItem("id", "secret", "http://127.0.0.1/cb", "http://127.0.0.1/login")));
            // "(0[0-9]{9}" opens a group that never closes, so it is not a valid regex. The other
            // choice matches a 0 followed by nine digits.
            writer.AddItem(new SmartTagPatternRuleConfigItem(new Pattern { Rule = args.Length > 0 && args[0] == "bad" ? "(0[0-9]{9}" : @"0[0-9]{9}" }));
            writer.AddItem(new SmartTagRangeRuleConfigItem(new Range { RangeFrom = "441000", RangeTo = "441999" }));
            // URL rules pair a URL regex (http or https, host starting "intranet.") with a number
            // rule, here x followed by four digits.
            writer.AddItem(new UrlPatternRuleConfigItem(@"^https?://intranet\.", new Pattern { Rule = @"x[0-9]{4}" }));
            writer.AddItem(new UrlRangeRuleConfigItem(@"^https?://crm\.", new Range { RangeFrom = "2000", RangeTo = "2999" }));
            writer.AddItem(new SubnetPatternRuleConfigItem("10.1.0.0", "255.255.0.0", new Pattern { Rule = @"ext [0-9]{3}" }));
            writer.AddItem(new SubnetRangeRuleConfigItem("192.168.5.0", "255.255.255.0", new Range { RangeFrom = "100", RangeTo = "199" }));
            // Only this call writes the file. Any ArgumentException from it or from an AddItem
            // lands in the catch below.
            writer.CreateResource(file);
        }
        catch (ArgumentException e)
        {
            Console.WriteLine("Refused: " + e.Message);
            return 1;
        }

        // CreateSubKey opens the key or creates it. Writing under LocalMachine usually needs
        // administrative rights.
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ApplicationData.BrowserAddin.Registry))
        {
            // The value name is the enum member's name, and the data is the resource file's full
            // path.
            key.SetValue(ApplicationData.RegistryElement.CustomConfiguration.ToString(), file);
        }
        ApplicationConfiguration.RegisterConfiguration(new BrowserAddin());

        Console.WriteLine("File: " + file);
        Console.WriteLine("ServerUrl: " + ApplicationConfiguration.ServerUrl);
        Console.WriteLine("ConferenceDialerConfiguration: " + ApplicationConfiguration.ConferenceDialerConfiguration);
        // Prints the CrmConfigItem inside the CRM configuration rather than the configuration
        // object itself.
        Console.WriteLine("CrmIntegrationConfiguration: " + ApplicationConfiguration.CrmIntegrationConfiguration.CrmConfigItem);
        Console.WriteLine("OfficePatternMatchingRules: " + string.Join("; ", ApplicationConfiguration.OfficePatternMatchingRules));
        Console.WriteLine("OfficeRangeMatchingRules: " + string.Join("; ", ApplicationConfiguration.OfficeRangeMatchingRules));
        // The local addresses that the subnet rules are checked against.
        IPAddress[] addresses = { IPAddress.Parse("10.1.2.3") };
        // Each URL matches exactly one of the two URL regexes above: the first matches the
        // intranet rule, the second the crm rule.
        foreach (string url in new[] { "http://intranet.example.com/", "http://crm.example.com/" })
        {
            Console.WriteLine("Browser rules for " + url + " at 10.1.2.3: "
                + string.Join("; ", ApplicationConfiguration.GetBrowserPatternMatchingRules(url, addresses)) + " | "
                + string.Join("; ", ApplicationConfiguration.GetBrowserRangeMatchingRules(url, addresses)));
        }
        Console.WriteLine("Reader.ToString():");
        // Reads the file directly, without going through the registry, and prints the reader's
        // ToString.
        Console.Write(new ConfigurationReader(file));

        // The key is opened writable (second argument true), which DeleteValue needs.
        using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ApplicationData.BrowserAddin.Registry, true))
        {
            key.DeleteValue(ApplicationData.RegistryElement.CustomConfiguration.ToString());
        }
        File.Delete(file);
        return 0;
    }
}

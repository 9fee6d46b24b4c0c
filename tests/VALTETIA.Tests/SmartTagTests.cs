/*
 * Tests the smart tag recogniser and action through the Office interop interfaces, with the host
 * side kept in memory. Site hands the recogniser Bag instances and records every committed tag, so
 * tests read back each tag's name, position, length and properties from a list. Configure writes a
 * custom configuration file and points the add-in's registry value at it, then clears the cached
 * rules so the next recognition reads them. xUnit builds a new instance for each test, so the
 * fields capture the registry state before each test. Dispose puts that state back, deletes the
 * temp file and clears the cache again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Microsoft.Office.Interop.SmartTag;
using Microsoft.Win32;
using VALTETIA.Common;
using VALTETIA.CommsDispatcher;
using VALTETIA.CustomConfiguration;
using VALTETIA.OfficeAddinCommon;
using VALTETIA.OfficeSmartTag;
using Xunit;

public class SmartTagTests : IDisposable
{
    const string App = "Word.Application";
    const string TagName = "urn:schemas-galdevia-com:ace:valtetia#smarttag";
    const string CallElement = "VALTETIA.OfficeSmartTag.CallElement";
    readonly string file = Path.GetTempFileName();
    /// <summary>
    /// Read when the instance is built, before any test writes, so Dispose knows whether to remove
    /// the whole key or only restore the value.
    /// </summary>
    readonly bool keyExisted = Registry.LocalMachine.OpenSubKey(ApplicationData.OfficeAddin.Registry) != null;
    /// <summary>
    /// The value the key held before the test, or null when it had none; Dispose writes it back, or
    /// deletes the value when this is null.
    /// </summary>
    readonly object previous = Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + ApplicationData.OfficeAddin.Registry, "CustomConfiguration", null);

    class Bag : ISmartTagProperties
    {
        public Dictionary<string, string> Values = new Dictionary<string, string>();
        public void Write(string key, string value) { Values[key] = value; }
        /// <summary>
        /// A key that was never written reads as null rather than throwing.
        /// </summary>
        public string get_Read(string key) { string v; return Values.TryGetValue(key, out v) ? v : null; }
    }

    class Site : ISmartTagRecognizerSite2
    {
        public List<Tuple<string, int, int, Bag>> Tags = new List<Tuple<string, int, int, Bag>>();
        public ISmartTagProperties GetNewPropertyBag() { return new Bag(); }
        /// <summary>
        /// The cast holds only while the recogniser commits bags it got from GetNewPropertyBag;
        /// tags are kept in commit order.
        /// </summary>
        public void CommitSmartTag2(string name, int start, int length, ISmartTagProperties bag) { Tags.Add(Tuple.Create(name, start, length, (Bag)bag)); }
    }

    class Pattern : IPatternMatchingRule { public string Rule { get; set; } }

    /// <summary>Points the Office add-in's CustomConfiguration value at a file written with the items.</summary>
    void Configure(Action<ConfigurationWriter> add)
    {
        ConfigurationWriter writer = new ConfigurationWriter();
        add(writer);
        writer.CreateResource(file);
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ApplicationData.OfficeAddin.Registry))
            key.SetValue(ApplicationData.RegistryElement.CustomConfiguration.ToString(), file);
        // Without this, rules read by an earlier test stay in use and the new file is ignored.
        ForgetCachedRules();
    }

    // OfficeConfiguration keeps the rules it read; null makes it read them again.
    static void ForgetCachedRules()
    {
        // Fields are found by name; if either is absent, GetField returns null and the SetValue
        // call throws.
        foreach (string field in new[] { "patternRules", "rangeRules" })
            typeof(OfficeConfiguration).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(OfficeConfiguration.Instance, null);
    }

    public void Dispose()
    {
        using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ApplicationData.OfficeAddin.Registry, true))
            if (previous != null)
                key.SetValue("CustomConfiguration", previous);
            else
                key?.DeleteValue("CustomConfiguration", false);
        // The key is removed only if this test created it, so settings already on the machine
        // survive.
        if (!keyExisted)
            Registry.LocalMachine.DeleteSubKeyTree(ApplicationData.OfficeAddin.Registry, false);
        File.Delete(file);
        ForgetCachedRules();
    }

    /// <summary>
    /// Each call builds a new recogniser, initialised as Word, and passes the whole text as one
    /// paragraph. The lcid is passed as the document language, which decides the country code given
    /// to national numbers: in the tests below, 2057 gives +44 and 1036 gives +33.
    /// </summary>
    static List<Tuple<string, int, int, Bag>> Recognise(string text, int lcid = 2057)
    {
        ISmartTagRecognizer2 recogniser = new SmartTagRecognizer();
        recogniser.SmartTagInitialize(App);
        Site site = new Site();
        recogniser.Recognize2(text, IF_TYPE.IF_TYPE_PARA, lcid, site, App, null);
        return site.Tags;
    }

    [Fact]
    public void RecogniseNationalNumber()
    {
        var tag = Assert.Single(Recognise("Ring 020 7946 0958 today."));
        Assert.Equal(TagName, tag.Item1);
        // The start is one-based: "Ring " puts the first digit at index 5, which is reported as 6;
        // the length 13 covers "020 7946 0958" with its spaces.
        Assert.Equal(6, tag.Item2);
        Assert.Equal(13, tag.Item3);
        // The stored number has the national 0 dropped and the country code prefixed.
        Assert.Equal("+442079460958", tag.Item4.get_Read(CallElement));
    }

    [Fact]
    public void RecogniseInternationalNumber()
    {
        var tag = Assert.Single(Recognise("New York: +1 212 555 0147"));
        Assert.Equal(11, tag.Item2);
        Assert.Equal("+12125550147", tag.Item4.get_Read(CallElement));
    }

    [Fact]
    public void RecogniseNumberForDocumentLanguage()
    {
        var tag = Assert.Single(Recognise("Appelez le 01 42 68 53 00", 1036));
        Assert.Equal("+33142685300", tag.Item4.get_Read(CallElement));
    }

    [Fact]
    public void RecogniseNothing()
    {
        Assert.Empty(Recognise("Mail alice@example.com on 3 May."));
    }

    [Fact]
    public void RecogniseCustomRuleFromConfiguration()
    {
        Configure(w => w.AddItem(new SmartTagPatternRuleConfigItem(new Pattern { Rule = @"x\d{4}" })));
        var tag = Assert.Single(Recognise("Reception is on x4711."));
        // A match from a configured rule is stored exactly as matched, with no normalisation.
        Assert.Equal("x4711", tag.Item4.get_Read(CallElement));
    }

    [Fact]
    public void CaptionNamesTheNumber()
    {
        ISmartTagAction2 action = new SmartTagAction();
        action.SmartTagInitialize(App);
        Bag bag = new Bag();
        bag.Write(CallElement, "+442079460958");
        // Verb 1 takes its caption from the bag's CallElement value, not from the tag text.
        Assert.Equal("Call +442079460958", action.get_VerbCaptionFromID2(1, App, 2057, bag, "020 7946 0958", null, null));
        // Without the recogniser's bag the tag text itself is the number.
        Assert.Equal("Call 0161 496 0123", action.get_VerbCaptionFromID2(1, App, 2057, null, "0161 496 0123", null, null));
    }

    [Fact]
    public void PersonVerbInTheBrowserCallsTheTextWithoutOutlook()
    {
        // The test runs without Outlook, so in the browser the person tag's text is the number.
        const string Browser = "InternetExplorer.Application";
        ISmartTagAction2 action = new SmartTagAction();
        action.SmartTagInitialize(Browser);
        Assert.Equal("Call 0161 496 0123", action.get_VerbCaptionFromID2(11, Browser, 2057, null, "0161 496 0123", null, null));
    }

    [Fact]
    public void InvokeCallsThroughTheDispatcher()
    {
        // Port 0 makes the system pick a free port; the listener is stopped at once so the call
        // server can bind that port.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        var log = new List<string>();
        new AieServer.CallServer(port) { Log = line => { lock (log) log.Add(line); } }.Start();
        Configure(w => w.AddItem(new ServerConfigItem("http://127.0.0.1:" + port)));
        ISmartTagAction2 action = new SmartTagAction();
        action.SmartTagInitialize(App);
        // The dispatcher picks its providers when first used; another test may have used it first.
        typeof(Dispatcher).TypeInitializer.Invoke(null, null);
        Bag bag = new Bag();
        bag.Write(CallElement, "+442079460958");
        action.InvokeVerb2(1, App, null, bag, "020 7946 0958", null, 2057);
        // Waits up to 10 s (100 tries of 100 ms) for the server to log its first request.
        for (int i = 0; i < 100 && log.Count == 0; i++)
            Thread.Sleep(100);
        lock (log)
            Assert.Contains(log, l => l.StartsWith("POST /thirdpartycall/v1") && l.Contains("tel:+442079460958"));
        // The dispatcher reads the reply on a pool thread: let it finish before the test ends.
        Thread.Sleep(2000);
    }
}

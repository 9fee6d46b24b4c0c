/*
 * Exercises the browser helper object and its toolbar against hosted pages: number marking,
 * choosing the page's country, refreshing after configuration changes, toolbar actions, COM
 * registration, and storing blocked hosts and country overrides. The class fixture runs once for
 * all tests here. It writes a configuration file holding a server address and a custom URL rule,
 * points the install registry values at that file, and starts a call server that records each
 * request line in Requests. Each test gets a new browser and helper object, joined in the
 * constructor and separated in Dispose. Dispose also clears the per-user values that tests change
 * and closes any dialogs left open.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using mshtml;
using SHDocVw;
using VALTETIA.BrowserAddin;
using VALTETIA.Common;
using VALTETIA.CommsDispatcher;
using VALTETIA.CustomConfiguration;
using Xunit;

// The browser add-in (001) in the Internet Explorer stand-in (stubs/InternetExplorer): the helper
// object marking pages, the toolbar's actions, and the settings under them. The fixture plays the
// installer, IE and the administrator (call server stand-in on a free port of 127.0.0.1, an
// intranet rule) and removes what it wrote.
public class BrowserAddinFixture : IDisposable
{
    /// <summary>
    /// Minimal rule object for the URL pattern item; only Rule is read from it.
    /// </summary>
    class Pattern : IPatternMatchingRule { public string Rule { get; set; } }

    const string IeKey = @"SOFTWARE\Microsoft\Internet Explorer";
    /// <summary>
    /// Receives the written configuration resource; Dispose deletes it.
    /// </summary>
    readonly string file = Path.GetTempFileName();
    /// <summary>
    /// True when the browser key was absent at construction; only then does the fixture create it
    /// with a Version value and remove it again in Dispose.
    /// </summary>
    readonly bool ieCreated = Registry.LocalMachine.OpenSubKey(IeKey) == null;
    /// <summary>
    /// Dispose deletes this subtree only when the value is not null, so an install key that already
    /// existed keeps its other contents.
    /// </summary>
    readonly string installCreated = TestRegistry.Missing(Registry.LocalMachine, ApplicationData.BrowserAddin.Registry);
    /// <summary>
    /// Filled from the call server's log callback on another thread, so every read, clear and write
    /// locks the list.
    /// </summary>
    public readonly System.Collections.Generic.List<string> Requests = new System.Collections.Generic.List<string>();

    public BrowserAddinFixture()
    {
        // Binding to port 0 makes the OS choose a free loopback port; the listener is stopped
        // right away so the call server can bind that same port.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        // Left running to the end of the run, as the telephony tests leave theirs.
        new AieServer.CallServer(port) { Log = line => { lock (Requests) Requests.Add(line); } }.Start();

        // The configuration gives the server URL on that port and a rule that marks "x" plus four
        // digits, only on URLs starting with http or https followed by "://intranet.".
        ConfigurationWriter writer = new ConfigurationWriter();
        writer.AddItem(new ServerConfigItem("http://127.0.0.1:" + port));
        writer.AddItem(new UrlPatternRuleConfigItem(@"^https?://intranet\.", new Pattern { Rule = @"x[0-9]{4}" }));
        writer.CreateResource(file);
        if (ieCreated)
            Registry.LocalMachine.CreateSubKey(IeKey).SetValue("Version", "11.0.9600.0");
        // The add-in finds its install directory and configuration file through these two values.
        RegistryKey install = Registry.LocalMachine.CreateSubKey(ApplicationData.BrowserAddin.Registry);
        install.SetValue(ApplicationData.RegistryElement.InstallDirectory.ToString(), AppDomain.CurrentDomain.BaseDirectory);
        install.SetValue(ApplicationData.RegistryElement.CustomConfiguration.ToString(), file);
        // The toolbar starts the IP data update: it asks this machine, where nothing answers.
        Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Galdevia\VALTETIA").SetValue("DownloadUrl", "http://127.0.0.1:9/");
    }

    public void Dispose()
    {
        // Values only: the add-in keeps its keys open, and Mono shares one handle per key.
        RegistryKey install = Registry.LocalMachine.OpenSubKey(ApplicationData.BrowserAddin.Registry, true);
        // DeleteValue with false does not throw when a test already removed the value.
        install.DeleteValue(ApplicationData.RegistryElement.InstallDirectory.ToString(), false);
        install.DeleteValue(ApplicationData.RegistryElement.CustomConfiguration.ToString(), false);
        Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Galdevia\VALTETIA").DeleteValue("DownloadUrl", false);
        if (installCreated != null)
            Registry.LocalMachine.DeleteSubKeyTree(installCreated, false);
        if (ieCreated)
            Registry.LocalMachine.DeleteSubKeyTree(IeKey, false);
        // The user's key stays (each test removes its values): under Mono the add-in's listener for
        // other processes' changes (ExternalConfigurationChanges) wakes at shutdown and reloads it.
        File.Delete(file);
    }
}

public class BrowserAddinTests : IClassFixture<BrowserAddinFixture>, IDisposable
{
    /// <summary>
    /// The .co.uk host makes UK the page country. The page holds: a plain number, a tel link with a
    /// number and one without, a visible input with a number, a hidden one, and one with no number.
    /// It also has a textarea, an editable paragraph and a div with a special id, all of which must
    /// stay unmarked. Three numbers are marked.
    /// </summary>
    const string Url = "http://www.example.co.uk/contact.html";
    const string Page = "<html><head><title>t</title></head><body>"
        + "<p>Sales: 020 7946 0018 today</p>"
        + "<p><a href=\"tel:+447700900461\">mobile</a><a href=\"tel:none\">none</a></p>"
        + "<p><input type=\"text\" value=\"0161 496 0753\"/><input type=\"hidden\" value=\"0161 496 0754\"/><input type=\"text\" value=\"no number\"/></p>"
        + "<textarea>020 7946 0192</textarea><p contenteditable=\"true\">020 7946 0193</p><div id=\"WzTtDiV\">020 7946 0194</div>"
        + "</body></html>";

    /// <summary>
    /// Static, so each test's browser is built with a different value from 0x100 upwards.
    /// </summary>
    static int nextWindow = 0x100;
    readonly BrowserAddinFixture fixture;
    readonly WebBrowserClass browser = new WebBrowserClass(nextWindow++);
    readonly AddinBho bho = new AddinBho();

    public BrowserAddinTests(BrowserAddinFixture fixture)
    {
        this.fixture = fixture;
        // Sites the helper object on this test's browser so it hooks the browser's events before
        // any navigation.
        bho.SetSite(browser);
    }

    public void Dispose()
    {
        // Unsites the helper. Then clears the per-user values and subkeys that Configure and
        // toolbar clicks write, so no test inherits another's settings.
        bho.SetSite(null);
        RegistryKey user = Registry.CurrentUser.CreateSubKey(ApplicationData.BrowserAddin.UserRegistry);
        user.DeleteValue("Enabled", false);
        foreach (string sub in new[] { "BlockedHost", "Css", "IsoOverrideHost" })
            user.DeleteSubKeyTree(sub, false);
        // ToArray takes a copy first, because closing a form removes it from OpenForms during the
        // loop.
        foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
            form.Close();
    }

    HTMLDocumentClass Document { get { return browser.HtmlDocument; } }

    /// <summary>
    /// Reads the call attribute of each marked element, in document order; the assertions compare
    /// against these normalised numbers.
    /// </summary>
    string[] Marked()
    {
        return Document.getElementsByTagName(Constants.MatchedElementTag).Cast<IHTMLElement>().Select(e => (string)e.getAttribute(Constants.CallElementAttr, 0)).ToArray();
    }

    /// <summary>
    /// Takes the current configuration, applies the change, writes it back through the manager,
    /// then waits so the change listener has taken it in before the test asserts.
    /// </summary>
    static void Configure(Action<BrowserConfiguration> change)
    {
        BrowserConfiguration config = ConfigurationManager.Instance.Configuration;
        change(config);
        ConfigurationManager.Instance.UpdateConfiguration(config);
        Settle();
    }

    /// <summary>Once a toolbar started it, ExternalConfigurationChanges takes in each change on a pool
    /// thread; changes made faster than that can come back to it as another process's.</summary>
    static void Settle()
    {
        Thread.Sleep(100);
    }

    /// <summary>
    /// Clicking a toolbar item writes configuration the same way, so the same wait follows.
    /// </summary>
    static void Click(ToolStripItem item)
    {
        item.PerformClick();
        Settle();
    }

    [Fact]
    public void LoadedPageGetsItsNumbersMarkedWithStyleSheetScriptAndHoverHandlers()
    {
        browser.Navigate(Url, Page);

        // Traced: "020 7946 0018" on a UK page loses its leading 0 and gains +44, giving
        // +442079460018. The tel link keeps its own number, the visible input gives +441614960753,
        // and the hidden input is skipped.
        Assert.Equal(new[] { "+442079460018", "+447700900461", "+441614960753" }, Marked());
        Assert.Equal("avayaelement.GaldeviaMatchedElement  { color:  rgb(0, 0, 255); }", Document.getElementsByTagName("style").Cast<IHTMLElement>().Single().innerText);
        Assert.Equal(JavaScript.Script, Document.Scripts.Single());
        Assert.Contains("galdeviaAddin556C73820153440BBDEDE2E56964B840 = {", JavaScript.Script);
        // The first marked element must take the hover event, which shows the handler was
        // attached.
        Assert.True(((HTMLElementClass)Document.getElementsByTagName(Constants.MatchedElementTag).Cast<object>().First()).FireEvent("onmouseover"));
        Assert.NotNull(Document.getElementById(Constants.DOMLock));
    }

    [Fact]
    public void BlockedElementsAreLeftAloneTelLinksAndTextInputsAreWrappedWhole()
    {
        browser.Navigate(Url, Page);
        IHTMLElement[] marked = Document.getElementsByTagName(Constants.MatchedElementTag).Cast<IHTMLElement>().ToArray();

        // The second marked element is the tel link, wrapped whole with its text unchanged.
        Assert.Equal("<A href=\"tel:+447700900461\">mobile</A>", marked[1].innerHTML);
        // The third marked element wraps the text input, which takes the marking colour itself.
        Assert.Equal("INPUT", ((IHTMLDOMNode)marked[2]).firstChild.nodeName);
        Assert.Equal("rgb(0, 0, 255)", ((IHTMLElement)((IHTMLDOMNode)marked[2]).firstChild).style.color);
        // Each of these must still appear unchanged in the body's markup.
        foreach (string untouched in new[] { "<TEXTAREA>020 7946 0192</TEXTAREA>", ">020 7946 0193</P>", ">020 7946 0194</DIV>", "<A href=\"tel:none\">none</A>" })
            Assert.Contains(untouched, Document.body.outerHTML);
    }

    [Fact]
    public void PageIsRescannedAfterFurtherDownloadsAndWhenItChangesItself()
    {
        browser.Navigate(Url, "<html><head></head><body><p>020 7946 0018</p></body></html>");
        // A complete refresh gives a fresh document that raises only DownloadComplete; marking
        // must still happen on that event alone.
        object level = (int)RefreshConstants.REFRESH_COMPLETELY;
        browser.Refresh2(ref level); // a fresh document, only DownloadComplete
        Assert.Equal(new[] { "+442079460018" }, Marked());

        // FlushChanges delivers the DOM change, so the appended number is marked after the first
        // one.
        Document.body.insertAdjacentHTML("beforeEnd", "<p>New: 0117 496 0123</p>");
        Document.FlushChanges();
        Assert.Equal(new[] { "+442079460018", "+441174960123" }, Marked());
    }

    [Fact]
    public void SecondChangeOfThePageIsMarkedToo()
    {
        browser.Navigate(Url, "<html><head></head><body><p>020 7946 0018</p><p>Closed</p></body></html>");
        Document.body.insertAdjacentHTML("beforeEnd", "<p>New: 0117 496 0123</p>");
        Document.FlushChanges();
        // Changing the second paragraph, which sits above the appended one, places +441134960444
        // between the other two in document order.
        Document.getElementsByTagName("p").Cast<IHTMLElement>().ElementAt(1).innerText = "Now call Leeds on 0113 496 0444";
        Document.FlushChanges();
        Assert.Equal(new[] { "+442079460018", "+441134960444", "+441174960123" }, Marked());
    }

    [Fact]
    public void PageCountryIsTheOverrideElseDomainElseHostAddressElseDesktop()
    {
        // A .de host makes Germany the country: "030 12345678" becomes +493012345678.
        browser.Navigate("http://www.example.de/", "<html><head></head><body><p>030 12345678</p></body></html>");
        Assert.Equal(new[] { "+493012345678" }, Marked());
        Assert.Equal("de", new WebPage("http://www.example.de/").IsoCode);
        // A numeric host with no country domain is resolved from its address; a .com host falls
        // back to the desktop country.
        Assert.Equal("au", new WebPage("http://1.0.0.1/").IsoCode);
        Assert.Equal(IsoUtilities.DesktopIsoCode, new WebPage("http://www.example.com/").IsoCode);
        // The override is set for another path on the same host and still applies, because
        // overrides go by host. DefaultIsoCode keeps the country taken from the domain.
        Configure(c => c.IsoOverride["http://www.example.de/other"] = "fr");
        WebPage page = new WebPage("http://www.example.de/");
        Assert.Equal("fr", page.IsoCode);
        Assert.Equal("de", page.DefaultIsoCode);
    }

    [Fact]
    public void CustomUrlRuleOfTheConfigurationMarksItsNumbersOnItsPagesOnly()
    {
        // The custom rule from the fixture applies only on the intranet host; the same text on
        // another host gives no marks.
        browser.Navigate("http://intranet.example.com/", "<html><head></head><body><p>Reception x4711</p></body></html>");
        Assert.Equal(new[] { "x4711" }, Marked());
        browser.Navigate("http://www.example.com/", "<html><head></head><body><p>Reception x4711</p></body></html>");
        Assert.Empty(Marked());
    }

    [Fact]
    public void HoverShowsTheCallMenuAndItsButtonCallsTheNumberThroughTheServer()
    {
        // Re-runs the Dispatcher's static constructor after registering the configuration so it
        // picks the fixture's server.
        ApplicationConfiguration.RegisterConfiguration(ConfigurationManager.Instance);
        typeof(Dispatcher).TypeInitializer.Invoke(null, null); // the dispatcher picks its server when first used
        lock (fixture.Requests) fixture.Requests.Clear();
        browser.Navigate(Url, Page);

        ((HTMLElementClass)Document.getElementsByTagName(Constants.MatchedElementTag).Cast<object>().First()).FireEvent("onmouseover");
        // Hovering runs a script that shows the call menu built as a list.
        Assert.StartsWith("galdeviaAddin556C73820153440BBDEDE2E56964B840.show('<ul", Document.Scripts.Last());
        Assert.True(((HTMLElementClass)Document.getElementById(Constants.CallButtonID)).FireEvent("onclick"));

        // Polls for up to 5 seconds (50 × 100 ms) for the server to log a request.
        for (int i = 0; i < 50 && fixture.Requests.Count == 0; i++) Thread.Sleep(100);
        lock (fixture.Requests) Assert.Contains(fixture.Requests, r => r.StartsWith("POST /thirdpartycall") && r.Contains("tel:+442079460018"));
    }

    [Fact]
    public void EditedInputIsUnmarkedWithoutANumberAndMarkedAgainWithOne()
    {
        browser.Navigate(Url, Page);
        HTMLInputElementClass input = (HTMLInputElementClass)Document.getElementsByTagName("input").Cast<object>().First();
        IHTMLElement marker = ((IHTMLElement)input).parentElement;

        // Without a number the marker stays in place, its call attribute becomes empty and the
        // input loses its colour.
        input.value = "call me";
        input.FireEvent("onchange");
        Assert.Equal(string.Empty, marker.getAttribute(Constants.CallElementAttr, 0));
        Assert.Null(((IHTMLElement)input).style.color);

        // A new number marks the same wrapper again: "0113 496 0001" becomes +441134960001.
        input.value = "0113 496 0001";
        input.FireEvent("onchange");
        Assert.Equal("+441134960001", marker.getAttribute(Constants.CallElementAttr, 0));
    }

    [Fact]
    public void ConfigurationChangesRefreshThePage()
    {
        browser.Navigate(Url, Page);
        Configure(c => c.Enabled = false);
        Assert.Empty(Marked());
        Configure(c => c.Enabled = true);
        Assert.Equal(3, Marked().Length);
        // BlockedConfiguration's operators add and remove a page's host; blocking the page removes
        // every mark.
        Configure(c => c.Blocked += Url);
        Assert.Empty(Marked());
        // The restored marks pick up the new background colour in the single style element.
        Configure(c => { c.Blocked -= Url; c.Css.BackgroundColor = Color.Red; });
        Assert.Equal(3, Marked().Length);
        Assert.Contains("background-color: rgb(255, 0, 0);", Document.getElementsByTagName("style").Cast<IHTMLElement>().Single().innerText);
    }

    [Fact]
    public void ChangeFromTheSetupToolReloadsTheConfigurationOnce()
    {
        int reloads = 0;
        // Interlocked is used because the reload is raised on a pool thread.
        ConfigurationManager.ConfigurationUpdatedEventHandler counter = (s, e) => Interlocked.Increment(ref reloads);
        // Waits after Start and only then subscribes, so a reload caused by starting is not
        // counted.
        ExternalConfigurationChanges.Start();
        Settle();
        ConfigurationManager.Instance.ConfigurationUpdated += counter;
        try
        {
            // Signalling the named event acts as the setup tool announcing a change; exactly one
            // reload must follow within 500 ms.
            using (EventWaitHandle setupTool = new EventWaitHandle(false, EventResetMode.ManualReset, @"Galdevia.IE.506A7AF0-14AB-47c3-997A-DD03D5B29E84"))
                setupTool.Set();
            Thread.Sleep(500);
        }
        finally
        {
            ConfigurationManager.Instance.ConfigurationUpdated -= counter;
        }
        Assert.Equal(1, reloads);
    }

    [Fact]
    public void HostGetsTheSiteBackAsTheInterfaceItAsks()
    {
        // The IUnknown interface ID; the helper must hand back the browser object itself.
        Guid unknown = new Guid("00000000-0000-0000-C000-000000000046");
        object site;
        ((IObjectWithSite)bho).GetSite(ref unknown, out site);
        Assert.Same(browser, site);
        // Releasing the reference GetIUnknownForObject added must leave zero, so GetSite kept no
        // extra reference.
        Assert.Equal(0, Marshal.Release(Marshal.GetIUnknownForObject(browser))); // no reference left behind
        // Asking for any other interface makes GetSite throw.
        Assert.Throws<InvalidCastException>(() => { Guid other = typeof(IObjectWithSite).GUID; ((IObjectWithSite)bho).GetSite(ref other, out site); });
    }

    [Fact]
    public void FocusedTabUpdatesItsToolbarsUntilTheBrowserQuits()
    {
        int updates = 0;
        browser.Navigate(Url, Page);
        // Handlers are keyed by the browser's window handle. Leaving and then entering the
        // interactive state counts as the tab gaining focus.
        BrowserHelperEventManager.Instance.AddHelperUpdatedHandler(browser.HWND, (s, e) => updates++);
        browser.SetWindowState(0);
        browser.SetWindowState((uint)WindowState.INTERACTIVE);
        Assert.Equal(1, updates);
        Assert.Equal(Url, BrowserHelperEventManager.Instance.ActiveHelper.Url);
        Assert.Equal("uk", BrowserHelperEventManager.Instance.ActiveHelper.Iso);

        // After Quit, a new handler for the same window must not be called on focus.
        browser.Quit();
        BrowserHelperEventManager.Instance.AddHelperUpdatedHandler(browser.HWND, (s, e) => updates++);
        browser.SetWindowState(0);
        browser.SetWindowState((uint)WindowState.INTERACTIVE);
        Assert.Equal(1, updates);
    }

    [Fact]
    public void ComRegistrationWritesTheKeysIeLooksForAndRemovesThem()
    {
        const string bhoKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\Browser Helper Objects\{18AC984C-D2A5-4185-ACC9-AECE38F2C983}";
        const string toolbar = "{72188C15-44B0-4DDF-9ADF-0F6AF46FFD28}";
        // Notes which keys the test itself creates, so only those are deleted at the end.
        string createdBhoKey = TestRegistry.Missing(Registry.LocalMachine, bhoKey);
        string createdToolbarKey = TestRegistry.Missing(Registry.LocalMachine, @"SOFTWARE\Microsoft\Internet Explorer\Toolbar");
        string createdClassKey = TestRegistry.Missing(Registry.ClassesRoot, @"CLSID\" + toolbar);
        AddinBho.Register(typeof(AddinBho));
        AddinToolbar.Register(typeof(AddinToolbar));
        // Registering writes NoExplorer = 1 under the helper's key, a value for the toolbar under
        // the browser's Toolbar key, and a category subkey under the toolbar's class.
        Assert.Equal(1, Registry.LocalMachine.OpenSubKey(bhoKey).GetValue("NoExplorer"));
        Assert.NotNull(Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Internet Explorer\Toolbar").GetValue(toolbar));
        Assert.NotNull(Registry.ClassesRoot.OpenSubKey(@"CLSID\" + toolbar + @"\Implemented Categories\{00021494-0000-0000-C000-000000000046}"));

        // Unregistering removes the helper's key and the toolbar value; keys that existed before
        // are kept.
        AddinBho.Unregister(typeof(AddinBho));
        AddinToolbar.Unregister(typeof(AddinToolbar));
        Assert.Null(Registry.LocalMachine.OpenSubKey(bhoKey));
        Assert.Null(Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Internet Explorer\Toolbar").GetValue(toolbar));
        foreach (string created in new[] { createdBhoKey, createdToolbarKey }.Where(k => k != null))
            Registry.LocalMachine.DeleteSubKeyTree(created, false);
        if (createdClassKey != null)
            Registry.ClassesRoot.DeleteSubKeyTree(createdClassKey, false);
    }

    [Fact]
    public void BlockedAndIsoConfigurationsGoByHostAndPersist()
    {
        RegistryKey key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Galdevia\VALTETIA\BrowserAddinTests");
        try
        {
            BlockedConfiguration blocked = new BlockedConfiguration(key.CreateSubKey("Blocked"));
            // Null, empty and unknown hosts are not blocked, while youtube.com is blocked with
            // nothing added.
            Assert.False(blocked[null] || blocked[string.Empty] || blocked["http://a.example.com/"]);
            Assert.True(blocked["https://www.youtube.com/watch"]);
            // Entries go by host: removing a b.example.com URL with another path unblocks that
            // host. Only "a.example.com" is stored as a value name.
            blocked += "http://a.example.com/x";
            blocked += "http://b.example.com/";
            blocked -= "http://b.example.com/y";
            blocked.PersistData(key.CreateSubKey("Blocked"));
            BlockedConfiguration read = new BlockedConfiguration(key.CreateSubKey("Blocked"));
            Assert.True(read["http://a.example.com/other"]);
            Assert.False(read["http://b.example.com/"]);
            Assert.Equal(new[] { "a.example.com" }, key.CreateSubKey("Blocked").GetValueNames());

            IsoConfiguration iso = new IsoConfiguration(key.CreateSubKey("Iso"));
            Assert.Null(iso["http://a.example.com/"]);
            // Setting an empty string clears an override, so b.example.com reads back as null. A
            // null URL also reads null.
            iso["http://a.example.com/"] = "de";
            iso["http://b.example.com/"] = "fr";
            iso["http://b.example.com/"] = string.Empty;
            iso.PersistData(key.CreateSubKey("Iso"));
            IsoConfiguration isoRead = new IsoConfiguration(key.CreateSubKey("Iso"));
            Assert.Equal("de", isoRead["http://a.example.com/page"]);
            Assert.Null(isoRead["http://b.example.com/"]);
            Assert.Null(isoRead[null]);
        }
        finally
        {
            Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\Galdevia\VALTETIA\BrowserAddinTests");
        }
    }

    /// <summary>
    /// The toolbar is sited before navigating, so it sees the page load and shows that page's
    /// state.
    /// </summary>
    AddinToolbar SitedToolbar()
    {
        AddinToolbar toolbar = new AddinToolbar();
        toolbar.SetSite(browser);
        browser.Navigate(Url, Page);
        return toolbar;
    }

    static ToolStripItem Item(AddinToolbar toolbar, string name)
    {
        // The toolbar's first child control is its ToolStrip; items are looked up by name.
        return ((ToolStrip)toolbar.Controls[0]).Items[name];
    }

    [Fact]
    public void ToolbarShowsThePageAndSwitchesTheAddinAndThePageBlock()
    {
        AddinToolbar toolbar = SitedToolbar();
        // Tooltips show the add-in's state and the page country's dialling code.
        Assert.Equal(VALTETIA.Languages.Properties.Resources.applicationStatusEnabled, Item(toolbar, "ApplicationStatusButton").ToolTipText);
        Assert.EndsWith("(+44)", Item(toolbar, "IsoDropDownButton").ToolTipText);

        // Each click switches the global Enabled flag, which clears or restores the marks.
        Click(Item(toolbar, "ApplicationStatusButton"));
        Assert.False(ConfigurationManager.Instance.Configuration.Enabled);
        Assert.Equal(VALTETIA.Languages.Properties.Resources.applicationStatusDisabled, Item(toolbar, "ApplicationStatusButton").ToolTipText);
        Assert.Empty(Marked());
        Click(Item(toolbar, "ApplicationStatusButton"));
        Assert.True(ConfigurationManager.Instance.Configuration.Enabled);

        // The page button blocks or unblocks the current URL's host and updates its tooltip and
        // the marks.
        Click(Item(toolbar, "PageStatusButton"));
        Assert.True(ConfigurationManager.Instance.Configuration.Blocked[Url]);
        Assert.Equal(VALTETIA.Languages.Properties.Resources.pageStatusBlocked, Item(toolbar, "PageStatusButton").ToolTipText);
        Assert.Empty(Marked());
        Click(Item(toolbar, "PageStatusButton"));
        Assert.False(ConfigurationManager.Instance.Configuration.Blocked[Url]);
        Assert.Equal(3, Marked().Length);
    }

    [Fact]
    public void ToolbarCountryPickerOverridesThePageCountryAndDefaultClearsIt()
    {
        AddinToolbar toolbar = SitedToolbar();
        ToolStripDropDownButton countries = (ToolStripDropDownButton)Item(toolbar, "IsoDropDownButton");
        // The second drop-down entry opens the country picker, which lists every known country.
        countries.DropDownItems[1].PerformClick();
        IsoSelector picker = Application.OpenForms.OfType<IsoSelector>().Single();
        Assert.Equal(CountryNames.Instance.Countries.Count, picker.Controls.OfType<ListView>().Single().Items.Count);
        picker.Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>().First(i => ((CountryName)i.Tag).Iso == "de").Selected = true;
        picker.AcceptButton.PerformClick();
        Settle();

        Assert.Equal("de", ConfigurationManager.Instance.Configuration.IsoOverride[Url]);
        Assert.EndsWith("(+49)", countries.ToolTipText);
        // With a German override the same national number becomes +492079460018.
        Assert.Equal("+492079460018", Marked()[0]);

        // The first entry restores the default: the override is removed and UK numbering comes
        // back.
        Click(countries.DropDownItems[0]);
        Assert.Null(ConfigurationManager.Instance.Configuration.IsoOverride[Url]);
        Assert.Equal("+442079460018", Marked()[0]);
    }

    [Fact]
    public void DisposedToolbarNoLongerFollowsTheConfiguration()
    {
        AddinToolbar toolbar = SitedToolbar();
        ToolStripItem status = Item(toolbar, "ApplicationStatusButton");
        // After Dispose the toolbar stops listening, so its tooltip keeps showing the enabled
        // text.
        toolbar.Dispose();
        Configure(c => c.Enabled = false);
        Assert.Equal(VALTETIA.Languages.Properties.Resources.applicationStatusEnabled, status.ToolTipText);
    }

    [Fact]
    public void ColourDialogStoresTheCustomColourForMarkedNumbers()
    {
        AddinToolbar toolbar = SitedToolbar();
        Item(toolbar, "CssButton").PerformClick();
        PageMarkingStyleSelector dialog = Application.OpenForms.OfType<PageMarkingStyleSelector>().Single();
        ((ComboBox)dialog.Controls.Find("comboBoxColor", true)[0]).SelectedItem = PageStyleColor.Custom;
        ((NumericUpDown)dialog.Controls.Find("numericRed", true)[0]).Value = 255;
        ((NumericUpDown)dialog.Controls.Find("numericGreen", true)[0]).Value = 200;
        ((NumericUpDown)dialog.Controls.Find("numericBlue", true)[0]).Value = 0;
        ((Button)dialog.Controls.Find("buttonOK", true)[0]).PerformClick();
        Settle();

        Assert.Equal(Color.FromArgb(255, 200, 0).ToArgb(), ConfigurationManager.Instance.Configuration.Css.BackgroundColor.ToArgb());
        // The colour is stored under the Css subkey as the decimal string of its ARGB value, and
        // the page's style sheet is rebuilt with it.
        Assert.Equal(Color.FromArgb(255, 200, 0).ToArgb().ToString(), Registry.CurrentUser.OpenSubKey(ApplicationData.BrowserAddin.UserRegistry + @"\Css").GetValue("bgColor"));
        Assert.Contains("background-color: rgb(255, 200, 0);", Document.getElementsByTagName("style").Cast<IHTMLElement>().Single().innerText);
    }
}

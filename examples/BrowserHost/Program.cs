using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32;
using mshtml;
using SHDocVw;
using VALTETIA.BrowserAddin;
using VALTETIA.Common;
using VALTETIA.CustomConfiguration;

// Plays Internet Explorer with the browser add-in installed: the installer's and the
// administrator's registry values (install folder, custom configuration file with the call
// server) and the add-in's COM registration (as regasm /codebase), then one IE tab (the IE
// stand-in of stubs/InternetExplorer) that creates the helper object whose CLSID it finds under
// Browser Helper Objects, sites it, loads pages from Pages/ and prints what the helper made of them;
// then the user hovers a number, clicks call, edits the input, the page changes itself, the
// add-in is switched off, a page blocked, and IE quits.
// Usage: BrowserHost.exe <serverUrl>             (the page jobs)
//        BrowserHost.exe <serverUrl> toolbar [shotDir]  (also the toolbar in a window, see Toolbar.cs)
//        BrowserHost.exe <serverUrl> unregister  (regasm /unregister: removes the add-in's keys)
static class Program
{
    class Pattern : IPatternMatchingRule { public string Rule { get; set; } }

    const string BhoKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\Browser Helper Objects\";
    const string ToolbarKey = @"SOFTWARE\Microsoft\Internet Explorer\Toolbar";
    const string BandCategory = @"\Implemented Categories\{00021494-0000-0000-C000-000000000046}";
    static readonly Assembly addin = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VALTETIA.BrowserAddin.dll"));
    static WebBrowserClass browser;

    [STAThread]
    static void Main(string[] args)
    {
        if (args.Length > 1 && args[1] == "unregister")
        {
            Console.WriteLine("== regasm /unregister VALTETIA.BrowserAddin.dll ==");
            PrintKeys(Regasm(typeof(ComUnregisterFunctionAttribute)));
            return;
        }
        Install(args[0]);
        browser = new WebBrowserClass(0x1234);
        // IE creates the helper object it finds under Browser Helper Objects and sites it
        IObjectWithSite bho = (IObjectWithSite)Create(Registry.LocalMachine.OpenSubKey(BhoKey).GetSubKeyNames().Single());
        bho.SetSite(browser);

        if (args.Length > 1 && args[1] == "toolbar")
        {
            ToolbarHost.Run(browser, (AddinToolbar)Create(Registry.LocalMachine.OpenSubKey(ToolbarKey).GetValueNames().Single()), args.Length > 2 ? args[2] : null);
            return;
        }

        Open("http://www.example.co.uk/contact.html", "uk.html");

        Console.WriteLine("== mouse over the first number, then click call ==");
        HTMLElementClass number = Marked().First();
        number.FireEvent("onmouseover");
        Console.WriteLine("script run: " + browser.HtmlDocument.Scripts.Last());
        ((HTMLElementClass)browser.HtmlDocument.getElementById("galdeviaCallButton")).FireEvent("onclick");
        Thread.Sleep(2000); // the call goes out on a pool thread

        Console.WriteLine("== the user edits the input ==");
        HTMLInputElementClass input = (HTMLInputElementClass)browser.HtmlDocument.getElementsByTagName("input").Cast<object>().First();
        foreach (string typed in new[] { "call me later", "0113 496 0001" })
        {
            input.value = typed;
            input.FireEvent("onchange");
            Console.WriteLine(((IHTMLElement)input).parentElement.outerHTML);
        }

        Console.WriteLine("== the page adds a paragraph, rewrites another, then a number inside its mark ==");
        browser.HtmlDocument.body.insertAdjacentHTML("beforeEnd", "<p>New branch: 0117 496 0123</p>");
        PrintChange();
        browser.HtmlDocument.getElementsByTagName("p").Cast<IHTMLElement>().First().innerText = "Now call Leeds on 0113 496 0444";
        PrintChange();
        ((IHTMLDOMTextNode)((IHTMLDOMNode)Marked().Last()).firstChild).data = "0117 496 0999";
        PrintChange();

        Open("http://www.example.de/impressum.html", "de.html");
        Open("http://www.example.org/about.html", "none.html");
        Open("http://intranet.example.com/", "<html><head></head><body><p>Reception: x4711</p></body></html>");

        Console.WriteLine("== add-in switched off ==");
        BrowserConfiguration config = ConfigurationManager.Instance.Configuration;
        config.Enabled = false;
        ConfigurationManager.Instance.UpdateConfiguration(config);
        Open("http://www.example.co.uk/contact.html", "uk.html");
        config.Enabled = true;
        ConfigurationManager.Instance.UpdateConfiguration(config);

        Console.WriteLine("== www.example.co.uk blocked ==");
        config.Blocked += "http://www.example.co.uk/";
        ConfigurationManager.Instance.UpdateConfiguration(config);
        Open("http://www.example.co.uk/contact.html", "uk.html");
        config.Blocked -= "http://www.example.co.uk/";
        ConfigurationManager.Instance.UpdateConfiguration(config);

        Console.WriteLine("== the tab goes to the back and comes to the front again ==");
        browser.SetWindowState(0);
        browser.SetWindowState((uint)WindowState.INTERACTIVE);
        HelperUpdatedEventArgs active = BrowserHelperEventManager.Instance.ActiveHelper;
        Console.WriteLine("active helper: " + active.Url + " country " + active.Iso + " (default " + active.DefaultIso + ")");

        browser.Quit();
        bho.SetSite(null);
    }

    /// <summary>What the installer, IE and the administrator leave in the registry.</summary>
    static void Install(string serverUrl)
    {
        string file = Path.Combine(Path.GetTempPath(), "VALTETIA.BrowserAddin.resources");
        ConfigurationWriter writer = new ConfigurationWriter();
        writer.AddItem(new ServerConfigItem(serverUrl));
        writer.AddItem(new UrlPatternRuleConfigItem(@"^https?://intranet\.", new Pattern { Rule = @"x[0-9]{4}" }));
        writer.CreateResource(file);
        Registry.CurrentUser.DeleteSubKeyTree(ApplicationData.BrowserAddin.UserRegistry, false); // a user new to the add-in
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Internet Explorer"))
            key.SetValue("Version", "11.0.9600.19036");
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ApplicationData.BrowserAddin.Registry))
        {
            key.SetValue(ApplicationData.RegistryElement.InstallDirectory.ToString(), AppDomain.CurrentDomain.BaseDirectory);
            key.SetValue(ApplicationData.RegistryElement.CustomConfiguration.ToString(), file);
        }
        // The toolbar starts the IP data update: it asks this machine, where nothing answers.
        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Galdevia\VALTETIA"))
            key.SetValue("DownloadUrl", "http://127.0.0.1:9/");
        Console.WriteLine("== regasm /codebase VALTETIA.BrowserAddin.dll ==");
        PrintKeys(Regasm(typeof(ComRegisterFunctionAttribute)));
    }

    /// <summary>regasm: calls the registration (or unregistration) methods of the add-in's COM-visible
    /// classes with their type (the assembly keeps COM's default: visible); returns those classes.</summary>
    static Type[] Regasm(Type function)
    {
        Type[] classes = addin.GetExportedTypes().Where(t => t.IsClass && !t.IsAbstract && ((ComVisibleAttribute)Attribute.GetCustomAttribute(t, typeof(ComVisibleAttribute)) ?? new ComVisibleAttribute(true)).Value).ToArray();
        foreach (Type t in classes)
            foreach (MethodInfo method in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(m => m.IsDefined(function, false)))
                method.Invoke(null, new object[] { t });
        return classes;
    }

    /// <summary>Prints the keys the classes have where IE looks for add-ins, or that none is left.</summary>
    static void PrintKeys(Type[] classes)
    {
        string[] keys = classes.Select(t => t.GUID.ToString("B").ToUpper()).SelectMany(clsid =>
        {
            RegistryKey bho = Registry.LocalMachine.OpenSubKey(BhoKey + clsid);
            object band = Registry.LocalMachine.OpenSubKey(ToolbarKey)?.GetValue(clsid);
            return new[] {
                bho != null ? @"HKLM\" + BhoKey + clsid + " NoExplorer=" + bho.GetValue("NoExplorer") : null,
                band != null ? @"HKLM\" + ToolbarKey + " " + clsid + "=" + band : null,
                Registry.ClassesRoot.OpenSubKey(@"CLSID\" + clsid + BandCategory) != null ? @"HKCR\CLSID\" + clsid + BandCategory : null };
        }).Where(k => k != null).ToArray();
        Console.WriteLine(keys.Length > 0 ? string.Join(Environment.NewLine, keys) : "keys gone: no Browser Helper Objects key, Toolbar value or band category left");
    }

    /// <summary>IE creates the object of a CLSID it read: the class of the registered assembly with that GUID.</summary>
    static object Create(string clsid)
    {
        return Activator.CreateInstance(addin.GetExportedTypes().Single(t => t.GUID == new Guid(clsid)));
    }

    /// <summary>The user opens url; page is a file in Pages/ or the markup itself.</summary>
    internal static void Open(string url, string page)
    {
        string html = page.StartsWith("<") ? page : File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Pages", page));
        browser.Navigate(url, html);
        Print(url);
    }

    internal static void Print(string title)
    {
        Console.WriteLine("== " + title + " ==");
        Console.WriteLine(browser.HtmlDocument.documentElement.outerHTML);
        foreach (string script in browser.HtmlDocument.Scripts)
            Console.WriteLine("script run: " + (script.Length > 120 ? script.Split('\n')[0] + " ... (" + script.Length + " characters)" : script));
    }

    /// <summary>IE's message loop after the page's script: the change sinks hear of it.</summary>
    static void PrintChange()
    {
        browser.HtmlDocument.FlushChanges();
        Console.WriteLine("marked: " + string.Join(", ", Marked().Select(m => m.innerText + " -> " + m.getAttribute(Constants.CallElementAttr, 0))));
    }

    internal static HTMLElementClass[] Marked()
    {
        return browser.HtmlDocument.getElementsByTagName(Constants.MatchedElementTag).Cast<HTMLElementClass>().ToArray();
    }
}

/*
 * Checks the help launcher and the help installer against a per-test temporary folder and the
 * scratch HKLM key ConfigKey. HelpFor optionally writes a CRM configuration resource and points
 * the key's CustomConfiguration value at it. It then registers App through
 * ApplicationConfiguration.RegisterConfiguration so that Launcher.BuildPathFromConfig resolves a
 * help folder from that setting. Other tests cover language folders, unpacking and removing help
 * zips, and reuse of the one HelpForm window. Dispose removes the key and the folder.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using VALTETIA.Common;
using VALTETIA.CustomConfiguration;
using VALTETIA.HelpLauncher;
using VALTETIA.Languages;
using Xunit;

public class HelpTests : IDisposable
{
    /// <summary>
    /// Machine-wide key that App reports as the application's configuration key. HelpFor creates
    /// it, and Dispose deletes its whole tree; the false argument lets the delete pass when no test
    /// created the key.
    /// </summary>
    private const string ConfigKey = @"SOFTWARE\Galdevia\VALTETIA\HelpTests";
    /// <summary>
    /// Each name carries a fresh GUID, and xUnit builds a new instance for every test, so no two
    /// tests share a help folder.
    /// </summary>
    private readonly string dir = Path.Combine(Path.GetTempPath(), "HelpTests" + Guid.NewGuid().ToString("N"));

    /// <summary>
    /// Minimal configuration that points the application at ConfigKey, with no user-data key and a
    /// null about box; SecondShowHelpReusesOpenWindow still expects the About button to be shown
    /// for it.
    /// </summary>
    private class App : IApplicationConfiguration, IAboutBoxAllocator
    {
        public string ApplicationConfigurationKey { get { return ConfigKey; } }
        public string ApplicationUserDataKey { get { return null; } }
        public IAboutBox AboutBox { get { return null; } }
    }

    public HelpTests()
    {
        Directory.CreateDirectory(dir);
    }

    public void Dispose()
    {
        Registry.LocalMachine.DeleteSubKeyTree(ConfigKey, false);
        Directory.Delete(dir, true);
    }

    /// <summary>
    /// Writes crm, when given, as a configuration resource at dir/config and stores that path under
    /// the CustomConfiguration value, then registers App and resolves the folder under dir. A null
    /// crm writes nothing, so a value set by an earlier call stays in place; that is why the null
    /// case is asked for first.
    /// </summary>
    private string HelpFor(CrmIntegrationConfigItem crm)
    {
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ConfigKey))
        {
            if (crm != null)
            {
                ConfigurationWriter writer = new ConfigurationWriter();
                writer.AddItem(crm);
                writer.CreateResource(Path.Combine(dir, "config"));
                key.SetValue(ApplicationData.RegistryElement.CustomConfiguration.ToString(), Path.Combine(dir, "config"));
            }
        }
        ApplicationConfiguration.RegisterConfiguration(new App());
        return Launcher.BuildPathFromConfig(dir);
    }

    [Fact]
    public void HelpFolderFollowsCrmConfiguration()
    {
        // Expected mapping: no configuration gives dir/default, Dynamics4ConfigItem gives
        // dir/dynamics and SfdcConfigItem gives dir/sfdc. Each call overwrites the same dir/config
        // file.
        Assert.Equal(Path.Combine(dir, "default"), HelpFor(null));
        Assert.Equal(Path.Combine(dir, "dynamics"), HelpFor(new CrmIntegrationConfigItem(new Dynamics4ConfigItem("http://127.0.0.1/crm", "org"))));
        Assert.Equal(Path.Combine(dir, "sfdc"), HelpFor(new CrmIntegrationConfigItem(new SfdcConfigItem("id", "secret", "http://127.0.0.1/cb", "http://127.0.0.1/login"))));
    }

    [Fact]
    public void HelpFolderFollowsCultureThenLanguage()
    {
        // Keeps the current culture and the stored UICulture value so that the finally block can
        // put the user's settings back.
        CultureInfo before = LangUtils.CurrentUICulture;
        object stored;
        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Galdevia\VALTETIA"))
        {
            stored = key.GetValue("UICulture");
        }
        // Only de-DE and the neutral fr folders exist. de-DE matches exactly, fr-CA falls back to
        // its parent fr, and ja-JP, having neither folder, falls back to dir itself; default is
        // appended in every case.
        Directory.CreateDirectory(Path.Combine(dir, "de-DE"));
        Directory.CreateDirectory(Path.Combine(dir, "fr"));
        ApplicationConfiguration.RegisterConfiguration(new App());
        try
        {
            LangUtils.CurrentUICulture = new CultureInfo("de-DE");
            Assert.Equal(Path.Combine(dir, "de-DE", "default"), Launcher.BuildPathFromConfig(dir));
            LangUtils.CurrentUICulture = new CultureInfo("fr-CA");
            Assert.Equal(Path.Combine(dir, "fr", "default"), Launcher.BuildPathFromConfig(dir));
            LangUtils.CurrentUICulture = new CultureInfo("ja-JP");
            Assert.Equal(Path.Combine(dir, "default"), Launcher.BuildPathFromConfig(dir));
        }
        finally
        {
            LangUtils.CurrentUICulture = before;
            // The language pack is set up again after the old culture is restored, and a UICulture
            // value is deleted when none existed before the test.
            LangUtils.SetupLanguagePack();
            if (stored == null)
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Galdevia\VALTETIA", true))
                {
                    key.DeleteValue("UICulture", false);
                }
            }
        }
    }

    [Fact]
    public void InstallUnpacksZipsAndUninstallRemovesThem()
    {
        string page = Path.Combine(dir, "page");
        Directory.CreateDirectory(page);
        File.WriteAllText(Path.Combine(page, "index.html"), "<html></html>");
        // The zips sit at Help/default.zip and Help/de/sfdc.zip, and Install is expected to unpack
        // each one beside itself into a folder named after it.
        Directory.CreateDirectory(Path.Combine(dir, "Help", "de"));
        ZipFile.CreateFromDirectory(page, Path.Combine(dir, "Help", "default.zip"));
        ZipFile.CreateFromDirectory(page, Path.Combine(dir, "Help", "de", "sfdc.zip"));

        HelpInstall.Install(dir);
        Assert.True(File.Exists(Path.Combine(dir, "Help", "default", "index.html")));
        Assert.True(File.Exists(Path.Combine(dir, "Help", "de", "sfdc", "index.html")));

        // After Uninstall no folder is expected under Help, the de language folder included, while
        // the top-level default.zip stays.
        HelpInstall.Uninstall(dir);
        Assert.Empty(Directory.GetDirectories(Path.Combine(dir, "Help")));
        Assert.True(File.Exists(Path.Combine(dir, "Help", "default.zip")));
    }

    [Fact]
    public void SecondShowHelpReusesOpenWindow()
    {
        // The second call names another folder and passes no allocator, yet one window must
        // remain, still on the first page. help.Controls[1] has to be the ToolStrip holding
        // btAbout, or the cast fails.
        Launcher.ShowHelp(dir, new App(), true);
        Launcher.ShowHelp(Path.Combine(dir, "other"), null, true);

        HelpForm help = Assert.Single(Application.OpenForms.OfType<HelpForm>());
        // Mono's WebBrowser has no engine and gives back no Url: the page the window was opened on
        // is the one it keeps for its Home button.
        Uri page = (Uri)typeof(HelpForm).GetField("indexHtml", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(help);
        Assert.Equal(new Uri(Path.Combine(dir, "index.html")), page);
        Assert.True(((ToolStrip)help.Controls[1]).Items["btAbout"].Visible);
        help.Close();
    }

    [Fact]
    public void HelpOnANetworkShareOpens()
    {
        // A UNC folder is expected to become a file URI whose host is the server; the form is
        // closed before asserting so that a failure does not leave a HelpForm behind for the
        // Assert.Single of other tests.
        Launcher.ShowHelp(@"\\server\share\Help\default", new App(), true);

        HelpForm help = Assert.Single(Application.OpenForms.OfType<HelpForm>());
        Uri page = (Uri)typeof(HelpForm).GetField("indexHtml", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(help);
        help.Close();
        Assert.Equal("file://server/share/Help/default/index.html", page.AbsoluteUri);
    }
}

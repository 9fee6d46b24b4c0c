/*
 * Runs OfficeAddinInstaller's Install, Commit and Uninstall in-process against a temporary folder
 * holding a help zip and a .vsto manifest. It checks the per-version Office User Settings keys,
 * the smart tag COM registration and the unpacked help. Fields record which registry keys existed
 * beforehand, so Dispose removes only what the test created. RunOutlookAndCancelDialog starts a
 * process named OUTLOOK and cancels the running-programs dialog, which lets the tests tell
 * installs that ask from silent ones.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using Microsoft.Win32;
using VALTETIA.Common;
using VALTETIA.OfficeAddinCommon;
using VALTETIA.OfficeAddinInstall;
using VALTETIA.OfficeSmartTag;
using VALTETIA.UserControls;
using Xunit;

public class OfficeAddinInstallTests : IDisposable
{
    /// <summary>
    /// Office versions the installer's keys are checked under; Dispose cleans each of them.
    /// </summary>
    private static readonly string[] Versions = { "12.0", "14.0", "15.0" };
    /// <summary>
    /// Ends in a slash because the manifest parameter and the expected InstallDirectory are both
    /// built by plain concatenation with it.
    /// </summary>
    private readonly string dir = Path.Combine(Path.GetTempPath(), "OfficeAddinInstallTests" + Guid.NewGuid().ToString("N")) + "/";
    /// <summary>
    /// Existence snapshots taken when the instance is built, before any installer runs; Dispose
    /// deletes a key tree only when its flag shows that the test made it.
    /// </summary>
    private readonly bool officeExisted = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Office") != null;
    private readonly bool[] versionExisted = Array.ConvertAll(Versions, v => Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Office\" + v) != null);
    private readonly bool classesExisted = Registry.LocalMachine.OpenSubKey(@"Software\Classes") != null;
    private readonly bool clsidExisted = Registry.ClassesRoot.OpenSubKey("CLSID") != null;
    private readonly bool productExisted = Registry.LocalMachine.OpenSubKey(ApplicationData.OfficeAddin.Registry) != null;
    /// <summary>
    /// State owned by RunOutlookAndCancelDialog and released by Dispose.
    /// </summary>
    private Process outlook;
    private bool dialogShown;
    private Timer timer;

    public OfficeAddinInstallTests()
    {
        Directory.CreateDirectory(Path.Combine(dir, "page"));
        Directory.CreateDirectory(Path.Combine(dir, "Help"));
        File.WriteAllText(Path.Combine(dir, "page", "index.html"), "<html></html>");
        ZipFile.CreateFromDirectory(Path.Combine(dir, "page"), Path.Combine(dir, "Help", "default.zip"));
        // The KeyValue text is what the installer is expected to copy as PublicKey into the VSTO
        // inclusion key.
        File.WriteAllText(Path.Combine(dir, "a.vsto"), "<assembly><Signature><KeyInfo><KeyValue>KEY</KeyValue></KeyInfo></Signature></assembly>");
        // Creates the product key. Dispose later removes the whole key, or only its
        // InstallDirectory value when the key existed before the test.
        Registry.LocalMachine.CreateSubKey(ApplicationData.OfficeAddin.Registry).Close();
    }

    public void Dispose()
    {
        // Kills the OUTLOOK process and disposes the timer first, then undoes the smart tag
        // registration and the registry keys.
        if (outlook != null && !outlook.HasExited) outlook.Kill();
        if (timer != null) timer.Dispose();
        SmartTagRegistration.Unregister(SmartTagRegistration.SmartTagType.Action, typeof(SmartTagAction));
        SmartTagRegistration.Unregister(SmartTagRegistration.SmartTagType.Recognizer, typeof(SmartTagRecognizer));
        for (int i = 0; i < Versions.Length; i++)
        {
            // For a version key that predates the test, only the add-in's own User Settings subkey
            // is removed; otherwise the whole version key goes.
            Registry.LocalMachine.DeleteSubKeyTree(versionExisted[i] ? Settings(Versions[i]) : @"Software\Microsoft\Office\" + Versions[i], false);
        }
        if (!officeExisted) Registry.LocalMachine.DeleteSubKeyTree(@"Software\Microsoft\Office", false);
        if (!classesExisted) Registry.LocalMachine.DeleteSubKeyTree(@"Software\Classes", false);
        if (!clsidExisted) Registry.ClassesRoot.DeleteSubKeyTree("CLSID", false);
        if (productExisted)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ApplicationData.OfficeAddin.Registry, true))
                key.DeleteValue(ApplicationData.RegistryElement.InstallDirectory.ToString(), false);
        }
        else Registry.LocalMachine.DeleteSubKeyTree(ApplicationData.OfficeAddin.Registry, false);
        Directory.Delete(dir, true);
    }

    /// <summary>
    /// Per-version key under which the installer leaves its CREATE and DELETE subtrees of per-user
    /// instructions.
    /// </summary>
    private static string Settings(string version)
    {
        return @"Software\Microsoft\Office\" + version + @"\User Settings\" + Constants.OutlookAddinVersionedName;
    }

    private static RegistryKey Open(string name)
    {
        return Registry.LocalMachine.OpenSubKey(name);
    }

    /// <summary>
    /// Sets the context parameters an install run passes: targ is the install folder, manifest the
    /// .vsto path with its |vstolocal suffix, and ui the level. Level 2 installs without asking,
    /// while level 5 asks when Office is running. A null description leaves that parameter out.
    /// </summary>
    private OfficeAddinInstaller Installer(string ui, string description = "descriptionOffice2010Addin")
    {
        OfficeAddinInstaller installer = new OfficeAddinInstaller();
        installer.Context = new InstallContext();
        installer.Context.Parameters["targ"] = dir;
        installer.Context.Parameters["manifest"] = dir + "a.vsto|vstolocal";
        installer.Context.Parameters["ui"] = ui;
        if (description != null) installer.Context.Parameters["description"] = description;
        return installer;
    }

    // Runs a program named like Outlook and, should the "close these programs" dialog open,
    // notes it and presses its Cancel button.
    private void RunOutlookAndCancelDialog()
    {
        string program = Path.Combine(dir, "OUTLOOK");
        // A copy of /bin/sleep named OUTLOOK gives a 60-second process whose name matches
        // Outlook's.
        File.Copy("/bin/sleep", program);
        outlook = Process.Start(program, "60");
        // This Windows Forms timer ticks on this thread, and only while the thread pumps messages,
        // such as inside the installer's dialog.
        timer = new Timer { Interval = 300 };
        timer.Tick += (s, e) =>
        {
            foreach (Form form in Application.OpenForms)
            {
                if (form is RunningProcessForm && form.Visible)
                {
                    // The timer stops before the click, so the handler does not fire again while
                    // Cancel is handled.
                    timer.Stop();
                    dialogShown = true;
                    ((Button)form.Controls.Find("btCancel", true)[0]).PerformClick();
                    return;
                }
            }
        };
        timer.Start();
    }

    [Fact]
    public void SilentInstallRegistersAndCommitUnpacksHelp()
    {
        RunOutlookAndCancelDialog();
        Hashtable state = new Hashtable();
        OfficeAddinInstaller installer = Installer("2");

        installer.Install(state);
        installer.Commit(state);

        // Outlook is running, yet the silent level shows no dialog. The entries are then checked
        // under 15.0 for the add-in and under 12.0 for the VSTO inclusion.
        Assert.False(dialogShown);
        string create = Settings("15.0") + @"\CREATE\Software\Microsoft\Office\Outlook\Addins\VALTETIA.OutlookAddin";
        using (RegistryKey key = Open(create))
        {
            // LoadBehavior and Manifest are stored as given; Description only has to be non-empty.
            Assert.Equal(3, key.GetValue("LoadBehavior"));
            Assert.Equal(dir + "a.vsto|vstolocal", key.GetValue("Manifest"));
            Assert.False(string.IsNullOrEmpty((string)key.GetValue("Description")));
        }
        using (RegistryKey key = Open(Settings("12.0") + @"\CREATE\Software\Microsoft\VSTO\Security\Inclusion\5cd56eae-a758-4d13-a3dc-d5d753459152"))
        {
            Assert.Equal("KEY", key.GetValue("PublicKey"));
            // Url is the manifest path written as an absolute file URI.
            Assert.Equal(new Uri(dir + "a.vsto").AbsoluteUri, key.GetValue("Url"));
        }
        Assert.NotNull(Open(@"SOFTWARE\Microsoft\Office\Common\Smart Tag\Actions\" + typeof(SmartTagAction).GUID.ToString("B")));
        Assert.NotNull(Open(@"Software\Classes\CLSID\" + typeof(SmartTagRecognizer).GUID.ToString("B") + @"\InprocServer32"));
        Assert.Equal(dir, OfficeConfiguration.InstallDirectory);
        // Commit is expected to have unpacked Help/default.zip into Help/default.
        Assert.True(File.Exists(Path.Combine(dir, "Help", "default", "index.html")));
    }

    [Fact]
    public void UninstallLeavesDeleteInstructionsAndRemovesSmartTagsAndHelp()
    {
        Hashtable state = new Hashtable();
        // Each phase uses a new installer, so only the shared state Hashtable links Install,
        // Commit and Uninstall.
        Installer("2").Install(state);
        Installer("2").Commit(state);

        Installer("2").Uninstall(state);

        // After uninstall the CREATE subtree is gone, DELETE entries mirror the two created keys,
        // and Count on the settings key is 2.
        Assert.Null(Open(Settings("14.0") + @"\CREATE"));
        Assert.NotNull(Open(Settings("14.0") + @"\DELETE\Software\Microsoft\Office\Outlook\Addins\VALTETIA.OutlookAddin"));
        Assert.NotNull(Open(Settings("14.0") + @"\DELETE\Software\Microsoft\VSTO\Security\Inclusion\5cd56eae-a758-4d13-a3dc-d5d753459152"));
        using (RegistryKey key = Open(Settings("14.0")))
        {
            Assert.Equal(2, key.GetValue("Count"));
        }
        Assert.Null(Open(@"SOFTWARE\Microsoft\Office\Common\Smart Tag\Recognizers\" + typeof(SmartTagRecognizer).GUID.ToString("B")));
        Assert.Null(Registry.ClassesRoot.OpenSubKey(@"CLSID\" + typeof(SmartTagAction).GUID.ToString("B")));
        Assert.False(Directory.Exists(Path.Combine(dir, "Help", "default")));
    }

    [Fact]
    public void NonSilentInstallAsksAndCancelAborts()
    {
        RunOutlookAndCancelDialog();

        // At level 5 the running OUTLOOK process brings up the dialog; Cancel makes Install throw,
        // and nothing is written for 15.0.
        InstallException e = Assert.Throws<InstallException>(() => Installer("5").Install(new Hashtable()));

        Assert.True(dialogShown);
        Assert.StartsWith("Office Applications are still running.", e.Message);
        Assert.Null(Open(Settings("15.0")));
    }

    [Fact]
    public void MissingDescriptionAbortsBeforeAnythingIsWritten()
    {
        // Without the description parameter, Install throws before any User Settings key or smart
        // tag registration exists.
        Assert.Throws<InstallException>(() => Installer("2", null).Install(new Hashtable()));

        Assert.Null(Open(Settings("15.0")));
        Assert.Null(Open(@"SOFTWARE\Microsoft\Office\Common\Smart Tag\Actions\" + typeof(SmartTagAction).GUID.ToString("B")));
    }
}

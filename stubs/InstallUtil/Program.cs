// Stand-in for the .NET Framework's InstallUtil.exe, the host that runs an assembly's
// [RunInstaller(true)] installers for a Windows Installer custom action. Mono's own
// installutil.exe rejects /name=value switches, never sets the installers' Context and calls
// Install on /uninstall, so it cannot play this part.
// Usage: mono InstallUtil.exe [/u] [/name=value ...] assembly.dll
// Install runs Install on every installer, then Commit, or Rollback when one throws; /u runs
// Uninstall. The switches become Context.Parameters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Reflection;

static class InstallUtil
{
    static int Main(string[] args)
    {
        bool uninstall = false;
        string path = null;
        InstallContext context = new InstallContext();
        foreach (string arg in args)
        {
            if (arg == "/u" || arg == "/uninstall")
            {
                uninstall = true;
            }
            else if (arg.StartsWith("/"))
            {
                int eq = arg.IndexOf('=');
                context.Parameters[eq < 0 ? arg.Substring(1) : arg.Substring(1, eq - 1)] = eq < 0 ? string.Empty : arg.Substring(eq + 1);
            }
            else
            {
                path = Path.GetFullPath(arg);
            }
        }

        // Assemblies the installed parts name by type (resource readers) are found beside them.
        AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
        {
            string file = Path.Combine(Path.GetDirectoryName(path), new AssemblyName(e.Name).Name + ".dll");
            return File.Exists(file) ? Assembly.LoadFrom(file) : null;
        };

        List<Installer> installers = new List<Installer>();
        foreach (Type type in Assembly.LoadFrom(path).GetTypes())
        {
            RunInstallerAttribute run = (RunInstallerAttribute)Attribute.GetCustomAttribute(type, typeof(RunInstallerAttribute));
            if (typeof(Installer).IsAssignableFrom(type) && run != null && run.RunInstaller)
            {
                Installer installer = (Installer)Activator.CreateInstance(type);
                installer.Context = context;
                installers.Add(installer);
            }
        }

        string phase = uninstall ? "Uninstall" : "Install";
        Hashtable state = new Hashtable();
        try
        {
            foreach (Installer installer in installers)
            {
                if (uninstall) installer.Uninstall(state); else installer.Install(state);
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("An exception occurred during the " + phase + " phase.");
            Console.WriteLine(e.GetType().FullName + ": " + e.Message);
            if (!uninstall)
            {
                foreach (Installer installer in installers) installer.Rollback(state);
                Console.WriteLine("The Rollback phase completed.");
            }
            return 1;
        }

        if (!uninstall)
        {
            foreach (Installer installer in installers) installer.Commit(state);
        }
        Console.WriteLine("The " + phase + " completed successfully.");
        return 0;
    }
}

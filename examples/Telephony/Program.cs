using System;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using VALTETIA.Common;
using VALTETIA.CommsAIE;
using VALTETIA.CommsDispatcher;
using VALTETIA.CustomConfiguration;

// Plays the administrator and an Office add-in host: writes the custom configuration with the
// call server's address (ServerConfigItem), points the add-in's CustomConfiguration registry value
// at it, then places a call, joins a conference and opens a meeting through Dispatcher, and asks
// the server for devices, presence and a directory search through AIEHandler.
// Usage: Telephony.exe <serverUrl>   or   Telephony.exe none   (no ServerUrl: the error dialog)
class Program
{
    class OfficeAddin : IApplicationConfiguration
    {
        public string ApplicationConfigurationKey { get { return ApplicationData.OfficeAddin.Registry; } }
        public string ApplicationUserDataKey { get { return ApplicationData.OfficeAddin.UserRegistry; } }
    }

    static void Main(string[] args)
    {
        string serverUrl = args[0] == "none" ? null : args[0];
        string file = Path.Combine(Path.GetTempPath(), "VALTETIA.Telephony.resources");
        ConfigurationWriter writer = new ConfigurationWriter();
        if (serverUrl != null)
            writer.AddItem(new ServerConfigItem(serverUrl));
        writer.CreateResource(file);
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ApplicationData.OfficeAddin.Registry))
            key.SetValue(ApplicationData.RegistryElement.CustomConfiguration.ToString(), file);
        ApplicationConfiguration.RegisterConfiguration(new OfficeAddin());
        Console.WriteLine("ServerUrl: " + (ApplicationConfiguration.ServerUrl ?? "(none)"));

        Dispatcher.MakeCallAsync("tel:+442079460958");
        if (serverUrl == null)
            Thread.Sleep(10000); // the error dialog is up meanwhile
        else
            UseServer(serverUrl);
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ApplicationData.OfficeAddin.Registry))
            key.DeleteValue(ApplicationData.RegistryElement.CustomConfiguration.ToString());
        Environment.Exit(0); // also when the error dialog is still open
    }

    static void UseServer(string serverUrl)
    {
        Thread.Sleep(1000);
        Dispatcher.MakeCallAsync("tel:+442079460959,123 456");
        Dispatcher.StartWebCollaborationAsync("https://meet.example.com/j/123456");

        AIEHandler aie = new AIEHandler(serverUrl);
        foreach (Device_InfoType d in aie.AIEDevicesHandler.GetDeviceList().phoneDevices)
            Console.WriteLine("device {0} {1} {2} primary={3}", d.id, d.displayName, d.displayNumber, d.primary);
        presence_response me = aie.AIEPresenceHandler.Presence;
        Console.WriteLine("my presence: {0} ({1})", me.presenceSummaryEnum, me.result);
        Console.WriteLine("jsmith presence: {0}", aie.AIEPresenceHandler.GetPresence("jsmith").presenceSummaryEnum);
        directoryResponse found = aie.AIEDirectoryHandler.DirectoryLookup(null,
            AIEDirectoryHandler.DirectorySearchCriteria.CONTAINS, "ith", AIEDirectoryHandler.DirectorySearchCriteria.STARTS_WITH, "J");
        foreach (directoryResponseContact c in found.contacts)
            Console.WriteLine("directory: {0} {1} {2}", c.id, c.fullName, c.internalPhone);

        Thread.Sleep(14000); // the conference: polls, a pause, then the passcode's tones
        foreach (Call_InfoType c in aie.AIETPCHandler.Calls.outgoingCalls)
            Console.WriteLine("call {0} to {1}: {2}", c.call.id, c.call.calledParty, c.call.callStatusEnum);
    }
}

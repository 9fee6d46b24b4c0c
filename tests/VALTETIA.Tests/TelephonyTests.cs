/*
 * Drives calls, conferences and web collaboration end to end, and calls the AIE handlers directly,
 * checking each request the server logs. The static constructor starts one server for the whole
 * class, and every test appends to and reads the same requests list. Server state such as forwards
 * and primary devices therefore carries from test to test. Each instance writes a configuration
 * naming that server into a temp file, points the test application's registry key at it and clears
 * the request log. The dispatcher's static constructor is rerun only for the first instance in the
 * process, and WaitForRequest and ErrorDialog poll because the dispatcher works on other threads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using VALTETIA.Common;
using VALTETIA.CommsAIE;
using VALTETIA.CommsDispatcher;
using VALTETIA.CustomConfiguration;
using VALTETIA.Languages.Properties;
using Xunit;

// Calls, conferences and web collaboration through the Dispatcher (004), and the AIE client (003),
// against the AIE call server stand-in run in-process on a free port of 127.0.0.1.
public class TelephonyTests : IDisposable
{
    const string AppKey = @"SOFTWARE\Galdevia\VALTETIA\TelephonyTests";
    const string ConferenceKey = @"SOFTWARE\Avaya\Collaboration\ConferenceDetails";
    /// <summary>
    /// Filled from the server's thread and read by the tests, so every access takes a lock on the
    /// list itself.
    /// </summary>
    static readonly List<string> requests = new List<string>();
    static readonly string url;
    /// <summary>
    /// Static, so the dispatcher's static constructor is rerun once per process rather than once
    /// per test.
    /// </summary>
    static bool dispatcherStarted;
    readonly string file = Path.GetTempFileName();
    /// <summary>
    /// Dispose deletes the subkey each of these fields names when the field is non-null, and leaves
    /// keys that already existed in place.
    /// </summary>
    readonly string createdAppKey = TestRegistry.Missing(Registry.LocalMachine, AppKey);
    readonly string createdConferenceKey = TestRegistry.Missing(Registry.CurrentUser, ConferenceKey);

    class TestApp : IApplicationConfiguration
    {
        /// <summary>
        /// Both properties return AppKey, where Configure stores the CustomConfiguration value.
        /// </summary>
        public string ApplicationConfigurationKey { get { return AppKey; } }
        public string ApplicationUserDataKey { get { return AppKey; } }
    }

    static TelephonyTests()
    {
        // Binding port 0 lets the system pick a free port; stopping the listener frees it for the
        // server, and url keeps the address for every test.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        new AieServer.CallServer(port) { Log = line => { lock (requests) requests.Add(line); } }.Start();
        url = "http://127.0.0.1:" + port;
    }

    public TelephonyTests()
    {
        Configure(null);
        // By this point Configure has already set the CustomConfiguration value under AppKey.
        ApplicationConfiguration.RegisterConfiguration(new TestApp());
        if (!dispatcherStarted)
        {
            // The dispatcher picks its providers once, when first used, as in an add-in that starts
            // with its configuration in place; another test may have used it first.
            typeof(Dispatcher).TypeInitializer.Invoke(null, null);
            dispatcherStarted = true;
        }
        // Requests left over from an earlier test are dropped, so Requests.Last() and the ordered
        // checks see only this test's traffic.
        lock (requests) requests.Clear();
    }

    public void Dispose()
    {
        // Pairs each hive with the key recorded for it, so keys in LocalMachine and CurrentUser
        // are cleaned up the same way.
        foreach (var created in new[] { Tuple.Create(Registry.LocalMachine, createdAppKey), Tuple.Create(Registry.CurrentUser, createdConferenceKey) })
            if (created.Item2 != null)
                created.Item1.DeleteSubKeyTree(created.Item2, false);
        File.Delete(file);
    }

    /// <summary>As an administrator sets it: the server's address, and the dialer settings if any.</summary>
    void Configure(ConferenceDialerConfigItem dialer)
    {
        ConfigurationWriter writer = new ConfigurationWriter();
        writer.AddItem(new ServerConfigItem(url));
        if (dialer != null)
            writer.AddItem(dialer);
        // The constructor and the theory both write to the same temp file, so a later call
        // replaces the earlier settings.
        writer.CreateResource(file);
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(AppKey))
            key.SetValue(ApplicationData.RegistryElement.CustomConfiguration.ToString(), file);
    }

    static string WaitForRequest(string start)
    {
        // Makes up to 300 passes of 100 ms, about 30 s. The sleep sits in the increment, so a
        // match found on the first pass returns without waiting. It returns the first logged line
        // with the prefix, or null, which makes the caller's Assert.Contains fail.
        for (int i = 0; i < 300; i++, Thread.Sleep(100))
            lock (requests)
                foreach (string line in requests)
                    if (line.StartsWith(start))
                        return line;
        return null;
    }

    /// <summary>The dispatcher's error dialog, if it shows within the given tenths of a second.</summary>
    static Form ErrorDialog(int tenths)
    {
        Form dialog = null;
        for (int i = 0; i < tenths && dialog == null; i++, Thread.Sleep(100))
            dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == Resources.errorDialogTitle);
        return dialog;
    }

    /// <summary>
    /// A copy taken under the lock, so LINQ over it never meets a list the server is still adding
    /// to.
    /// </summary>
    static string[] Requests { get { lock (requests) return requests.ToArray(); } }

    [Fact]
    public void MakeCallPostsTheCalledPartyToTheServer()
    {
        Dispatcher.MakeCallAsync("tel:+442079460958");
        // The trailing space in the prefix matches only the collection path, not per-call paths
        // that continue with "/" and an id.
        Assert.Contains("<calledParty>tel:+442079460958</calledParty><callType>phonecall</callType>", WaitForRequest("POST /thirdpartycall/v1 "));
        Assert.Null(ErrorDialog(30));
    }

    [Fact]
    public void FailedCallShowsWhyInTheErrorDialog()
    {
        // The dialog runs on a pool thread; a WinForms context left installed there would later
        // swallow that thread's network continuations.
        WindowsFormsSynchronizationContext.AutoInstall = false;
        try
        {
            Dispatcher.MakeCallAsync("tel:nobody");
            Form dialog = ErrorDialog(100);
            Assert.NotNull(dialog);
            // The message is read by reflection before closing, because the form keeps its text in
            // a private field.
            string message = (string)dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
            // Closed through Invoke, since the dialog belongs to the pool thread that showed it.
            dialog.Invoke((Action)dialog.Close);
            // The server refused the call, so the dialog says the call server could not place it.
            Assert.Equal(Resources.errorNoServer, message);
            // Exactly one POST is expected: the refused call is not retried.
            Assert.Single(Requests, r => r.StartsWith("POST /thirdpartycall/v1 "));
        }
        finally
        {
            WindowsFormsSynchronizationContext.AutoInstall = true;
        }
    }

    [Fact]
    public void JoinConferencePlaysTheDefaultNormalisedPasscodeOnceConnected()
    {
        // The part after the comma is the passcode; its space is dropped and "#" appended, giving
        // 123456#.
        Dispatcher.MakeCallAsync("tel:+442079460959,123 456");
        string dtmf = WaitForRequest("PUT /thirdpartycall/v1/");
        Assert.EndsWith("<dtmf_request><dtmf>123456#</dtmf></dtmf_request>", dtmf);
        // Log lines read "METHOD path body", so field 1 is the call's own path.
        string call = dtmf.Split(' ')[1];
        // Polled while dialing, then once more when connected; tones only after that.
        Assert.Equal(new[] { "POST", "GET " + call, "GET " + call, "PUT " + call }, Requests.Where(r => !r.StartsWith(" ")).Select(r => r.StartsWith("POST") ? "POST" : string.Join(" ", r.Split(' ').Take(2))));
        Assert.Null(ErrorDialog(50));
    }

    [Theory]
    [InlineData("9999", "<dtmf>9999*</dtmf>")] // the bridge's host code: host code normalisation
    [InlineData("12-34", "<dtmf>1234#</dtmf>")] // any other passcode: the configured normalisation
    public void PasscodeNormalisationFollowsTheConfiguration(string passcode, string dtmf)
    {
        // The first pattern shapes ordinary passcodes and the second the host code. The bridge's
        // access number matches the dialled digits and its host code is 9999, so "9999" takes the
        // second pattern, while "12-34" loses its dash and takes the first.
        Configure(new ConferenceDialerConfigItem("{passcode}#", "{passcode}*", string.Empty));
        ApplicationConfiguration.UserConferenceDetails = new ConferenceConfiguration(new List<ConferenceBridge> {
            new ConferenceBridge("Bridge", "1234", new List<AccessNumber> { new AccessNumber("+44 20 7946 0959") }, null, "9999") });
        Dispatcher.MakeCallAsync("tel:+442079460959," + passcode);
        Assert.Contains(dtmf, WaitForRequest("PUT /thirdpartycall/v1/"));
        Assert.Null(ErrorDialog(40));
    }

    [Fact]
    public void WebCollaborationOpensOnlyHttpAddressesInTheBrowser()
    {
        string opened = Path.GetTempFileName();
        Environment.SetEnvironmentVariable("BROWSER_LOG", opened);
        try
        {
            Dispatcher.StartWebCollaborationAsync("file:///etc/passwd");
            Dispatcher.StartWebCollaborationAsync("https://meet.example.com/j/42");
            // Waits up to 10 s for the log file to get its first line; the extra 500 ms gives the
            // file: address time to appear as well if it were opened.
            for (int i = 0; i < 100 && new FileInfo(opened).Length == 0; i++)
                Thread.Sleep(100);
            Thread.Sleep(500);
            Assert.Equal(new[] { "https://meet.example.com/j/42" }, File.ReadAllLines(opened));
        }
        finally
        {
            Environment.SetEnvironmentVariable("BROWSER_LOG", null);
            File.Delete(opened);
        }
    }

    [Fact]
    public void ThirdPartyCallHandlerPlacesQueriesTonesAndEndsCalls()
    {
        AIETPCHandler tpc = new AIEHandler(url).AIETPCHandler;
        thirdpartycalls_response placed = tpc.MakeCall("+442079460100", "ace:jsmith");
        // A called party prefixed "ace:" is sent with callType phonecalltousername, and a number
        // with phonecall.
        Assert.Contains("<callingParty>+442079460100</callingParty><callType>phonecall</callType><calledParty>ace:jsmith</calledParty><callType>phonecalltousername</callType>", Requests.Last());
        Assert.Equal(TPC_ResultType.Success, placed.result);
        Call_InfoTypeCall call = tpc.GetCallInfo(placed.callID).outgoingCalls[0].call;
        Assert.Equal(new[] { "+442079460100", "ace:jsmith" }, new[] { call.callingParty, call.calledParty });
        // Right after placing, the call is still in its initial state.
        Assert.Equal(TPC_StatusType.CallInitial, call.callStatusEnum);
        Assert.Equal(TPC_ResultType.Success, tpc.GenerateDTMF(placed.callID, "+442079460100", "42#").result);
        Assert.Contains("PUT /thirdpartycall/v1/" + placed.callID + " <dtmf_request><callingParty>+442079460100</callingParty><dtmf>42#</dtmf></dtmf_request>", Requests);
        Assert.Equal(TPC_ResultType.Success, tpc.EndCall(placed.callID).result);
        // Ending a call marks it both ended and terminated in the handler's Calls list.
        Assert.Contains(tpc.Calls.outgoingCalls, c => c.call.id == placed.callID && c.call.ended && c.call.callStatusEnum == TPC_StatusType.CallTerminated);
        // A single argument names only the called party; the server refuses this one.
        Assert.Equal(TPC_ResultType.Failed, tpc.MakeCall("ace:nobody").result);
        // A party named with an ampersand reaches the server as given.
        placed = tpc.MakeCall("Smith & Jones +442079460102");
        Assert.Equal(TPC_ResultType.Success, placed.result);
        // The ampersand survives the XML round trip through request and reply.
        Assert.Equal("Smith & Jones +442079460102", tpc.GetCallInfo(placed.callID).outgoingCalls[0].call.calledParty);
    }

    [Fact]
    public void DevicesHandlerForwardsAndMovesThePrimaryDevice()
    {
        AIEDevicesHandler devices = new AIEHandler(url).AIEDevicesHandler;
        devices.SetCallForward("+447700900123");
        Assert.Equal("POST /devices/v1/forward <call_fwd_request><forwardToNumber>+447700900123</forwardToNumber></call_fwd_request>", Requests.Last());
        devices_response list = devices.GetDeviceList();
        Assert.Equal(Devices_ResultType.Success, list.result);
        // Exactly one phone device is forwarded after the forward request.
        Assert.Equal("+447700900123", list.phoneDevices.Single(d => d.isForwarded).forwardedToNumber);
        devices.cancelCallForward();
        Assert.DoesNotContain(devices.GetDeviceList().phoneDevices, d => d.isForwarded);
        devices.MakePrimary("dev2");
        devices.MakeVideoPrimary("vid2");
        Assert.Equal("POST /devices/v1/primary <make_primary_request><contactID>vid2</contactID><deviceType>video</deviceType></make_primary_request>", Requests.Last());
        list = devices.GetDeviceList();
        Assert.Equal(new[] { "dev2", "vid2" }, new[] { list.phoneDevices.Single(d => d.primary).id, list.videoDevices.Single(d => d.primary).id });
        // Put back for later tests, since the server keeps device state for the whole class.
        devices.MakePrimary("dev1");
        devices.MakeVideoPrimary("vid1");
    }

    [Fact]
    public void PresenceHandlerReadsOwnAndOthersPresence()
    {
        AIEPresenceHandler presence = new AIEHandler(url).AIEPresenceHandler;
        Assert.Equal(Presence_ResultType.Success, presence.Presence.result);
        // Reading Presence sends a GET with no id, for the user's own state.
        Assert.Equal("GET /presence/v1", Requests.Last());
        presence_response other = presence.GetPresence("jsmith");
        Assert.Equal(Presence_ActivityValue.Busy, other.presenceSummaryEnum);
        Assert.False(other.NotACEUser);
        Assert.True(presence.GetPresence("nobody").NotACEUser);
    }

    [Fact]
    public void DirectoryHandlerSearchesWithWildcards()
    {
        AIEDirectoryHandler directory = new AIEHandler(url).AIEDirectoryHandler;
        // With no id, CONTAINS wraps "ith" in asterisks and STARTS_WITH appends one to "A".
        directoryResponse found = directory.DirectoryLookup(null, AIEDirectoryHandler.DirectorySearchCriteria.CONTAINS, "ith",
            AIEDirectoryHandler.DirectorySearchCriteria.STARTS_WITH, "A");
        Assert.Equal("GET /directory/v1/?surname=*ith*&firstName=A*", Requests.Last());
        Assert.Equal(new[] { "asmithson" }, found.contacts.Select(c => c.id));
        Assert.Equal(Directory_Presence_ActivityValue.Away, found.contacts[0].presence_response.presenceSummaryEnum);
        // An id wins over the names.
        found = directory.DirectoryLookup("jsmith", AIEDirectoryHandler.DirectorySearchCriteria.IS, "Jones", AIEDirectoryHandler.DirectorySearchCriteria.IS, "Bob");
        Assert.Equal("GET /directory/v1/?id=jsmith", Requests.Last());
        Assert.Equal("Jane Smith", found.contacts.Single().fullName);
    }
}

/*
 * Loads the Outlook add-in once for the whole class, in the static constructor, into an Outlook
 * Application object the tests fill with address entries, contacts and appointments. The same
 * constructor starts AieServer.CallServer on a free loopback port and writes a configuration
 * resource naming it. Each test instance points the add-in's CustomConfiguration value at that
 * resource and re-runs Dispatcher's type initializer, then drives CustomUI callbacks, the context
 * menu, reminder forms and wizards directly. WaitForCall confirms calls by polling the server's
 * logged requests, and Pump waits for asynchronous work by running Windows Forms events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;
using VALTETIA.Common;
using VALTETIA.CommsDispatcher;
using VALTETIA.CustomConfiguration;
using VALTETIA.OfficeAddinCommon;
using VALTETIA.OutlookAddinCommon;
using Xunit;
using Language = VALTETIA.Languages.Properties.Resources;
using Application = Microsoft.Office.Interop.Outlook.Application;

// The Outlook add-in (012, 015) loaded into the Outlook stand-in as Outlook loads it, its ribbon,
// context menu, name lookup, reminder window and conference wizard; calls go to the AIE call
// server stand-in run in-process on a free port of 127.0.0.1.
public class OutlookTests : IDisposable
{
    /// <summary>
    /// Add writes the sender into this property as the raw ASCII bytes of its key; those bytes
    /// hex-encoded are the ID Entry gives the matching address entry.
    /// </summary>
    const string SenderProperty = "http://schemas.microsoft.com/mapi/proptag/0x00410102";
    /// <summary>
    /// Appointment sets this boolean from its invited argument; the tests pass true for bob's
    /// meetings and false for the user's own.
    /// </summary>
    const string InvitedProperty = "http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/8229000B";
    const string ConferenceKey = @"SOFTWARE\Avaya\Collaboration\ConferenceDetails";
    /// <summary>
    /// Request lines logged by the call server, which may run on other threads, so every access
    /// locks the list.
    /// </summary>
    static readonly List<string> requests = new List<string>();
    /// <summary>
    /// Static, like the add-in, so it is created and started once for all tests rather than once
    /// per test.
    /// </summary>
    static readonly Application outlook = new ApplicationClass();
    static readonly VALTETIA.OutlookAddin.ThisAddIn addIn;
    static readonly CustomUI customUI;
    /// <summary>
    /// Temporary file holding the configuration resource that names the call server.
    /// </summary>
    static readonly string serverFile = System.IO.Path.GetTempFileName();
    /// <summary>
    /// Whatever TestRegistry.Missing returns for the conference details key before the test;
    /// Dispose deletes that subtree when it is not null.
    /// </summary>
    readonly string createdConferenceKey = TestRegistry.Missing(Registry.CurrentUser, ConferenceKey);
    /// <summary>
    /// The CustomConfiguration value found before the test; Dispose puts it back, or deletes the
    /// value when there was none.
    /// </summary>
    readonly object previousConfiguration;

    /// <summary>
    /// Settable ribbon control, so a test can hand callbacks an Inspector as Context or a button's
    /// tag.
    /// </summary>
    class RibbonControl : IRibbonControl
    {
        public string Id { get; set; }
        public object Context { get; set; }
        public string Tag { get; set; }
    }

    /// <summary>
    /// Counts Invalidate calls so a test can see the add-in refresh the ribbon.
    /// </summary>
    class Ribbon : IRibbonUI
    {
        public int Invalidated;
        public void Invalidate() { Invalidated++; }
        public void InvalidateControl(string id) { }
    }

    static readonly Ribbon ribbon = new Ribbon();
    /// <summary>
    /// Items added after the add-in started; Dispose deletes them after each test.
    /// </summary>
    static readonly List<OutlookItem> temporary = new List<OutlookItem>();

    static OutlookTests()
    {
        // Binding to port 0 lets the system choose a free port, and the listener is stopped so the
        // call server can take that port.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        new AieServer.CallServer(port) { Log = line => { lock (requests) requests.Add(line); } }.Start();
        ConfigurationWriter writer = new ConfigurationWriter();
        writer.AddItem(new ServerConfigItem("http://127.0.0.1:" + port));
        writer.CreateResource(serverFile);

        // The current user Pat Lee is also the Exchange entry me. bob is an Exchange user with a
        // business number, alice is a contact with a French business number, and nina is a contact
        // with no numbers.
        NameSpace session = outlook.Session;
        session.CurrentUser = new Recipient { Name = "Pat Lee", Address = "pat.lee@example.com" };
        Entry("me", "Pat Lee", "pat.lee@example.com", null, new ExchangeUser { Name = "Pat Lee" });
        Entry("bob", "Bob Jones", "bob.jones@example.com", null, new ExchangeUser { Name = "Bob Jones", BusinessTelephoneNumber = "+44 20 7946 0103" });
        Entry("alice", "Alice Martin", "alice@contoso.example", Add(new ContactItem { FullName = "Alice Martin", BusinessAddressCountry = "France", BusinessTelephoneNumber = "01 42 68 53 00" }, "alice"), null);
        Entry("nina", "Nina Brown", "nina@example.org", Add(new ContactItem { FullName = "Nina Brown" }, "nina"), null);
        // Two past meetings of the user share participant passcode 246810, and only the first has
        // host code 1357. The scan tests expect them merged into one bridge holding both access
        // numbers.
        Appointment("review", "me", false, -48, "Bridge +44 20 7946 0600 participant passcode 246810 host code 1357");
        Appointment("retro", "me", false, -24, "Bridge +44 20 7946 0601 participant passcode 246810");

        // Order of a load: startup, then the ribbon service, then registering the automation
        // object in COMAddIns, then OnRibbonLoad, which hands CustomUI the counting ribbon.
        addIn = new VALTETIA.OutlookAddin.ThisAddIn(outlook);
        addIn.OnStartup();
        customUI = (CustomUI)addIn.GetService(typeof(IRibbonExtensibility).GUID);
        outlook.COMAddIns.Add("VALTETIA.OutlookAddin", addIn.GetAutomationObject());
        customUI.OnRibbonLoad(ribbon);
    }

    public OutlookTests()
    {
        // For each test the CustomConfiguration value points at serverFile, OfficeConfiguration is
        // registered again, and Dispatcher's static initializer is invoked anew so its static
        // state is rebuilt with this configuration in place.
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ApplicationData.OfficeAddin.Registry))
        {
            previousConfiguration = key.GetValue(ApplicationData.RegistryElement.CustomConfiguration.ToString());
            key.SetValue(ApplicationData.RegistryElement.CustomConfiguration.ToString(), serverFile);
        }
        OfficeConfiguration.Register();
        typeof(Dispatcher).TypeInitializer.Invoke(null, null);
        // Cleared so that WaitForCall sees only requests made by this test.
        lock (requests) requests.Clear();
    }

    public void Dispose()
    {
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ApplicationData.OfficeAddin.Registry))
        {
            if (previousConfiguration != null)
                key.SetValue(ApplicationData.RegistryElement.CustomConfiguration.ToString(), previousConfiguration);
            else
                key.DeleteValue(ApplicationData.RegistryElement.CustomConfiguration.ToString(), false);
        }
        // Deletes the items this test made; those from the static constructor were never added to
        // the list.
        temporary.ForEach(i => i.Delete());
        temporary.Clear();
        if (createdConferenceKey != null)
            Registry.CurrentUser.DeleteSubKeyTree(createdConferenceKey, false);
    }

    /// <summary>
    /// Two uppercase hex digits per ASCII byte of the key, so alice gives 616C696365.
    /// </summary>
    static string Id(string key)
    {
        return string.Concat(Encoding.ASCII.GetBytes(key).Select(b => b.ToString("X2")));
    }

    /// <summary>
    /// A supplied ExchangeUser makes the entry an Exchange user entry; otherwise it is an Outlook
    /// contact entry.
    /// </summary>
    static void Entry(string key, string name, string address, ContactItem contact, ExchangeUser user)
    {
        outlook.Session.AddressEntries.Add(new AddressEntry { ID = Id(key), Name = name, Address = address, Contact = contact, ExchangeUser = user,
            AddressEntryUserType = user != null ? OlAddressEntryUserType.olExchangeUserAddressEntry : OlAddressEntryUserType.olOutlookContactAddressEntry });
    }

    /// <summary>
    /// Files the item in the given default folder and saves it; every item except a contact also
    /// gets SenderProperty from sender. Items are tracked for deletion only once addIn is set, so
    /// the static constructor's data survives across tests.
    /// </summary>
    static T Add<T>(T item, string sender, OlDefaultFolders folder = OlDefaultFolders.olFolderContacts) where T : OutlookItem
    {
        item.Application = outlook;
        item.Parent = outlook.Session.GetDefaultFolder(folder);
        item.Parent.Items.Add(item);
        if (!(item is ContactItem))
            item.PropertyAccessor.SetProperty(SenderProperty, Encoding.ASCII.GetBytes(sender));
        item.Save();
        if (addIn != null)
            temporary.Add(item);
        return item;
    }

    /// <summary>
    /// Start is now plus hours, which may be negative or fractional; location carries the
    /// conference text the tests expect the add-in to read.
    /// </summary>
    static AppointmentItem Appointment(string subject, string sender, bool invited, double hours, string location)
    {
        AppointmentItem item = Add(new AppointmentItem { Subject = subject, Start = DateTime.Now.AddHours(hours), Location = location }, sender, OlDefaultFolders.olFolderCalendar);
        item.PropertyAccessor.SetProperty(InvitedProperty, invited);
        return item;
    }

    /// <summary>
    /// Displays the item without a modal window and returns a control whose Context is the last
    /// inspector, taken to be the one just opened.
    /// </summary>
    static RibbonControl Open(object item)
    {
        ((OutlookItem)item).Display(false);
        return new RibbonControl { Context = outlook.Inspectors.Cast<Inspector>().Last() };
    }

    /// <summary>
    /// Polls up to 100 passes 100 ms apart, about 10 s, for a third-party call POST whose
    /// calledParty is number, and returns that line or null.
    /// </summary>
    static string WaitForCall(string number)
    {
        for (int i = 0; i < 100; i++, Thread.Sleep(100))
            lock (requests)
                foreach (string line in requests)
                    if (line.StartsWith("POST /thirdpartycall/v1 ") && line.Contains("<calledParty>" + number + "</calledParty>"))
                        return line;
        return null;
    }

    /// <summary>
    /// Replaces the user's bridges. Each passcode gets a bridge named Bridge plus the passcode, one
    /// access number of +442079460 plus its first three digits, and host code 9 plus the passcode.
    /// 246810 gives +442079460246 and 9246810. A passcode needs at least three characters.
    /// </summary>
    static void Bridges(params string[] passcodes)
    {
        ApplicationConfiguration.UserConferenceDetails = new ConferenceConfiguration(passcodes.Select(p =>
            new ConferenceBridge("Bridge " + p, p, new List<AccessNumber> { new AccessNumber("+442079460" + p.Substring(0, 3)) }, null, "9" + p)).ToList());
    }

    /// <summary>
    /// Runs pending Windows Forms messages between checks, up to 400 passes of 50 ms (about 20 s),
    /// so work posted back to this thread can finish. Returns the first non-null result, or null on
    /// timeout.
    /// </summary>
    static T Pump<T>(Func<T> until) where T : class
    {
        T found = null;
        for (int i = 0; i < 400 && (found = until()) == null; i++, Thread.Sleep(50))
            System.Windows.Forms.Application.DoEvents();
        return found;
    }

    [Fact]
    public void AddinStartsAndAnswersOutlooksServiceRequests()
    {
        // An unknown service GUID gets null, the ribbon GUID gets the same CustomUI, and the
        // automation object is one reused instance.
        Assert.Null(addIn.GetService(Guid.NewGuid()));
        Assert.Same(customUI, addIn.GetService(typeof(IRibbonExtensibility).GUID));
        Assert.IsType<AddInUtilitiesWrapper>(addIn.GetAutomationObject());
        Assert.Same(addIn.GetAutomationObject(), addIn.GetAutomationObject());
        // Opening and discarding a contact's inspector must invalidate the ribbon exactly once.
        int invalidated = ribbon.Invalidated;
        ((Inspector)Open(outlook.Session.GetDefaultFolder(OlDefaultFolders.olFolderContacts).Items.Cast<object>().First()).Context).Close(OlInspectorClose.olDiscard);
        Assert.Equal(invalidated + 1, ribbon.Invalidated);
    }

    [Fact]
    public void RibbonXmlNamesOnlyCallbacksTheCustomUIHas()
    {
        foreach (string ribbonId in new[] { "Microsoft.Outlook.Mail.Read", "Microsoft.Outlook.Appointment", "Microsoft.Outlook.Contact" })
        {
            // GetMethod with only a name finds public methods, so every get or on attribute must
            // name a public CustomUI method; a ribbon ID without a layout gives an empty string.
            XDocument xml = XDocument.Parse(customUI.GetCustomUI(ribbonId));
            Assert.NotEmpty(xml.Descendants().Where(e => e.Name.LocalName == "group"));
            foreach (XAttribute callback in xml.Descendants().Attributes().Where(a => a.Name.LocalName.StartsWith("get") || a.Name.LocalName.StartsWith("on")))
                Assert.NotNull(typeof(CustomUI).GetMethod(callback.Value));
        }
        Assert.Equal(string.Empty, customUI.GetCustomUI("Microsoft.Outlook.Task"));
    }

    [Fact]
    public void CallTheSenderOfAReadMail()
    {
        RibbonControl control = Open(Add(new MailItem { Subject = "Figures", Sent = true }, "alice", OlDefaultFolders.olFolderInbox));
        Assert.True(customUI.IsCommunicateGroupVisible(control));
        // The contact lookup finishes later, and until then the screentip is the not-found text.
        // The French 01 42 68 53 00 becomes +33 with its leading 0 dropped.
        Pump(() => customUI.GetCallContactScreentip(control) != Language.errorContactNotFound ? control : null);
        XElement button = XElement.Parse(customUI.GetCallContactContent(control)).Elements().Single();
        Assert.Equal("tel:+33142685300", button.Attribute("tag").Value);
        Assert.Equal("Alice Martin", customUI.GetCallContactScreentip(control));
        customUI.OnButtonAction(new RibbonControl { Tag = button.Attribute("tag").Value });
        Assert.NotNull(WaitForCall("tel:+33142685300"));
    }

    [Fact]
    public void ContactWithoutNumbersGivesTheDisabledNoDevicesEntry()
    {
        // nina's address entry leads to her contact, which has no numbers.
        RibbonControl control = Open(outlook.Session.GetAddressEntryFromID(Id("nina")).GetContact());
        customUI.IsCommunicateGroupVisible(control);
        Assert.NotNull(Pump(() => customUI.GetCallContactScreentip(control) == "Nina Brown" ? control : null));
        XElement button = XElement.Parse(customUI.GetCallContactContent(control)).Elements().Single();
        Assert.Equal("false", button.Attribute("enabled").Value);
        Assert.Equal(Language.menuNoDevices, button.Attribute("label").Value);
    }

    [Fact]
    public void CallMenuOfAContactWithAnAmpersandInItsName()
    {
        RibbonControl control = Open(Add(new ContactItem { FullName = "Sam Lee", CompanyName = "Marks & Spencer", BusinessAddressCountry = "United Kingdom", BusinessTelephoneNumber = "020 7946 0958" }, "sam"));
        customUI.IsCommunicateGroupVisible(control);
        // The screentip pairs name and company. XElement.Parse succeeds only if the ampersand was
        // escaped in the menu XML, and the parsed attribute gives it back unescaped.
        Assert.NotNull(Pump(() => customUI.GetCallContactScreentip(control) == "Sam Lee (Marks & Spencer)" ? control : null));
        XElement button = XElement.Parse(customUI.GetCallContactContent(control)).Elements().Single();
        Assert.Equal("Sam Lee (Marks & Spencer)", button.Attribute("screentip").Value);
        Assert.Equal("tel:+442079460958", button.Attribute("tag").Value);
    }

    [Fact]
    public void JoinTheConferenceOfAnAppointment()
    {
        // An invitation from bob with both a dial-in and a web link gets a menu of bridges instead
        // of the single join button. The number is normalised and the passcode follows a comma.
        RibbonControl control = Open(Appointment("Sync", "bob", true, 1, "Dial +44 20 7946 0500 passcode 123456 or join https://meet.example.com/j/1"));
        Assert.True(customUI.IsCommunicateGroupForAppointmentVisible(control));
        Assert.True(customUI.IsMultipleBridgeJoinConferenceVisible(control));
        Assert.False(customUI.IsJoinConferenceVisible(control));
        List<string> tags = XElement.Parse(customUI.GetMultipleBridgeContent(control)).Elements().Select(e => e.Attribute("tag").Value).ToList();
        Assert.Equal(new[] { "tel:+442079460500,123456", "https://meet.example.com/j/1" }, tags);
        Assert.Equal(Language.ribbonJoinConference, customUI.GetJoinConferenceLabel(control));
        // Joining is expected to call the dial-in number.
        customUI.OnJoinConferenceButtonAction(control);
        Assert.NotNull(WaitForCall("tel:+442079460500"));
    }

    [Fact]
    public void HostingNeedsTheUsersOwnBridgeAndItsHostCode()
    {
        Bridges("246810");
        // Both meetings match the configured 246810 bridge. Only the user's own meeting, not the
        // invitation, counts as hosted and dials host code 9246810 instead of the passcode.
        OutlookConferenceItem mine = OutlookConferenceItem.Create(Appointment("Mine", "me", false, 2, "Bridge +44 20 7946 0246 participant passcode 246810"));
        OutlookConferenceItem theirs = OutlookConferenceItem.Create(Appointment("Theirs", "bob", true, 2, "Bridge +44 20 7946 0246 participant passcode 246810"));
        Assert.True(mine.IsHost);
        Assert.Equal("tel:+442079460246,9246810", mine.ConferenceParty.Contacts[0].Uri);
        Assert.False(theirs.IsHost);
        Assert.Equal("tel:+442079460246,246810", theirs.ConferenceParty.Contacts[0].Uri);
    }

    [Fact]
    public void AddConferenceDetailsFillsTheLocation()
    {
        Bridges("555123");
        // With one bridge and the user's own empty appointment, the single add button shows; once
        // it has filled Location, adding is disabled.
        AppointmentItem planning = Appointment("Planning", "me", false, 24, null);
        RibbonControl control = Open(planning);
        Assert.True(customUI.IsAddConferenceDetailsVisible(control));
        customUI.OnAddConferenceDetailsButtonAction(control);
        Assert.Equal(OutlookConferenceItem.BuildConferenceDataForLocation(ApplicationConfiguration.UserConferenceDetails.ConferenceBridges[0]), planning.Location);
        Assert.False(customUI.IsAddConferenceDetailsEnabled(control));
    }

    [Fact]
    public void AddingDetailsIsOfferedOnlyOnTheUsersOwnEmptyAppointment()
    {
        Bridges("555123");
        // Invitations and appointments that already have a location are not offered details; with
        // two bridges, a menu of two buttons replaces the single button.
        Assert.False(customUI.IsAddConferenceDetailsEnabled(Open(Appointment("Invite", "bob", true, 24, null))));
        Assert.False(customUI.IsAddConferenceDetailsEnabled(Open(Appointment("Located", "me", false, 24, "Room 4"))));
        Bridges("555123", "666123");
        RibbonControl control = Open(Appointment("Two bridges", "me", false, 24, null));
        Assert.False(customUI.IsAddConferenceDetailsVisible(control));
        Assert.True(customUI.IsMultipleAddConferenceDetailsVisible(control));
        Assert.Equal(2, XElement.Parse(customUI.GetMultipleAddConferenceDetailsContent(control)).Elements().Count(e => e.Name.LocalName == "button"));
    }

    [Fact]
    public void ContextMenuReplacesOutlooksCallEntry()
    {
        // The control with id 568 is added first, so it is Controls[1] of the 1-based collection
        // and is expected to be hidden; Controls[2] is the add-in's entry, tagged label|uri.
        CommandBar menu = new CommandBar("Context Menu");
        menu.Controls.Add(MsoControlType.msoControlButton, 568, null, null, true);
        outlook.ShowItemContextMenu(menu, new Selection(outlook.Session.GetAddressEntryFromID(Id("alice")).GetContact()));
        Assert.False(menu.Controls[1].Visible);
        Assert.Equal("Business: +33142685300|tel:+33142685300", menu.Controls[2].Tag);
        menu.Controls[2].Execute();
        Assert.NotNull(WaitForCall("tel:+33142685300"));
        CommandBar two = new CommandBar("Context Menu");
        // A selection of two objects that are not Outlook items adds no entries at all.
        outlook.ShowItemContextMenu(two, new Selection(new object(), new object()));
        Assert.Equal(0, two.Controls.Count);
    }

    [Fact]
    public void NameLookupForOtherOfficePrograms()
    {
        // An Exchange user's number comes back as stored, spaces included, unlike contact numbers;
        // an unknown name gives null.
        CalledParty bob = new VALTETIA.OutlookAddinProxy.OutlookAddin().GetCalledPartyData("Bob Jones");
        Assert.Equal("tel:+44 20 7946 0103", bob.Contacts.Single().Uri);
        Assert.Null(new VALTETIA.OutlookAddinProxy.OutlookAddin().GetCalledPartyData("Nobody"));
    }

    [Fact]
    public void ContactNumbersAreNormalisedByTheContactsCountry()
    {
        // Each number follows its own address's country: business in France, home in the United
        // Kingdom, and the 0033 mobile becomes +33. The display name is the full name with the
        // company in parentheses, and braces are kept.
        CalledParty party = ContactNormaliser.CalledParty(new ContactItem { FullName = "Ann", CompanyName = "Acme", HomeAddressCountry = "United Kingdom",
            BusinessAddressCountry = "France", BusinessTelephoneNumber = "01 42 68 53 00", HomeTelephoneNumber = "020 7946 0321", MobileTelephoneNumber = "0033 6 12 34 56 78" });
        Assert.Equal("Ann (Acme)", party.DisplayName);
        Assert.Equal(new[] { "tel:+33142685300", "tel:+442079460321", "tel:+33612345678" }, party.Contacts.Select(c => c.Uri));
        Assert.Equal("Ann {Finance} (Acme)", ContactNormaliser.CalledParty(new ContactItem { FullName = "Ann {Finance}", CompanyName = "Acme" }).DisplayName);
        // Without a country the desktop's (en-GB) is used.
        Assert.Equal("tel:+442079460958", ContactNormaliser.CalledParty(new ContactItem { FullName = "Ben", BusinessTelephoneNumber = "020 7946 0958" }).Contacts.Single().Uri);
    }

    [Fact]
    public void ReminderWindowListsVisibleRemindersByDueTime()
    {
        // The task is 20 days overdue and shown as 3 weeks, so days are not truncated to whole
        // weeks. The meeting is 30 minutes ahead, and the mail's reminder, 3 hours off, stays out
        // of the list.
        TaskItem task = Add(new TaskItem { Subject = "Report", DueDate = DateTime.Now.AddDays(-20), ReminderSet = true, ReminderTime = DateTime.Now.AddHours(-1) }, "me", OlDefaultFolders.olFolderTasks);
        AppointmentItem meeting = Appointment("Sync", "bob", true, 0.5, "Dial +44 20 7946 0500 passcode 123456");
        meeting.ReminderTime = DateTime.Now.AddMinutes(-10);
        meeting.ReminderSet = true;
        meeting.Save();
        Add(new MailItem { Subject = "Later", ReminderSet = true, ReminderTime = DateTime.Now.AddHours(3) }, "alice", OlDefaultFolders.olFolderInbox);
        // ShowReminderWindow is expected to return false while the add-in's ReminderForm appears;
        // Pump waits until it is visible with a title.
        Assert.False(outlook.Reminders.ShowReminderWindow());
        ReminderForm form = Pump(() => System.Windows.Forms.Application.OpenForms.OfType<ReminderForm>().FirstOrDefault(f => f.Visible && f.Text != string.Empty));
        ListView list = (ListView)form.Controls.Find("listViewReminders", true)[0];
        // Overdue items come first, then the rest by due time.
        Assert.Equal(new[] { "Report", "Sync" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
        Assert.Equal(string.Format(Language.overdueFormat, string.Format(Language.dueWeeksFormat, 3)), list.Items[0].SubItems[1].Text);
        Assert.Equal(string.Format(Language.dueMinutesFormat, 30), list.Items[1].SubItems[1].Text);
        Assert.Equal(ReminderAction.JoinConference, ((ReminderListItem)list.Items[1]).ReminderAction);
        // Completing the task drops it from the list, and clearing the last reminder hides the
        // form.
        task.MarkComplete();
        Pump(() => list.Items.Count == 1 ? list : null);
        Assert.Equal("Sync", list.Items[0].Text);
        meeting.ReminderSet = false;
        meeting.Save();
        Assert.NotNull(Pump(() => form.Visible ? null : form));
    }

    [Fact]
    public void ReminderWindowFirstUpdatedFromAnotherThreadShows()
    {
        Add(new TaskItem { Subject = "Call back", ReminderSet = true, ReminderTime = DateTime.Now.AddHours(-1) }, "me", OlDefaultFolders.olFolderTasks);
        ReminderForm form = new ReminderForm(null);
        // The form belongs to this thread but gets its first update from a worker; Pump then gives
        // this thread's messages the chance to show it.
        Thread worker = new Thread(() => form.UpdateReminderWindow(outlook.Reminders));
        worker.Start();
        worker.Join();
        Assert.NotNull(Pump(() => form.Visible && form.Text != string.Empty ? form : null));
        form.Close();
    }

    [Fact]
    public void ReminderActionButtonFollowsTheSelectedReminder()
    {
        AppointmentItem[] meetings = { Appointment("Numbers", "bob", true, 0.5, "Dial +44 20 7946 0500 passcode 123456"),
            Appointment("Link", "bob", true, 0.6, "Join https://meet.example.com/j/42"), Appointment("No list", "bob", true, 0.7, "Join https://meet.example.com/j/43") };
        foreach (AppointmentItem meeting in meetings)
        {
            meeting.ReminderTime = DateTime.Now.AddMinutes(-10);
            meeting.ReminderSet = true;
            meeting.Save();
        }
        // Reminders is set to just these three meetings, so a subject finds exactly one list item.
        using (ReminderForm form = new ReminderForm(null))
        {
            form.Show();
            form.Reminders = outlook.Reminders.Cast<Reminder>().Where(r => meetings.Contains(r.Item as AppointmentItem)).ToList();
            ListView list = (ListView)form.Controls.Find("listViewReminders", true)[0];
            VALTETIA.UserControls.SplitButton action = (VALTETIA.UserControls.SplitButton)form.Controls.Find("btAction", true)[0];
            Func<string, ReminderListItem> item = subject => list.Items.Cast<ReminderListItem>().Single(i => i.Text == subject);
            Action<string> select = subject => { list.SelectedItems.Clear(); item(subject).Selected = true; };
            // A conference party with no numbers, and one with no contacts list, beside a web link.
            CalledParty noList = new CalledParty("No list");
            typeof(CalledParty).GetProperty("Contacts").SetValue(noList, null);
            typeof(ReminderListItem).GetProperty("CalledParty").SetValue(item("Link"), new CalledParty("Link"));
            typeof(ReminderListItem).GetProperty("CalledParty").SetValue(item("No list"), noList);
            // The action button's Tag follows the selection: the first contact URI when the party
            // has numbers, otherwise the web link from the meeting's location.
            select("Numbers");
            Assert.Equal(item("Numbers").CalledParty.Contacts[0].Uri, action.Tag);
            select("Link");
            Assert.Equal("https://meet.example.com/j/42", action.Tag);
            select("No list");
            Assert.Equal("https://meet.example.com/j/43", action.Tag);
        }
    }

    [Fact]
    public void ScanButtonOfTheModalWizardStartsTheScan()
    {
        // The scan's completion comes back through this thread's message loop, as in Outlook.
        SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        // Opened as a modal dialog through ShowDialog; its Shown handler queues Next and Scan to
        // run once the dialog's loop is going.
        using (ConferenceDetailsConfigWizard wizard = new ConferenceDetailsConfigWizard(outlook))
        {
            Button scan = (Button)wizard.Controls.Find("btScan", true)[0];
            ListView bridges = (ListView)wizard.Controls.Find("lvBridgeDetails", true)[0];
            int found = 0, ticks = 0;
            // Next's and Scan's own click handling, as their clicks run it: Mono may map the window late.
            wizard.Shown += (s, e) => wizard.BeginInvoke(new MethodInvoker(() =>
            {
                typeof(ConferenceDetailsConfigWizard).GetMethod("OnNextClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(wizard, new object[] { null, EventArgs.Empty });
                typeof(Button).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(scan, new object[] { EventArgs.Empty });
            }));
            // The timer closes the dialog when bridges appear or after 200 ticks, about 20 s, so
            // ShowDialog returns either way; review and retro are expected to give one bridge.
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (s, e) => { if ((found = bridges.Items.Count) > 0 || ++ticks > 200) wizard.Close(); };
                timer.Start();
                wizard.ShowDialog();
            }
            Assert.Equal(1, found);
        }
    }

    [Fact]
    public void ScanGroupsTheUsersConferencesByPasscode()
    {
        // The scan's completion comes back through this thread's message loop, as in Outlook.
        SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        // Shown without a modal loop, so Pump supplies the message processing.
        using (ConferenceDetailsConfigWizard wizard = new ConferenceDetailsConfigWizard(outlook, false))
        {
            wizard.Show();
            Button next = (Button)wizard.Controls.Find("btNext", true)[0];
            // Next's own handler, as its click runs it: Mono may map the window late.
            Pump(() => next.Enabled ? next : null);
            typeof(ConferenceDetailsConfigWizard).GetMethod("OnNextClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(wizard, new object[] { next, EventArgs.Empty });
            ListView bridges = (ListView)wizard.Controls.Find("lvBridgeDetails", true)[0];
            // One bridge is expected for passcode 246810, with its host code from review and
            // access numbers from both meetings.
            Assert.NotNull(Pump(() => bridges.Items.Count > 0 ? bridges : null));
            ConferenceBridge bridge = (ConferenceBridge)bridges.Items.Cast<ListViewItem>().Single().Tag;
            Assert.Equal("246810", bridge.PassCode);
            Assert.Equal("1357", bridge.HostCode);
            Assert.Equal(new[] { "+442079460600", "+442079460601" }, bridge.AccessNumbers.Select(n => n.Number).OrderBy(n => n));
        }
    }

    [Fact]
    public void AccessNumberNeedsADescriptionAndFourToTwentyDigits()
    {
        using (AccessNumberForm form = new AccessNumberForm())
        {
            TextBox number = (TextBox)form.Controls.Find("tbNumber", true)[0];
            Button ok = (Button)form.Controls.Find("btOk", true)[0];
            // This number has 12 digits and is accepted once a description is given. Three digits,
            // a letter, or 21 digits all disable OK.
            number.Text = "+44 20 7946 0700";
            Assert.False(ok.Enabled);
            ((TextBox)form.Controls.Find("tbDescription", true)[0]).Text = "London";
            Assert.True(ok.Enabled);
            foreach (string bad in new[] { "123", "+44 20 7946 07x0", "123456789012345678901" })
            {
                number.Text = bad;
                Assert.False(ok.Enabled);
            }
        }
    }

    [Fact]
    public void BridgeEditorValidatesPasscodesAndAddresses()
    {
        List<AccessNumber> numbers = new List<AccessNumber> { new AccessNumber("+442079460700", "London") };
        // Each bridge goes through a disposed editor's IsValid. A trailing # on the passcode, a
        // URL and a host code are accepted. Rejected: a letter in the passcode, three digits, a
        // link that is not a URL, the sixth argument while the fourth and fifth are null, and no
        // bridge.
        Func<ConferenceBridge, bool> valid = b => { using (ConferenceBridgeConfigWizard editor = new ConferenceBridgeConfigWizard(b)) return editor.IsValid; };
        Assert.True(valid(new ConferenceBridge("Mine", "555123#", numbers, "https://meet.example.com/j/5", "9876")));
        Assert.False(valid(new ConferenceBridge("Mine", "12a45", numbers)));
        Assert.False(valid(new ConferenceBridge("Mine", "123", numbers)));
        Assert.False(valid(new ConferenceBridge("Mine", "555123", numbers, "meet example")));
        Assert.False(valid(new ConferenceBridge("Mine", "555123", numbers, null, null, "https://meet.example.com/host")));
        Assert.False(valid(null));
    }
}

/*
 * Main chooses a job from args[0]. "admin" only writes a configuration file and a registry value.
 * "reminders" and "wizard" queue timer-driven steps and run a Windows Forms message loop. Every
 * other job starts Outlook directly, performs one interaction, waits, then shuts the add-in down.
 * StartOutlook must run first for all item jobs: it creates the application, fills the static
 * store from store.txt, loads and starts the add-in named in the manifest and keeps its ribbon
 * service in customUI. The interaction methods reach the add-in only through these statics: by
 * reflection on callback names, through COMAddIns, or through new SmartTagAction objects. The
 * window jobs share the steps list and the screenshot counter.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;
using VALTETIA.Common;
using VALTETIA.CustomConfiguration;
using VALTETIA.OfficeAddinCommon;
using VALTETIA.OfficeSmartTag;
using VALTETIA.OutlookAddinCommon;
using Exception = System.Exception;
using Application = Microsoft.Office.Interop.Outlook.Application;

// Plays Outlook (run as OUTLOOK.exe) for the Outlook add-in: fills the Outlook stand-in's store
// from store.txt, loads the add-in named by its .vsto manifest as Outlook would, and drives one
// job per command as Outlook raises it. Windows run in a message loop; SHOTS=<dir> takes
// screenshots (imagemagick's import) at each window step.
//   admin <serverUrl>                   the administrator's custom configuration (ServerUrl)
//   ribbon <ribbonId> <item>            opens the item, prints the ribbon's callbacks' answers
//   press <ribbonId> <item> <control> [n]   presses a button, or entry n of a dynamic menu
//   menu <item>                         right-clicks the item, clicks the add-in's first entry
//   lookup <name>                       name -> numbers: automation object, then as smarttag
//   smarttag <name>                     the mail editor's PersonName smart tag: verbs, first call
//   reminders show|snooze|dismiss|join|complete|dismissall
//   wizard                              first start of a user: the conference details wizard
class Program
{
    /// <summary>
    /// StartOutlook reads LoadBehavior and Manifest from this key under the current user.
    /// </summary>
    const string AddinKey = @"Software\Microsoft\Office\Outlook\Addins\VALTETIA.OutlookAddin";
    /// <summary>
    /// LoadStore uses this property name and the next one when a store line carries a Sender or
    /// Invited field.
    /// </summary>
    const string SenderProperty = "http://schemas.microsoft.com/mapi/proptag/0x00410102";
    const string InvitedProperty = "http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/8229000B";
    const string RibbonNs = "{http://schemas.microsoft.com/office/2006/01/customui}";

    static Application outlook;
    static Microsoft.Office.Tools.AddInBase addIn;
    /// <summary>
    /// The object the add-in returns for IRibbonExtensibility, or null if it has none. Ribbon casts
    /// it and calls its callbacks by name.
    /// </summary>
    static object customUI;
    /// <summary>
    /// Keys are the raw second word of each store.txt line (not the hex ID), and values are the
    /// items created from those lines. The ribbon, press and menu jobs look items up here.
    /// </summary>
    static readonly Dictionary<string, object> store = new Dictionary<string, object>();

    /// <summary>
    /// The control passed to ribbon callbacks. Context always carries the Inspector, and Tag is set
    /// only for dynamic-menu entries.
    /// </summary>
    class RibbonControl : IRibbonControl
    {
        public string Id { get; set; }
        public object Context { get; set; }
        public string Tag { get; set; }
    }

    /// <summary>
    /// Handed to the add-in's onLoad callback. Invalidations are only printed, since the host calls
    /// the callbacks again itself.
    /// </summary>
    class RibbonUI : IRibbonUI
    {
        public void Invalidate() { Console.WriteLine("ribbon invalidated"); }
        public void InvalidateControl(string id) { Console.WriteLine("ribbon control invalidated: " + id); }
    }

    [STAThread]
    static int Main(string[] args)
    {
        // With no arguments this indexing throws before any job runs.
        string job = args[0];
        if (job == "admin")
        {
            return Admin(args[1]);
        }
        // These jobs don't start Outlook here. Windows queues StartOutlook as its first step, so
        // it runs inside the message loop.
        if (job == "reminders" || job == "wizard")
        {
            // The action defaults to "show", and the wizard job ignores it.
            Windows(job, args.Length > 1 ? args[1] : "show");
            return 0;
        }
        StartOutlook();
        // An unknown job matches no case. Outlook still starts, and the wait and shutdown below
        // still run.
        switch (job)
        {
            case "ribbon": Ribbon(args[1], Open(args[2]), null, 0); break;
            // Entry n counts from 1. With no fifth argument it is 0, ElementAtOrDefault(-1) yields
            // null, and Ribbon prints "no enabled menu entry 0".
            case "press": Ribbon(args[1], Open(args[2]), args[3], args.Length > 4 ? int.Parse(args[4]) : 0); break;
            // Looks up the store key directly. An unknown key throws KeyNotFoundException.
            case "menu": ContextMenu(store[args[1]]); break;
            case "lookup": Lookup(args[1]); break;
            case "smarttag": SmartTag(args[1]); break;
        }
        Thread.Sleep(14000); // calls are dispatched in the background: polls, a pause, then a passcode's tones
        // Runs only after the wait, so calls dispatched in the background have time to finish.
        addIn.OnShutdown();
        return 0;
    }

    /// <summary>
    /// Only ServerUrl is written, and under the Office add-in's machine key. Outlook is not
    /// started, and the file is left in place so later runs read it.
    /// </summary>
    static int Admin(string serverUrl)
    {
        string file = Path.Combine(Path.GetTempPath(), "VALTETIA.OutlookHost.resources");
        ConfigurationWriter writer = new ConfigurationWriter();
        writer.AddItem(new ServerConfigItem(serverUrl));
        writer.CreateResource(file);
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ApplicationData.OfficeAddin.Registry))
        {
            key.SetValue(ApplicationData.RegistryElement.CustomConfiguration.ToString(), file);
        }
        Console.WriteLine("custom configuration " + file + ": ServerUrl=" + serverUrl);
        return 0;
    }

    // Outlook starts: its store, then the add-ins registered to load at start-up.
    static void StartOutlook()
    {
        // Must exist before LoadStore, which works on its Session, and before the add-in is
        // constructed with it.
        outlook = new ApplicationClass();
        LoadStore(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "store.txt"));

        string manifest = null;
        using (RegistryKey key = Registry.CurrentUser.OpenSubKey(AddinKey))
        {
            // Manifest is read only when LoadBehavior is 3. A missing key or any other value falls
            // back to the manifest beside the executable.
            if (key != null && Convert.ToInt32(key.GetValue("LoadBehavior", 0)) == 3)
            {
                // Removing the "|vstolocal" suffix leaves a plain file path.
                manifest = ((string)key.GetValue("Manifest")).Replace("|vstolocal", string.Empty);
            }
        }
        manifest = manifest ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VALTETIA.OutlookAddin.vsto");
        Console.WriteLine("loading add-in from " + manifest);
        XDocument vsto = XDocument.Load(manifest);
        // Takes the first dependentAssembly's codebase and the first entryPoint's class. Matching
        // on LocalName ignores the manifest's XML namespaces.
        string codebase = vsto.Descendants().First(e => e.Name.LocalName == "dependentAssembly").Attribute("codebase").Value;
        string entryPoint = vsto.Descendants().First(e => e.Name.LocalName == "entryPoint").Attribute("class").Value;
        // The codebase is resolved against the manifest's own directory, not the working
        // directory.
        Assembly assembly = Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(manifest)), codebase));
        // The entry type is constructed with the application as its single argument, then cast to
        // AddInBase.
        addIn = (Microsoft.Office.Tools.AddInBase)Activator.CreateInstance(assembly.GetType(entryPoint), outlook);
        addIn.OnStartup();
        // Registered under the same progId that Lookup asks COMAddIns for.
        outlook.COMAddIns.Add("VALTETIA.OutlookAddin", addIn.GetAutomationObject());
        // The ribbon service is requested by the interface's GUID, as Office does.
        customUI = addIn.GetService(typeof(IRibbonExtensibility).GUID);
        Console.WriteLine("add-in started; ribbon service: " + (customUI != null ? customUI.GetType().FullName : "none"));
    }

    /// <summary>
    /// Each line reads "&lt;kind&gt; &lt;key&gt; &lt;Field=Value;Field=Value...&gt;". For example,
    /// "appointment sync Subject=Weekly sync;Start=1.5" gives the fields Subject="Weekly sync" and
    /// Start="1.5", and Fill sets Start to now plus 1.5 hours.
    /// </summary>
    static void LoadStore(string file)
    {
        NameSpace session = outlook.Session;
        foreach (string line in File.ReadAllLines(file))
        {
            // Blank lines and lines starting exactly with "#" are skipped. A "#" after leading
            // spaces is not treated as a comment.
            if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
            // Splitting into at most 3 parts lets field values contain spaces.
            string[] parts = line.Split(new[] { ' ' }, 3);
            // Each field splits at its first '=', so values may contain '='. A field without '='
            // makes Substring throw, and a repeated field name makes ToDictionary throw.
            Dictionary<string, string> fields = parts[2].Split(';').ToDictionary(f => f.Substring(0, f.IndexOf('=')), f => f.Substring(f.IndexOf('=') + 1));
            // The ID is the key's ASCII bytes in hex: "ab" becomes "6162".
            string id = Hex(parts[1]);
            switch (parts[0])
            {
                // Besides adding the entry, a "user" line becomes CurrentUser, linked through
                // Last() to the entry just added. A later "user" line replaces it.
                case "user":
                    session.AddressEntries.Add(new AddressEntry { ID = id, Name = fields["Name"], Address = fields["Address"], AddressEntryUserType = OlAddressEntryUserType.olExchangeUserAddressEntry, ExchangeUser = new ExchangeUser { Name = fields["Name"] } });
                    session.CurrentUser = new Recipient { Name = fields["Name"], Address = fields["Address"], AddressEntry = session.AddressEntries.Last() };
                    break;
                case "exchange":
                    // Fields are copied onto the ExchangeUser by reflection. Address is read
                    // straight from the fields, so an exchange line without Address throws.
                    ExchangeUser user = Fill(new ExchangeUser(), fields);
                    session.AddressEntries.Add(new AddressEntry { ID = id, Name = user.Name, Address = fields["Address"], AddressEntryUserType = OlAddressEntryUserType.olExchangeUserAddressEntry, ExchangeUser = user });
                    break;
                default:
                    // Every other kind becomes an item. Unknown kinds become tasks in the Tasks
                    // folder, as NewItem and Folder both fall back to that.
                    OutlookItem item = Fill(NewItem(parts[0]), fields);
                    item.Application = outlook;
                    // The item is placed in its default folder's Items, as well as in the store.
                    item.Parent = session.GetDefaultFolder(Folder(parts[0]));
                    item.Parent.Items.Add(item);
                    store[parts[1]] = item;
                    // Contacts also get an address entry, so they are listed among AddressEntries
                    // like the exchange users.
                    if (item is ContactItem)
                    {
                        ContactItem contact = (ContactItem)item;
                        session.AddressEntries.Add(new AddressEntry { ID = id, Name = contact.FullName, Address = contact.Email1Address, AddressEntryUserType = OlAddressEntryUserType.olOutlookContactAddressEntry, Contact = contact });
                    }
                    // Sender is stored as ASCII bytes, and Invited must parse as a bool.
                    if (fields.ContainsKey("Sender"))
                        item.PropertyAccessor.SetProperty(SenderProperty, Encoding.ASCII.GetBytes(fields["Sender"]));
                    if (fields.ContainsKey("Invited"))
                        item.PropertyAccessor.SetProperty(InvitedProperty, bool.Parse(fields["Invited"]));
                    // Saved only after all properties are set.
                    item.Save();
                    break;
            }
        }
    }

    static string Hex(string key)
    {
        // "X2" gives two uppercase hex digits per byte.
        return string.Concat(Encoding.ASCII.GetBytes(key).Select(b => b.ToString("X2")));
    }

    /// <summary>
    /// The fallback to TaskItem must agree with Folder's fallback to the Tasks folder.
    /// </summary>
    static OutlookItem NewItem(string kind)
    {
        switch (kind)
        {
            case "contact": return new ContactItem();
            case "mail": return new MailItem();
            case "appointment": return new AppointmentItem();
            default: return new TaskItem();
        }
    }

    static OlDefaultFolders Folder(string kind)
    {
        switch (kind)
        {
            case "contact": return OlDefaultFolders.olFolderContacts;
            case "mail": return OlDefaultFolders.olFolderInbox;
            case "appointment": return OlDefaultFolders.olFolderCalendar;
            default: return OlDefaultFolders.olFolderTasks;
        }
    }

    /// <summary>
    /// Works by reflection on the runtime type. Unknown or read-only names are skipped silently.
    /// DateTime fields hold hours from now ("-2" means two hours ago), and "none" gives NoDate.
    /// Bools are parsed, and anything else is assigned as a string, so a field of any other type
    /// makes SetValue throw.
    /// </summary>
    static T Fill<T>(T target, Dictionary<string, string> fields)
    {
        foreach (KeyValuePair<string, string> field in fields)
        {
            PropertyInfo property = target.GetType().GetProperty(field.Key);
            if (property == null || !property.CanWrite) continue;
            object value = field.Value;
            if (property.PropertyType == typeof(DateTime))
                value = field.Value == "none" ? OutlookItem.NoDate : DateTime.Now.AddHours(double.Parse(field.Value, System.Globalization.CultureInfo.InvariantCulture));
            else if (property.PropertyType == typeof(bool))
                value = bool.Parse(field.Value);
            property.SetValue(target, value, null);
        }
        return target;
    }

    // The user opens the item in its window.
    static Inspector Open(string key)
    {
        ((OutlookItem)store[key]).Display(false);
        // Assumes the inspector just opened by Display is the last one in Inspectors.
        Inspector inspector = outlook.Inspectors.Cast<Inspector>().Last();
        // For contacts, FullName is appended after the Subject.
        Console.WriteLine("opened: " + ((OutlookItem)inspector.CurrentItem).Subject + (inspector.CurrentItem is ContactItem ? ((ContactItem)inspector.CurrentItem).FullName : ""));
        return inspector;
    }

    /// <summary>
    /// Finds the callback by name on customUI's runtime type. An exception thrown inside the
    /// callback comes back as "(Type: message)", so printing goes on. A name with no such method
    /// throws here uncaught.
    /// </summary>
    static object Call(string callback, IRibbonControl control)
    {
        try
        {
            return customUI.GetType().GetMethod(callback).Invoke(customUI, new object[] { control });
        }
        catch (TargetInvocationException e)
        {
            return "(" + e.InnerException.GetType().Name + ": " + e.InnerException.Message + ")";
        }
    }

    // Outlook builds the window's ribbon from the add-in's XML: onLoad, then every control's
    // callbacks (visibility first); a control id given is pressed (or entry n of its menu).
    static void Ribbon(string ribbonId, Inspector inspector, string press, int entry)
    {
        // Gets the add-in's XML for this ribbon id. The root's onLoad attribute names the method
        // that receives the RibbonUI.
        string xml = ((IRibbonExtensibility)customUI).GetCustomUI(ribbonId);
        XDocument ribbon = XDocument.Parse(xml);
        customUI.GetType().GetMethod(ribbon.Root.Attribute("onLoad").Value).Invoke(customUI, new object[] { new RibbonUI() });
        // Every element with an id attribute counts as a control, in document order.
        List<XElement> controls = ribbon.Descendants().Where(e => e.Attribute("id") != null).ToList();
        if (press == null)
        {
            // All visibility callbacks run first. The loop below excludes getVisible, so none of
            // them is called twice.
            foreach (XElement control in controls.Where(c => c.Attribute("getVisible") != null))
                Console.WriteLine("{0} getVisible={1}", control.Attribute("id").Value, Call(control.Attribute("getVisible").Value, new RibbonControl { Id = control.Attribute("id").Value, Context = inspector }));
            foreach (XElement control in controls)
            {
                foreach (XAttribute callback in control.Attributes().Where(a => a.Name.LocalName.StartsWith("get") && a.Name.LocalName != "getVisible"))
                {
                    object answer = Call(callback.Value, new RibbonControl { Id = control.Attribute("id").Value, Context = inspector });
                    // String answers have "&#13;" replaced so each answer prints on one line.
                    Console.WriteLine("{0} {1}={2}", control.Attribute("id").Value, callback.Name.LocalName, answer is string ? ((string)answer).Replace("&#13;", " | ") : answer);
                }
            }
            return;
        }
        // The press path makes the same getVisible calls first, so the add-in sees them before the
        // press.
        foreach (XElement control in controls.Where(c => c.Attribute("getVisible") != null))
            Call(control.Attribute("getVisible").Value, new RibbonControl { Id = control.Attribute("id").Value, Context = inspector });
        // First throws if no control has the requested id.
        XElement pressed = controls.First(c => c.Attribute("id").Value == press);
        RibbonControl pressedControl = new RibbonControl { Id = press, Context = inspector };
        // A getContent control is a dynamic menu. Its XML is parsed, and only direct children with
        // onAction are counted. With children [label only, A, B], entry 2 picks B.
        if (pressed.Attribute("getContent") != null)
        {
            Thread.Sleep(1000); // the user opens the menu a moment after the window
            XElement button = XElement.Parse((string)Call(pressed.Attribute("getContent").Value, pressedControl)).Elements().Where(e => e.Attribute("onAction") != null).ElementAtOrDefault(entry - 1);
            Console.WriteLine(button == null ? "no enabled menu entry " + entry : "menu entry: " + button.Attribute("label").Value + " tag=" + button.Attribute("tag").Value);
            if (button != null)
                Call(button.Attribute("onAction").Value, new RibbonControl { Id = button.Attribute("id").Value, Context = inspector, Tag = button.Attribute("tag").Value });
        }
        else
        {
            // A plain button needs both getLabel and onAction.
            Console.WriteLine("pressed: " + Call(pressed.Attribute("getLabel").Value, pressedControl));
            Call(pressed.Attribute("onAction").Value, pressedControl);
        }
        // The appointment's Location is printed after the press, to show what the action changed.
        if (inspector.CurrentItem is AppointmentItem)
            Console.WriteLine("Location: " + ((AppointmentItem)inspector.CurrentItem).Location);
        // olDiscard closes the window without saving the item.
        inspector.Close(OlInspectorClose.olDiscard);
    }

    // Outlook 2007's item context menu: the user right-clicks the item.
    static void ContextMenu(object item)
    {
        // The two preset controls get non-zero ids. The loop below picks the first control whose
        // Id is 0, so the presets are never clicked.
        CommandBar menu = new CommandBar("Context Menu");
        foreach (int id in new[] { 568, 4 })
            menu.Controls.Add(MsoControlType.msoControlButton, id, Type.Missing, Type.Missing, true).Caption = id == 568 ? "Call Contact" : "Reply";
        // The add-in gets the menu and the selected item here, and may add its own controls.
        outlook.ShowItemContextMenu(menu, new Selection(item));
        CommandBarControl first = null;
        foreach (CommandBarControl control in menu.Controls)
        {
            Console.WriteLine("menu item {0} \"{1}\" visible={2} tag={3}", control.Id, control.Caption, control.Visible, control.Tag);
            if (first == null && control.Id == 0) first = control;
        }
        if (first != null)
        {
            Console.WriteLine("click: " + first.Caption);
            first.Execute();
        }
    }

    // Other Office programs: the add-in's automation object, and the smart tags' person-name verb.
    static void Lookup(string name)
    {
        // Item takes its argument by ref object, so the progId must be held in an object variable.
        object progId = "VALTETIA.OutlookAddin";
        // The automation object registered in StartOutlook is cast to IAddInUtilities. A null
        // party prints "not found".
        CalledParty party = ((IAddInUtilities)outlook.COMAddIns.Item(ref progId).Object).GetCalledPartyData(name);
        Console.WriteLine("automation: " + (party == null ? "not found" : party.DisplayName + " -> " + string.Join(", ", party.Contacts.Select(c => c.ToString()))));
        SmartTag(name);
    }

    // Outlook's mail editor: Office's PersonName smart tag on a name in the text; the verbs it
    // shows (those with a caption), then the user picks the first call.
    static void SmartTag(string name)
    {
        // The same application name goes to SmartTagInitialize and to every verb call.
        const string app = "Microsoft Office Outlook";
        SmartTagAction action = new SmartTagAction();
        action.SmartTagInitialize(app);
        string tag = action.get_SmartTagName(2);
        int call = 0;
        // Verbs are numbered from 1. Those with an empty caption are skipped, and the first verb
        // with a caption becomes the call.
        for (int i = 1; i <= action.get_VerbCount(tag); i++)
        {
            int verb = action.get_VerbID(tag, i);
            // The same numeric argument is passed to InvokeVerb2 below.
            string caption = action.get_VerbCaptionFromID2(verb, app, 2057, null, name, null, null);
            if (caption.Length == 0) continue;
            Console.WriteLine("verb {0} {1}: {2}", verb, action.get_VerbNameFromID(verb), caption);
            if (call == 0) call = verb;
        }
        // Zero in call means no verb had a caption, so nothing is invoked.
        Console.WriteLine(call == 0 ? "no call verb for " + name : "invoke verb " + call);
        if (call != 0) action.InvokeVerb2(call, app, null, null, name, null, 2057);
    }

    // ---- windows: run in a message loop, driven step by step by a timer ----

    static readonly List<KeyValuePair<Func<bool>, Action>> steps = new List<KeyValuePair<Func<bool>, Action>>();
    /// <summary>
    /// Numbers the screenshots. It is incremented before use, so the first file is
    /// "01-&lt;name&gt;.png", and it only advances when SHOTS is set.
    /// </summary>
    static int shot;

    /// <summary>
    /// Steps run in the order they are added. Each tick checks only the next step's readiness, and
    /// a step that isn't ready is checked again on the following tick.
    /// </summary>
    static void Step(Func<bool> ready, Action act)
    {
        steps.Add(new KeyValuePair<Func<bool>, Action>(ready, act));
    }

    /// <summary>
    /// A step with no readiness check, dispatched on the first tick it is reached.
    /// </summary>
    static void Step(Action act)
    {
        Step(() => true, act);
    }

    /// <summary>
    /// Returns the first visible open form of that type, or null. Readiness checks use the null
    /// test.
    /// </summary>
    static T Form<T>() where T : Form
    {
        return System.Windows.Forms.Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
    }

    /// <summary>
    /// Searches child controls recursively by name. A missing name makes [0] throw, and a control
    /// of another type makes the cast throw.
    /// </summary>
    static T Find<T>(Control form, string name) where T : Control
    {
        return (T)form.Controls.Find(name, true)[0];
    }

    /// <summary>
    /// Without SHOTS nothing happens. Otherwise every form is repainted and pending events are
    /// processed so the capture shows the current state, and the UI thread blocks until the capture
    /// ends.
    /// </summary>
    static void Shot(string name)
    {
        string dir = Environment.GetEnvironmentVariable("SHOTS");
        if (string.IsNullOrEmpty(dir)) return;
        foreach (Form f in System.Windows.Forms.Application.OpenForms) f.Refresh();
        System.Windows.Forms.Application.DoEvents();
        string file = Path.Combine(dir, string.Format("{0:00}-{1}.png", ++shot, name));
        Process.Start("import", "-window root " + file).WaitForExit();
        Console.WriteLine("screenshot " + file);
    }

    static void Windows(string job, string action)
    {
        int next = 0;
        // The control's handle gives BeginInvoke a target on the UI thread.
        Control invoker = new Control();
        invoker.CreateControl();
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 600 };
        // next advances as soon as a step is dispatched. A later step's check can therefore
        // succeed while an earlier action is still running, which lets it act on a dialog that
        // action's click opened.
        timer.Tick += (s, e) =>
        {
            if (next < steps.Count && steps[next].Key())
            {
                // Run outside the tick, so the timer goes on ticking inside modal dialogs.
                invoker.BeginInvoke(steps[next++].Value);
            }
        };
        // The first step starts Outlook inside the message loop. For the wizard, it first deletes
        // the HasRun value (false: no error if missing).
        Step(() =>
        {
            if (job == "wizard")
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Galdevia\Collaboration\Helper"))
                    key.DeleteValue("HasRun", false); // a user's first start
            }
            StartOutlook();
        });
        // Job-specific steps go between the start and the shutdown.
        if (job == "reminders") Reminders(action); else Wizard();
        // The last step blocks the UI thread during the wait, then shuts the add-in down and ends
        // Run.
        Step(() => { Thread.Sleep(14000); addIn.OnShutdown(); System.Windows.Forms.Application.Exit(); });
        // Any unhandled exception on the UI thread prints and ends the loop, instead of leaving
        // Run waiting.
        System.Windows.Forms.Application.ThreadException += (s, e) => { Console.WriteLine("failed: " + e.Exception); System.Windows.Forms.Application.Exit(); };
        timer.Start();
        // Runs without a main form until Application.Exit.
        System.Windows.Forms.Application.Run();
    }

    /// <summary>
    /// The second column is printed only if the row has one.
    /// </summary>
    static void PrintReminders(Form form)
    {
        foreach (ListViewItem item in Find<ListView>(form, "listViewReminders").Items)
            Console.WriteLine("  reminder: {0} | {1}", item.Text, item.SubItems.Count > 1 ? item.SubItems[1].Text : "");
        Console.WriteLine("  window: \"{0}\"; Outlook's reminders: {1}", form.Text, outlook.Reminders.Count);
    }

    static void Reminders(string action)
    {
        ReminderForm form = null;
        // Outlook's own reminder window is requested first. The next step waits until the add-in's
        // ReminderForm is visible.
        Step(() => Console.WriteLine("reminders fall due; Outlook shows its own window: " + outlook.Reminders.ShowReminderWindow()));
        // The readiness check assigns form, which the later steps' lambdas reuse.
        Step(() => (form = Form<ReminderForm>()) != null, () =>
        {
            PrintReminders(form);
            Console.WriteLine("  selected: {0} / {1}", Find<Label>(form, "lbSubject").Text, Find<Label>(form, "lbReminderInfo").Text.Replace(Environment.NewLine, " / "));
            Shot("reminders");
        });
        ListView list = null;
        // Clears the selection so only the named row is selected, and stores the ListView in list
        // for the "complete" case. An unknown subject makes First throw.
        Func<string, ListViewItem> select = subject =>
        {
            list = Find<ListView>(form, "listViewReminders");
            ListViewItem item = list.Items.Cast<ListViewItem>().First(i => i.Text == subject);
            list.SelectedItems.Clear();
            item.Selected = true;
            return item;
        };
        switch (action)
        {
            case "snooze":
                // The combo box's current text is printed as the snooze time used.
                Step(() => { select("Weekly sync"); Console.WriteLine("snooze Weekly sync for " + Find<ComboBox>(form, "cbSnoozeTimes").Text); Find<Button>(form, "btSnooze").PerformClick(); });
                break;
            case "dismiss":
                Step(() => { select("Send the report"); Console.WriteLine("dismiss Send the report"); Find<Button>(form, "btDismiss").PerformClick(); });
                break;
            case "dismissall":
                Step(() => { Console.WriteLine("dismiss all"); Find<Button>(form, "btDismissAll").PerformClick(); });
                break;
            case "complete":
                Step(() =>
                {
                    select("Send the report");
                    // The menu is shown only so it can be listed and captured. It is closed before
                    // the item is clicked.
                    ContextMenuStrip menu = list.ContextMenuStrip;
                    menu.Show(list, new System.Drawing.Point(20, 20));
                    Console.WriteLine("context menu: " + string.Join(", ", menu.Items.Cast<ToolStripItem>().Select(i => i.Text)));
                    Shot("reminder-menu");
                    // The entry is matched by the resource string's text, not by its position in
                    // the menu.
                    ToolStripItem complete = menu.Items.Cast<ToolStripItem>().First(i => i.Text == VALTETIA.Languages.Properties.Resources.menuMarkComplete);
                    menu.Close();
                    complete.PerformClick();
                });
                break;
            case "join":
                Step(() =>
                {
                    select("Weekly sync");
                    // The action button is clicked. If it has a split menu, that menu's first item
                    // is clicked as well.
                    VALTETIA.UserControls.SplitButton button = Find<VALTETIA.UserControls.SplitButton>(form, "btAction");
                    Console.WriteLine("action button visible={0} menu={1}", button.Visible, button.SplitMenuStrip != null);
                    button.PerformClick();
                    if (button.SplitMenuStrip != null)
                    {
                        Console.WriteLine("action menu: " + string.Join(", ", button.SplitMenuStrip.Items.Cast<ToolStripItem>().Select(i => i.Text)));
                        Shot("reminder-join");
                        ToolStripItem first = button.SplitMenuStrip.Items[0];
                        button.SplitMenuStrip.Close();
                        Console.WriteLine("click: " + first.Text);
                        first.PerformClick();
                    }
                });
                break;
        }
        Step(() =>
        {
            // Looked up again because the window may have closed after the action.
            form = Form<ReminderForm>();
            Console.WriteLine("after " + action + ":");
            if (form != null) PrintReminders(form); else Console.WriteLine("  window closed; Outlook's reminders: " + outlook.Reminders.Count);
            // The "show" action takes no after-screenshot.
            if (action != "show") Shot("after-" + action);
        });
    }

    static void Wizard()
    {
        // These stay null until their readiness checks assign them.
        ConferenceDetailsConfigWizard wizard = null;
        ConferenceBridgeConfigWizard editor = null;
        AccessNumberForm number = null;
        // Builds a deferred click that finds the button in the wizard only when it runs.
        Func<string, Action> click = name => () => { Console.WriteLine("click " + name); Find<Button>(wizard, name).PerformClick(); };
        Step(() => (wizard = Form<ConferenceDetailsConfigWizard>()) != null, () => { Console.WriteLine("wizard: " + wizard.Text); Shot("wizard-welcome"); });
        Step(click("btNext"));
        Step(() => { Console.WriteLine("wizard: " + wizard.Text); click("btScan")(); });
        // Waits until the bridge list is visible, meaning the scan results are shown.
        Step(() => Find<ListView>(wizard, "lvBridgeDetails").Visible, () =>
        {
            Console.WriteLine("wizard: " + wizard.Text);
            foreach (ListViewItem item in Find<ListView>(wizard, "lvBridgeDetails").Items)
                Console.WriteLine("  bridge found: {0} | passcode {1} | {2}", item.SubItems[0].Text, item.SubItems[1].Text, item.SubItems[2].Text);
            Shot("wizard-scanned");
        });
        Step(click("btBridgeAdd"));
        // Fills the new bridge's fields and prints Next's state before any access number exists,
        // then opens the access number form.
        Step(() => (editor = Form<ConferenceBridgeConfigWizard>()) != null, () =>
        {
            Find<TextBox>(editor, "tbDescription").Text = "My own bridge";
            Find<TextBox>(editor, "tbPasscode").Text = "555123";
            Find<TextBox>(editor, "tbHostCode").Text = "9876";
            Console.WriteLine("bridge editor: Next enabled before an access number: " + Find<Button>(editor, "btNext").Enabled);
            Find<Button>(editor, "btAdd").PerformClick();
        });
        Step(() => (number = Form<AccessNumberForm>()) != null, () =>
        {
            Find<TextBox>(number, "tbNumber").Text = "+44 20 7946 0700";
            // OK's state is printed with no description here and with one in the next step.
            Console.WriteLine("access number without description: OK enabled=" + Find<Button>(number, "btOk").Enabled);
            Shot("access-number-empty-description");
        });
        Step(() =>
        {
            Find<TextBox>(number, "tbDescription").Text = "London";
            Console.WriteLine("access number with description: OK enabled=" + Find<Button>(number, "btOk").Enabled);
            Shot("access-number");
            Find<Button>(number, "btOk").PerformClick();
        });
        // Continues once the access number form is closed, reading the editor's list that the form
        // filled.
        Step(() => Form<AccessNumberForm>() == null, () =>
        {
            Console.WriteLine("bridge editor: access numbers: " + string.Join(", ", Find<ListView>(editor, "lvAccessNumbers").Items.Cast<ListViewItem>().Select(i => i.Text + " " + i.SubItems[1].Text)));
            Shot("bridge-editor");
            Find<Button>(editor, "btNext").PerformClick();
            // Finish's state is printed for an invalid URL, then for a valid one, before Finish is
            // clicked.
            Find<TextBox>(editor, "tbUrl").Text = "not a url";
            Console.WriteLine("web page, bad URL: Finish enabled=" + Find<Button>(editor, "btFinish").Enabled);
            Find<TextBox>(editor, "tbUrl").Text = "https://meet.example.com/j/555123";
            Console.WriteLine("web page, good URL: Finish enabled=" + Find<Button>(editor, "btFinish").Enabled);
            Shot("bridge-editor-web");
            Find<Button>(editor, "btFinish").PerformClick();
        });
        // Waits until the bridge editor is closed, then lists the wizard's bridges and moves on.
        Step(() => Form<ConferenceBridgeConfigWizard>() == null, () =>
        {
            foreach (ListViewItem item in Find<ListView>(wizard, "lvBridgeDetails").Items)
                Console.WriteLine("  bridge: {0} | passcode {1} | {2}", item.SubItems[0].Text, item.SubItems[1].Text, item.SubItems[2].Text);
            click("btNext")();
        });
        Step(() => { Console.WriteLine("wizard: " + wizard.Text); Shot("wizard-summary"); click("btFinish")(); });
        // Reads the saved bridges back from ApplicationConfiguration after Finish, to show what
        // was stored.
        Step(() =>
        {
            foreach (ConferenceBridge bridge in ApplicationConfiguration.UserConferenceDetails.ConferenceBridges)
                Console.WriteLine("saved bridge: {0} passcode {1} host {2} numbers {3} url {4}", bridge.Description, bridge.PassCode, bridge.HostCode, string.Join(" ", bridge.AccessNumbers.Select(n => n.Number)), bridge.WebCollaborationUrl);
        });
    }
}

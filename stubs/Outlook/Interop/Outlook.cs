// Stand-in for Outlook's object model (Microsoft.Office.Interop.Outlook), which Outlook itself
// supplies on Windows. Plain classes that hold a small store in memory (address book, folders,
// items, inspectors and reminders) with only the members the Outlook add-in (012, 015) and its
// host example use, written from those callers. The "host side" members are what Outlook does
// by itself (open an item, raise reminders, show the item context menu).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlDefaultFolders
    {
        olFolderInbox = 6,
        olFolderCalendar = 9,
        olFolderContacts = 10,
        olFolderJournal = 11,
        olFolderTasks = 13
    }

    public enum OlAddressEntryUserType
    {
        olExchangeUserAddressEntry = 0,
        olOutlookContactAddressEntry = 10,
        olSmtpAddressEntry = 30
    }

    public enum OlInspectorClose
    {
        olSave = 0,
        olDiscard = 1
    }

    public delegate void ApplicationEvents_11_ItemContextMenuDisplayEventHandler(CommandBar CommandBar, Selection Selection);
    public delegate void InspectorsEvents_NewInspectorEventHandler(Inspector Inspector);
    public delegate void InspectorEvents_10_CloseEventHandler();
    public delegate void ReminderCollectionEvents_BeforeReminderShowEventHandler(ref bool Cancel);
    public delegate void ReminderCollectionEvents_ReminderAddEventHandler(Reminder ReminderObject);
    public delegate void ReminderCollectionEvents_ReminderChangeEventHandler(Reminder ReminderObject);
    public delegate void ReminderCollectionEvents_ReminderRemoveEventHandler();

    public interface InspectorEvents_10_Event
    {
        event InspectorEvents_10_CloseEventHandler Close;
    }

    /// <summary>
    /// The running Outlook. Outlook runs once per user: a second ApplicationClass reaches the
    /// store, windows and add-ins of the one already running.
    /// </summary>
    public class Application
    {
        private static Application running;

        public Application()
        {
            if (running != null)
            {
                Session = running.Session;
                Inspectors = running.Inspectors;
                Reminders = running.Reminders;
                COMAddIns = running.COMAddIns;
                contextMenuSource = running;
            }
            else
            {
                Session = new NameSpace(this);
                Inspectors = new Inspectors();
                Reminders = new Reminders();
                COMAddIns = new COMAddIns();
                running = this;
            }
        }

        private Application contextMenuSource;

        public NameSpace Session { get; private set; }
        public Inspectors Inspectors { get; private set; }
        public Reminders Reminders { get; private set; }
        public COMAddIns COMAddIns { get; private set; }

        public event ApplicationEvents_11_ItemContextMenuDisplayEventHandler ItemContextMenuDisplay;

        /// <summary>
        /// Type is ignored here, and the shared session comes back for any value. Outlook supports
        /// only "MAPI" for this argument.
        /// </summary>
        public NameSpace GetNamespace(string Type)
        {
            return Session;
        }

        /// <summary>Host side: the user right-clicks the selected items (Outlook 2007 menus).</summary>
        public CommandBar ShowItemContextMenu(CommandBar commandBar, Selection selection)
        {
            Application source = contextMenuSource ?? this;
            if (source.ItemContextMenuDisplay != null)
            {
                source.ItemContextMenuDisplay(commandBar, selection);
            }
            return commandBar;
        }
    }

    public class ApplicationClass : Application
    {
    }

    public class NameSpace
    {
        private readonly Dictionary<OlDefaultFolders, MAPIFolder> folders = new Dictionary<OlDefaultFolders, MAPIFolder>();

        public NameSpace(Application application)
        {
            Application = application;
            AddressEntries = new List<AddressEntry>();
        }

        public Application Application { get; private set; }
        public Recipient CurrentUser { get; set; }

        /// <summary>Host side: the address book the store resolves entry IDs and names from.</summary>
        public List<AddressEntry> AddressEntries { get; private set; }

        /// <summary>
        /// An unknown folder type gets a new empty folder on first request, named after the enum
        /// member (for example "olFolderInbox"). Outlook returns the store's existing folder under
        /// its own display name, such as "Inbox".
        /// </summary>
        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType)
        {
            if (!folders.ContainsKey(FolderType))
            {
                folders[FolderType] = new MAPIFolder(FolderType.ToString());
            }
            return folders[FolderType];
        }

        /// <summary>Null when no address entry has the ID (as for a deleted sender).</summary>
        public AddressEntry GetAddressEntryFromID(string ID)
        {
            return AddressEntries.Find(e => string.Equals(e.ID, ID, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Resolves a display name or address against the address book.</summary>
        public Recipient CreateRecipient(string RecipientName)
        {
            AddressEntry entry = AddressEntries.Find(e =>
                string.Equals(e.Name, RecipientName, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(e.Address, RecipientName, StringComparison.OrdinalIgnoreCase));
            return new Recipient { Name = RecipientName, Address = entry != null ? entry.Address : null, AddressEntry = entry };
        }
    }

    public class MAPIFolder
    {
        public MAPIFolder(string name)
        {
            Name = name;
            Items = new Items();
        }

        public string Name { get; private set; }
        public Items Items { get; private set; }
    }

    public class Items : IEnumerable
    {
        private readonly List<object> items = new List<object>();

        public Items()
        {
        }

        private Items(IEnumerable<object> source)
        {
            items.AddRange(source);
        }

        public int Count { get { return items.Count; } }

        /// <summary>Host side: puts an item into the folder.</summary>
        public void Add(object item)
        {
            items.Add(item);
        }

        /// <summary>
        /// The item is removed by reference, and a missing item is silently ignored. Outlook's
        /// Items.Remove takes a 1-based index instead.
        /// </summary>
        public void Remove(object item)
        {
            items.Remove(item);
        }

        /// <summary>
        /// Filters by the one form the callers use: "[Start] &gt; 'date' And [Start] &lt; 'date'",
        /// dates in the current culture's short date format.
        /// </summary>
        public Items Restrict(string Filter)
        {
            Match m = Regex.Match(Filter, @"\[Start\]\s*>\s*'([^']*)'\s*And\s*\[Start\]\s*<\s*'([^']*)'", RegexOptions.IgnoreCase);
            if (!m.Success)
            {
                throw new COMException("Cannot parse condition: " + Filter);
            }
            DateTime from = DateTime.Parse(m.Groups[1].Value, CultureInfo.CurrentCulture);
            DateTime to = DateTime.Parse(m.Groups[2].Value, CultureInfo.CurrentCulture);
            return new Items(items.FindAll(i => i is AppointmentItem &&
                ((AppointmentItem)i).Start > from && ((AppointmentItem)i).Start < to));
        }

        public IEnumerator GetEnumerator()
        {
            return new List<object>(items).GetEnumerator();
        }
    }


    public class Recipient
    {
        public string Name { get; set; }
        public string Address { get; set; }
        public AddressEntry AddressEntry { get; set; }
    }

    public class AddressEntry
    {
        /// <summary>The entry ID, as the hex text BinaryToString gives of a sender entry ID.</summary>
        public string ID { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public OlAddressEntryUserType AddressEntryUserType { get; set; }
        public ExchangeUser ExchangeUser { get; set; }
        public ContactItem Contact { get; set; }

        public ExchangeUser GetExchangeUser()
        {
            return ExchangeUser;
        }

        public ContactItem GetContact()
        {
            return Contact;
        }
    }

    public class ExchangeUser
    {
        public string Name { get; set; }
        public string PrimarySmtpAddress { get; set; }
        public string BusinessTelephoneNumber { get; set; }
        public string MobileTelephoneNumber { get; set; }
    }

    /// <summary>MAPI properties of an item by their schema name.</summary>
    public class PropertyAccessor
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Throws for a property the item does not have, as Outlook does.</summary>
        public object GetProperty(string SchemaName)
        {
            object value;
            if (!properties.TryGetValue(SchemaName, out value))
            {
                throw new COMException("The property \"" + SchemaName + "\" is unknown or cannot be found.");
            }
            return value;
        }

        public void SetProperty(string SchemaName, object Value)
        {
            properties[SchemaName] = Value;
        }

        /// <summary>A binary property as hex text, e.g. an entry ID for GetAddressEntryFromID.</summary>
        public string BinaryToString(object Value)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in (byte[])Value)
            {
                sb.Append(b.ToString("X2"));
            }
            return sb.ToString();
        }
    }

    /// <summary>What every Outlook item shares in this stand-in.</summary>
    public abstract class OutlookItem
    {
        /// <summary>Outlook's "no date": 1 January 4501.</summary>
        public static readonly DateTime NoDate = new DateTime(4501, 1, 1);

        protected OutlookItem()
        {
            PropertyAccessor = new PropertyAccessor();
            ReminderTime = TaskDueDate = TaskCompletedDate = NoDate;
        }

        public Application Application { get; set; }
        public NameSpace Session { get { return Application != null ? Application.Session : null; } }
        public MAPIFolder Parent { get; set; }
        public PropertyAccessor PropertyAccessor { get; private set; }
        public string Subject { get; set; }
        public string TaskSubject { get; set; }
        public DateTime TaskDueDate { get; set; }
        public DateTime TaskCompletedDate { get; set; }
        public bool ReminderSet { get; set; }
        public DateTime ReminderTime { get; set; }

        /// <summary>Opens the item in a new inspector window.</summary>
        public void Display(object Modal)
        {
            Application.Inspectors.Add(this).Display(Modal);
        }

        /// <summary>Stores the item; its reminder follows ReminderSet.</summary>
        public void Save()
        {
            if (Application != null)
            {
                Application.Reminders.Update(this);
            }
        }

        /// <summary>
        /// Outlook moves a deleted item to the Deleted Items folder. This stub clears the reminder
        /// and drops the item from its Parent folder's list, so the item is gone from the store
        /// altogether.
        /// </summary>
        public void Delete()
        {
            ReminderSet = false;
            Save();
            if (Parent != null)
            {
                Parent.Items.Remove(this);
            }
        }

        public void ClearTaskFlag()
        {
            TaskSubject = string.Empty;
            TaskDueDate = NoDate;
        }
    }

    public class MailItem : OutlookItem
    {
        public bool Sent { get; set; }
        public string FlagRequest { get; set; }
        public string SenderName { get; set; }
        public string Body { get; set; }

        public new void ClearTaskFlag()
        {
            base.ClearTaskFlag();
            FlagRequest = string.Empty;
        }
    }

    public class MeetingItem : OutlookItem
    {
    }

    public class JournalItem : OutlookItem
    {
    }

    public class AppointmentItem : OutlookItem
    {
        public string Location { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
    }

    public class TaskItem : OutlookItem
    {
        public TaskItem()
        {
            DueDate = NoDate;
        }

        public DateTime DueDate { get; set; }
        public bool Complete { get; set; }

        public void MarkComplete()
        {
            Complete = true;
            ReminderSet = false;
            Save();
        }
    }

    public class ContactItem : OutlookItem
    {
        public string FullName { get; set; }
        public string CompanyName { get; set; }
        public string Email1Address { get; set; }
        public string BusinessAddressCountry { get; set; }
        public string HomeAddressCountry { get; set; }
        public string MailingAddressCountry { get; set; }
        public string OtherAddressCountry { get; set; }
        public string AssistantTelephoneNumber { get; set; }
        public string Business2TelephoneNumber { get; set; }
        public string BusinessTelephoneNumber { get; set; }
        public string CompanyMainTelephoneNumber { get; set; }
        public string Home2TelephoneNumber { get; set; }
        public string HomeTelephoneNumber { get; set; }
        public string MobileTelephoneNumber { get; set; }
        public string CallbackTelephoneNumber { get; set; }
        public string CarTelephoneNumber { get; set; }
        public string OtherTelephoneNumber { get; set; }
        public string PrimaryTelephoneNumber { get; set; }
        public string RadioTelephoneNumber { get; set; }
        public string TTYTDDTelephoneNumber { get; set; }
    }

    /// <summary>The items selected in an explorer.</summary>
    public class Selection : IEnumerable
    {
        private readonly List<object> items;

        public Selection(params object[] selected)
        {
            items = new List<object>(selected);
        }

        public int Count { get { return items.Count; } }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    /// <summary>The window an item is open in.</summary>
    public class Inspector : InspectorEvents_10_Event
    {
        private InspectorEvents_10_CloseEventHandler close;

        public Inspector(object item)
        {
            CurrentItem = item;
        }

        public object CurrentItem { get; private set; }
        public bool Visible { get; private set; }

        event InspectorEvents_10_CloseEventHandler InspectorEvents_10_Event.Close
        {
            add { close += value; }
            remove { close -= value; }
        }

        /// <summary>
        /// Modal is ignored; the inspector is only marked visible and the call returns at once.
        /// </summary>
        public void Display(object Modal)
        {
            Visible = true;
        }

        /// <summary>Closes the window; raises the inspector's Close event.</summary>
        public void Close(OlInspectorClose SaveMode)
        {
            Visible = false;
            if (close != null)
            {
                close();
            }
        }
    }

    public class Inspectors : IEnumerable
    {
        private readonly List<Inspector> inspectors = new List<Inspector>();

        public event InspectorsEvents_NewInspectorEventHandler NewInspector;

        public int Count { get { return inspectors.Count; } }

        /// <summary>Creates a window for the item and raises NewInspector.</summary>
        public Inspector Add(object Item)
        {
            Inspector inspector = new Inspector(Item);
            inspectors.Add(inspector);
            ((InspectorEvents_10_Event)inspector).Close += () => inspectors.Remove(inspector);
            if (NewInspector != null)
            {
                NewInspector(inspector);
            }
            return inspector;
        }

        public IEnumerator GetEnumerator()
        {
            return inspectors.GetEnumerator();
        }
    }

    /// <summary>The reminder of one item.</summary>
    public class Reminder
    {
        private readonly Reminders parent;

        internal Reminder(Reminders parent, OutlookItem item)
        {
            this.parent = parent;
            Item = item;
            NextReminderDate = item.ReminderTime;
        }

        public object Item { get; private set; }
        public string Caption { get { return ((OutlookItem)Item).Subject; } }
        public DateTime NextReminderDate { get; private set; }

        /// <summary>Due and neither dismissed nor snoozed past now.</summary>
        public bool IsVisible { get { return NextReminderDate <= DateTime.Now; } }

        /// <summary>Minutes until the reminder shows again.</summary>
        public void Snooze(object SnoozeTime)
        {
            NextReminderDate = DateTime.Now.AddMinutes(Convert.ToDouble(SnoozeTime));
            parent.RaiseChange(this);
        }

        public void Dismiss()
        {
            OutlookItem item = (OutlookItem)Item;
            item.ReminderSet = false;
            parent.Update(item);
        }
    }

    public class Reminders : IEnumerable
    {
        private readonly List<Reminder> reminders = new List<Reminder>();

        public event ReminderCollectionEvents_BeforeReminderShowEventHandler BeforeReminderShow;
        public event ReminderCollectionEvents_ReminderAddEventHandler ReminderAdd;
        public event ReminderCollectionEvents_ReminderChangeEventHandler ReminderChange;
        public event ReminderCollectionEvents_ReminderRemoveEventHandler ReminderRemove;

        public int Count { get { return reminders.Count; } }

        public Reminder this[int index] { get { return reminders[index - 1]; } }

        /// <summary>
        /// Host side: reminders fell due. Raises BeforeReminderShow; gives false when an add-in
        /// cancelled Outlook's own reminder window.
        /// </summary>
        public bool ShowReminderWindow()
        {
            bool cancel = false;
            if (BeforeReminderShow != null)
            {
                BeforeReminderShow(ref cancel);
            }
            return !cancel;
        }

        /// <summary>
        /// When the item already has a reminder and ReminderSet is still true, nothing changes:
        /// NextReminderDate keeps its old value and ReminderChange is not raised. Outlook instead
        /// updates the reminder when the item's reminder time changes.
        /// </summary>
        internal void Update(OutlookItem item)
        {
            Reminder reminder = reminders.Find(r => r.Item == item);
            if (item.ReminderSet && reminder == null)
            {
                reminder = new Reminder(this, item);
                reminders.Add(reminder);
                if (ReminderAdd != null)
                {
                    ReminderAdd(reminder);
                }
            }
            else if (!item.ReminderSet && reminder != null)
            {
                reminders.Remove(reminder);
                if (ReminderRemove != null)
                {
                    ReminderRemove();
                }
            }
        }

        internal void RaiseChange(Reminder reminder)
        {
            if (ReminderChange != null)
            {
                ReminderChange(reminder);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Reminder>(reminders).GetEnumerator();
        }
    }
}

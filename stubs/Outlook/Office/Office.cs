// Stand-in for Office's shared type library (Microsoft.Office.Core in the "Office" assembly),
// which Office supplies on Windows: the ribbon interfaces, command bars and COM add-ins.
// Only the members the Outlook add-in (012, 015) and its host example use, written from them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
    /// <summary>Implemented by an add-in that gives Office ribbon XML.</summary>
    [ComVisible(true), Guid("000C0396-0000-0000-C000-000000000046")]
    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }

    /// <summary>The ribbon handed to the add-in's onLoad callback.</summary>
    [ComVisible(true), Guid("000C03A7-0000-0000-C000-000000000046")]
    public interface IRibbonUI
    {
        void Invalidate();
        void InvalidateControl(string ControlID);
    }

    /// <summary>The control passed to every ribbon callback.</summary>
    [ComVisible(true), Guid("000C0395-0000-0000-C000-000000000046")]
    public interface IRibbonControl
    {
        string Id { get; }
        object Context { get; }
        string Tag { get; }
    }

    public enum MsoControlType
    {
        msoControlButton = 1
    }

    public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

    /// <summary>One entry of a command bar (a menu item of a context menu).</summary>
    public class CommandBarControl
    {
        public int Id { get; set; }
        public string Caption { get; set; }
        public string Tag { get; set; }
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;

        /// <summary>What Office does when the user clicks the entry.</summary>
        public virtual void Execute()
        {
        }
    }

    public class CommandBarButton : CommandBarControl
    {
        public event _CommandBarButtonEvents_ClickEventHandler Click;

        public override void Execute()
        {
            bool cancelDefault = false;
            if (Click != null)
            {
                Click(this, ref cancelDefault);
            }
        }
    }

    public class CommandBarControls : IEnumerable
    {
        private readonly List<CommandBarControl> controls = new List<CommandBarControl>();

        public int Count { get { return controls.Count; } }

        public CommandBarControl this[int index] { get { return controls[index - 1]; } }

        /// <summary>Adds a new entry at the end (Before is not used by the callers).</summary>
        public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
        {
            CommandBarControl control = (Type is MsoControlType && (MsoControlType)Type == MsoControlType.msoControlButton)
                ? new CommandBarButton() : new CommandBarControl();
            if (Id is int)
            {
                control.Id = (int)Id;
            }
            controls.Add(control);
            return control;
        }

        public IEnumerator GetEnumerator()
        {
            return controls.GetEnumerator();
        }
    }

    /// <summary>A command bar, e.g. the item context menu Outlook 2007 hands to add-ins.</summary>
    public class CommandBar
    {
        public CommandBar(string name)
        {
            Name = name;
            Controls = new CommandBarControls();
        }

        public string Name { get; private set; }
        public CommandBarControls Controls { get; private set; }
    }

    /// <summary>A loaded COM add-in as other Office programs see it.</summary>
    public class COMAddIn
    {
        public string ProgId { get; set; }
        public bool Connect { get; set; }
        /// <summary>The add-in's automation object (what RequestComAddInAutomationService gave).</summary>
        public object Object { get; set; }
    }

    public class COMAddIns : IEnumerable
    {
        private readonly List<COMAddIn> addIns = new List<COMAddIn>();

        public int Count { get { return addIns.Count; } }

        /// <summary>By ProgId or by 1-based position; throws when there is none, as Office does.</summary>
        public COMAddIn Item(ref object Index)
        {
            foreach (COMAddIn addIn in addIns)
            {
                if (Index is string && string.Equals(addIn.ProgId, (string)Index, StringComparison.OrdinalIgnoreCase))
                {
                    return addIn;
                }
            }
            if (Index is int && (int)Index >= 1 && (int)Index <= addIns.Count)
            {
                return addIns[(int)Index - 1];
            }
            throw new COMException("The add-in is not in the COM add-ins collection.");
        }

        /// <summary>Host side: Office lists an add-in it has loaded.</summary>
        public COMAddIn Add(string progId, object automationObject)
        {
            COMAddIn addIn = new COMAddIn { ProgId = progId, Connect = true, Object = automationObject };
            addIns.Add(addIn);
            return addIn;
        }

        public IEnumerator GetEnumerator()
        {
            return addIns.GetEnumerator();
        }
    }
}

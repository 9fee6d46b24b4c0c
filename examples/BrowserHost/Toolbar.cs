using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using SHDocVw;
using VALTETIA.BrowserAddin;
using VALTETIA.Common;

// Plays the IE window with the add-in's toolbar: IE has created the band (Program.cs), sites it on
// the tab's browser and shows it above the page (here: the page's markup as text). Then the user
// works the toolbar, one step every 1.5 seconds: Off/On, block/unblock, the country menu and picker, the
// colour dialog, About, Help and Hide. After each step it prints the add-in's HKCU values, the
// toolbar's tooltips and the marked page, and takes a screenshot into shotDir (when given).
static class ToolbarHost
{
    static Form window;
    static AddinToolbar toolbar;
    static TextBox pageView;
    static WebBrowserClass browser;
    static string shotDir;

    public static void Run(WebBrowserClass tab, AddinToolbar band, string screenshots)
    {
        browser = tab;
        toolbar = band;
        shotDir = screenshots;
        window = new Form { Text = "Internet Explorer (stand-in)", ClientSize = new Size(760, 560) };
        toolbar.Dock = DockStyle.Top;
        pageView = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, WordWrap = false };
        window.Controls.Add(pageView);
        window.Controls.Add(toolbar);
        browser.BrowserBarShown += (clsid, show) => toolbar.Visible = show;

        Action[] steps =
        {
            () => { toolbar.SetSite(browser); Program.Open("http://www.example.co.uk/contact.html", "uk.html"); },
            () => Item("ApplicationStatusButton").PerformClick(),
            () => Item("ApplicationStatusButton").PerformClick(),
            () => Item("PageStatusButton").PerformClick(),
            () => Item("PageStatusButton").PerformClick(),
            () => ((ToolStripDropDownButton)Item("IsoDropDownButton")).ShowDropDown(),
            () => { ((ToolStripDropDownButton)Item("IsoDropDownButton")).HideDropDown(); ((ToolStripDropDownButton)Item("IsoDropDownButton")).DropDownItems[1].PerformClick(); },
            () => { ListView list = Open<IsoSelector>().Controls.OfType<ListView>().First(); list.Items.Cast<ListViewItem>().First(i => ((CountryName)i.Tag).Iso == "de").Selected = true; Open<IsoSelector>().AcceptButton.PerformClick(); },
            () => ((ToolStripDropDownButton)Item("IsoDropDownButton")).DropDownItems[0].PerformClick(),
            () => Item("CssButton").PerformClick(),
            () => { Form f = Open<PageMarkingStyleSelector>(); ((ComboBox)f.Controls.Find("comboBoxColor", true)[0]).SelectedItem = PageStyleColor.Custom; ((NumericUpDown)f.Controls.Find("numericRed", true)[0]).Value = 255; ((NumericUpDown)f.Controls.Find("numericGreen", true)[0]).Value = 200; ((NumericUpDown)f.Controls.Find("numericBlue", true)[0]).Value = 0; },
            () => ((Button)Open<PageMarkingStyleSelector>().Controls.Find("buttonOK", true)[0]).PerformClick(),
            () => Item("InfoButton").PerformClick(), // About is modal: the next step closes it
            () => { Application.OpenForms.Cast<Form>().Last().Close(); Item("HelpButton").PerformClick(); },
            () => { Application.OpenForms.Cast<Form>().Last().Close(); toolbar.BrowserAddinContextMenuHide(); },
            () => window.Close(),
        };
        string[] names = { "open", "off", "on", "block", "unblock", "country-menu", "country-picker", "country-de", "country-default", "colour-dialog", "colour-custom", "colour-ok", "about", "help", "hide", "end" };

        int step = 0;
        Timer timer = new Timer { Interval = 1500 };
        timer.Tick += (s, e) =>
        {
            if (step > 0) Report(names[step - 1]);
            if (step == steps.Length) { timer.Stop(); return; }
            Console.WriteLine("#### step: " + names[step]);
            window.BeginInvoke(steps[step++]); // outside the tick, so a modal dialog does not stop the timer
        };
        window.Shown += (s, e) => timer.Start();
        Application.Run(window);
    }

    static ToolStripItem Item(string name)
    {
        return ((ToolStrip)toolbar.Controls[0]).Items[name];
    }

    static T Open<T>() where T : Form
    {
        return Application.OpenForms.OfType<T>().First();
    }

    /// <summary>The hide item of the toolbar's context menu.</summary>
    static void BrowserAddinContextMenuHide(this AddinToolbar band)
    {
        ((ToolStrip)band.Controls[0]).ContextMenuStrip.Items[0].PerformClick();
    }

    static void Report(string name)
    {
        pageView.Text = browser.HtmlDocument == null ? string.Empty : browser.HtmlDocument.documentElement.outerHTML.Replace("\n", Environment.NewLine);
        // Not closed: Mono shares one handle per key, and the add-in keeps its own open.
        RegistryKey key = Registry.CurrentUser.CreateSubKey(ApplicationData.BrowserAddin.UserRegistry);
        {
            Console.WriteLine("HKCU Enabled=" + key.GetValue("Enabled")
                + " BlockedHost=[" + string.Join(",", key.CreateSubKey("BlockedHost").GetValueNames()) + "]"
                + " IsoOverrideHost=[" + string.Join(",", key.CreateSubKey("IsoOverrideHost").GetValueNames().Select(n => n + "=" + key.CreateSubKey("IsoOverrideHost").GetValue(n))) + "]"
                + " Css=[" + string.Join(",", key.CreateSubKey("Css").GetValueNames().Select(n => n + "=" + key.CreateSubKey("Css").GetValue(n))) + "]");
        }
        Console.WriteLine("toolbar: " + string.Join(" | ", ((ToolStrip)toolbar.Controls[0]).Items.Cast<ToolStripItem>()
            .Where(i => !string.IsNullOrEmpty(i.ToolTipText) && !(i is ToolStripSeparator)).Select(i => i.Name + (i.Enabled ? "" : "(disabled)") + ": " + i.ToolTipText))
            + " | visible=" + toolbar.Visible + " | open: " + string.Join(", ", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name)));
        Console.WriteLine("marked: " + string.Join(", ", Program.Marked().Select(m => m.innerText + " -> " + m.getAttribute(Constants.CallElementAttr, 0)))
            + " | css: " + string.Join(" ", browser.HtmlDocument.getElementsByTagName("style").Cast<mshtml.IHTMLElement>().Select(e => e.innerText)));
        if (shotDir != null)
        {
            Application.DoEvents();
            Directory.CreateDirectory(shotDir);
            Process.Start("import", "-window root " + Path.Combine(shotDir, name + ".png")).WaitForExit();
        }
    }
}

/*
 * Builds and drives the country drop-down on a toolbar button. The constructor adds two entries: a
 * default-country item that raises DefaultIsoClick, and a "change locale" item that opens an
 * IsoSelector form. Choosing OK in that form raises OverrideIsoClick with the selected country.
 * Update refreshes the button's flag, tooltip and enabled state, and it relabels the default item
 * with a tip built by IsoTip from a localized country name and calling code. A single selector
 * form is shared by all instances and is rebuilt after each close.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VALTETIA.BrowserAddin.Properties;
using VALTETIA.Common;

using log4net;


namespace VALTETIA.BrowserAddin
{
    class IsoDropDownMenu
    {
        private static Object formLock = new Object();

        /// <summary>
        /// Static, so at most one selector form exists per process. Its closing handler is bound to
        /// the instance that created it, and OverrideIsoClick is raised on that instance.
        /// </summary>
        private static IsoSelector selectorForm = null;

        private ToolStripDropDownButton toolstripDropDownButton = null;

        private IsoMenuItem defaultIsoMenuItem;

        public event EventHandler DefaultIsoClick;

        public event EventHandler OverrideIsoClick;

        public IsoDropDownMenu(ToolStripDropDownButton button, String defIso)
        {
            toolstripDropDownButton = button;

            // Until the first Update, the default item is labelled with the "unknown" text,
            // whatever defIso is.
            defaultIsoMenuItem = new IsoMenuItem(new CountryName(defIso, 
                String.Format(VALTETIA.Languages.Properties.Resources.menuDefaultPageLocaleFormat, 
                              Languages.Properties.Resources.browserIsoUnknownBtn)));
            toolstripDropDownButton.DropDownItems.Add(defaultIsoMenuItem);

            ToolStripMenuItem selectorButton = new ToolStripMenuItem();
            selectorButton.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            selectorButton.Name = "buttonChangeLocale";
            selectorButton.Size = new Size(183, 22);
            selectorButton.Text = VALTETIA.Languages.Properties.Resources.menuChangePageLocale;
            selectorButton.Image = Resources.locale22;
            toolstripDropDownButton.DropDownItems.Add(selectorButton);

            selectorButton.Click += new EventHandler(selectorButton_Click);
            defaultIsoMenuItem.Click += new EventHandler(FireDefaultIsoClick);

            // Init must run here because the IsoMenuItem constructor only stores the country.
            defaultIsoMenuItem.Init();
        }

        private IsoSelector Form
        {
            get
            {
                // Double-checked creation under formLock. The handlers are attached once, when the
                // form is built.
                if (selectorForm == null)
                {
                    lock (formLock)
                    {
                        if (selectorForm == null)
                        {
                            selectorForm = new IsoSelector();
                            // Losing focus closes the form, so clicking elsewhere dismisses the
                            // selector without a choice.
                            selectorForm.Deactivate += new EventHandler(SelectorDeactivate);
                            selectorForm.FormClosing += new FormClosingEventHandler(SelectorFormClosing);
                            selectorForm.FormClosed += new FormClosedEventHandler(SelectorFormClosed);
                        }
                    }
                }

                return selectorForm;
            }            
        }

        private static void SelectorDeactivate(Object sender, EventArgs e)
        {
            if (selectorForm != null)
            {
                selectorForm.Close();
            }
        }

        private void SelectorFormClosing(Object sender, FormClosingEventArgs e)
        {
            // Only an OK result counts as a choice. Closing through Deactivate or Cancel raises
            // nothing.
            if (selectorForm.DialogResult == DialogResult.OK)
            {
                FireOverrideIsoClick(selectorForm.SelectedCountry);
            }
        }

        private static void SelectorFormClosed(Object sender, FormClosedEventArgs e)
        {
            lock (formLock)
            {
                // Clearing the field makes the next click build a fresh form with fresh handlers.
                selectorForm = null;
            }
        }

        private void selectorButton_Click(Object sender, EventArgs e)
        {
            Form.DisplaySelector();
        }

        private void FireDefaultIsoClick(Object sender, EventArgs e)
        {
            if (DefaultIsoClick != null)
            {
                DefaultIsoClick(sender, e);
            }
        }

        private void FireOverrideIsoClick(Object sender)
        {
            if (OverrideIsoClick != null)
            {
                // The selected country is passed as the sender and the EventArgs are null, so
                // subscribers must read the sender.
                OverrideIsoClick(sender, null);
            }
        }
  
        public void Update(Boolean enabled, String defIso, String iso)
        {
            // When disabled, the button always shows the unknown flag. When enabled, the bitmap
            // resource is named by iso, and the image is null if no such resource exists.
            Bitmap flag = enabled ? Resources.ResourceManager.GetObject(iso) as Bitmap : Resources.unknown;

            String defIsoTip = IsoTip(defIso);
            defaultIsoMenuItem.ToolTipText = defIsoTip;
            defaultIsoMenuItem.Country = 
                new CountryName(defIso, 
                    String.Format(VALTETIA.Languages.Properties.Resources.menuDefaultPageLocaleFormat, defIsoTip));

            toolstripDropDownButton.Image = flag;
            toolstripDropDownButton.ToolTipText = IsoTip(iso);
            toolstripDropDownButton.Enabled = enabled;
        }

        private String IsoTip(String iso)
        {
            String tip = Languages.Properties.Resources.browserIsoUnknownBtn;
            // Only two-letter codes are looked up. For "fr", the string "countryName_fr" is
            // fetched; if it yields name N and the calling code is 33, the tip is "N (+33)". A
            // missing name falls back to the unknown text.
            if (iso.Length == 2)
            {
                tip = Languages.LangUtils.GetString(String.Format(@"countryName_{0}", iso));
                if (tip != null)
                {
                    Int16 cc = IsoUtilities.IsoToCallingCode(iso);
                    if (cc > 0)
                    {
                        tip += " (+" + cc.ToString() + ")";
                    }
                }
                else
                {
                    tip = Languages.Properties.Resources.browserIsoUnknownBtn;
                }
            }
            return tip;
        }
    }
}

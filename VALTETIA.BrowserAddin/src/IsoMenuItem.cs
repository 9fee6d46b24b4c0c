/*
 * Menu item that shows a country's flag and name. The flag bitmap resource is named by the
 * country's ISO code.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VALTETIA.BrowserAddin.Properties;
using VALTETIA.Common;

using log4net;


namespace VALTETIA.BrowserAddin
{
    public class IsoMenuItem : ToolStripMenuItem
    {
        private CountryName countryName;
        public CountryName Country
        {
            set
            {
                countryName = value;
                // Assigning a country refreshes the item at once. A null value is stored, and Init
                // then leaves the current look unchanged.
                Init();
            }
        }

        public IsoMenuItem(CountryName country)
        {
            if (country == null)
            {
                throw new ArgumentNullException("country");
            }

            // The constructor does not call Init, so the caller must call it before the item shows
            // its flag and text.
            countryName = country;
        }

        public void Init()
        {
            if (countryName != null)
            {
                this.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                this.Image = (Resources.ResourceManager.GetObject(countryName.Iso) as Bitmap);
                this.Name = countryName.Name;
                this.Size = new System.Drawing.Size(183, 22);
                this.Text = countryName.Name;
            }
        }
    }
}

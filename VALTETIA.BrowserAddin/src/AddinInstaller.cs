using System;
using Microsoft.Win32;
using VALTETIA.Common;

namespace VALTETIA.BrowserAddin
{
    /// <summary>
    /// Writes and removes the registry entries through which Internet Explorer finds the add-in's
    /// classes, as their BandObjectAttribute asks: a browser helper object, a horizontal band, a
    /// toolbar of the explorer window.
    /// </summary>
    public static class AddinInstaller
    {
        private const string BhoKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\Browser Helper Objects\";
        private const string ToolbarKey = @"SOFTWARE\Microsoft\Internet Explorer\Toolbar";
        private const string HorizontalBandCategory = @"\Implemented Categories\{00021494-0000-0000-C000-000000000046}";

        public static void Register(Type t)
        {
            string clsid = t.GUID.ToString("B").ToUpper();
            BandObjectStyle style = ((BandObjectAttribute)Attribute.GetCustomAttribute(t, typeof(BandObjectAttribute))).Style;

            if ((style & BandObjectStyle.BHO) != 0)
            {
                // NoExplorer keeps Windows Explorer from loading the helper object.
                Registry.LocalMachine.CreateSubKey(BhoKey + clsid).SetValue("NoExplorer", 1);
            }
            if ((style & BandObjectStyle.Horizontal) != 0)
            {
                Registry.ClassesRoot.CreateSubKey(@"CLSID\" + clsid + HorizontalBandCategory);
            }
            if ((style & BandObjectStyle.ExplorerToolbar) != 0)
            {
                Registry.LocalMachine.CreateSubKey(ToolbarKey).SetValue(clsid, ApplicationData.BrowserAddin.Name);
            }
        }

        public static void Unregister(Type t)
        {
            string clsid = t.GUID.ToString("B").ToUpper();

            Registry.LocalMachine.DeleteSubKeyTree(BhoKey + clsid, false);
            Registry.ClassesRoot.DeleteSubKeyTree(@"CLSID\" + clsid + HorizontalBandCategory, false);
            using (RegistryKey toolbars = Registry.LocalMachine.OpenSubKey(ToolbarKey, true))
            {
                if (toolbars != null)
                {
                    toolbars.DeleteValue(clsid, false);
                }
            }
        }
    }
}

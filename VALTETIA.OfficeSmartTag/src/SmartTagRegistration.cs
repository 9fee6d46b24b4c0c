/*
 * Writes and removes the registry entries that let Office load the smart tag action and recognizer
 * as in-process COM servers. Register creates the Smart Tag Actions or Recognizers key named by
 * the class's CLSID, then writes the COM class data twice, through HKEY_CLASSES_ROOT and under
 * HKEY_LOCAL_MACHINE\Software\Classes. Unregister deletes the same keys plus any per-user class
 * entries under HKEY_USERS. Registry errors are not caught and reach the caller; Unregister
 * ignores keys that are absent.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

using Microsoft.Win32;

namespace VALTETIA.OfficeSmartTag
{
    /// <summary>
    /// Office requires additional registrations.
    /// </summary>
    public static class SmartTagRegistration
    {
        /// <summary>
        /// Selects both the Office smart tag key, Actions or Recognizers, and which class supplies
        /// the ProgId.
        /// </summary>
        public enum SmartTagType
        {
            Action,
            Recognizer
        }

        // The smart tag root key
        private const string SmartTagRoot = @"SOFTWARE\Microsoft\Office\Common\Smart Tag\";

        // The base smart tag key
        private static readonly string SmartTagActionKey = @"SOFTWARE\Microsoft\Office\Common\Smart Tag\Actions\{0}";

        // The smart tag recogniser key
        private static readonly string SmartTagRecognizerKey = @"SOFTWARE\Microsoft\Office\Common\Smart Tag\Recognizers\{0}";

        // The root key
        private static readonly string RootCLSIdKey = @"CLSID";

        // The root key
        private static readonly string RootCLSIidBackSlashKey = @"CLSID\";

        // The software key
        private static readonly string SoftwareCLSIdKey = @"Software\Classes\CLSID";

        // The software key
        private static readonly string SoftwareCLSIdBackSlashKey = @"Software\Classes\CLSID\";

        // Subkey names
        private static readonly string ImplementedCategoriesKey = @"\Implemented Categories";
        /// <summary>
        /// InprocServer32 and the category GUID start with a backslash so they append directly to a
        /// CLSID path; ProgIdKey has none and is joined with BackSlash.
        /// </summary>
        private static readonly string InprocServerKey = @"\InprocServer32";
        private static readonly string ProgIdKey = @"ProgId";
        private static readonly string DotNetImplementedCategoryGuid = @"\{62C8FE65-4EBB-45e7-B440-6E39B2CDBF29}";

        // Common characters
        private static readonly string BackSlash = @"\";

        public static void Register(SmartTagType smartTagType, Type objectType)
        {
            // "B" formats the GUID as hyphenated hex digits inside braces, the form COM registry
            // keys use.
            string smartGuid = objectType.GUID.ToString("B");
            // The ProgId comes from smartTagType while the CLSID comes from objectType, so callers
            // must pass the matching type for both to describe one class.
            string smartTagProgId = (smartTagType == SmartTagType.Action)
                    ? Marshal.GenerateProgIdForType(typeof(SmartTagAction))
                    : Marshal.GenerateProgIdForType(typeof(SmartTagRecognizer));

            // Set the corresponding smart tag key
            string key = (smartTagType == SmartTagType.Action)
                    ? SmartTagActionKey
                    : SmartTagRecognizerKey;

            // Format the key
            string keyName = string.Format(key, smartGuid);

            // Create the corresponding smart tag key for this CLSID.
            using (RegistryKey keySmartTag = Registry.LocalMachine.CreateSubKey(keyName, RegistryKeyPermissionCheck.ReadWriteSubTree))
            {
            }

            // Creating the empty key above is the whole Office entry; the COM class data follows,
            // first through the classes root and then in the machine hive.
            RegisterHKCR(smartGuid, smartTagProgId, objectType);

            RegisterHKLM(smartGuid, smartTagProgId, objectType);
        }

        /// <summary>
        /// Register the COM component under HKCR.
        ///
        /// https://connect.microsoft.com/VisualStudio/feedback/details/659211/call-regasm-exe-fails-with-error-access-to-the-registry-key-hkey-current-user-software-classes-is-denied
        /// </summary>
        /// <param name="guid">The guid of the component</param>
        /// <param name="progId">The progId of the component.</param>
        /// <param name="objectType">The type of the class that is being registered.</param>
        private static void RegisterHKCR(string guid, string progId, Type objectType)
        {
            // The InprocServer32 values describe this executing assembly, so both action and
            // recognizer resolve to the assembly running the registration.
            Assembly assembly = Assembly.GetExecutingAssembly();

            // HKey_Classes_Root\ProgId
            using (RegistryKey target = Registry.ClassesRoot.CreateSubKey(progId))
            {
                // The ProgId key's default value is the ProgId itself, and its CLSID subkey points
                // back to the GUID, so COM can map the name to the class.
                target.SetValue(null, progId);
            }

            // HKCR\ProgId like VALTETIA.OfficeSmartTagRecogniser or VALTETIA.OfficeSmartTagAction
            using (RegistryKey target = Registry.ClassesRoot.CreateSubKey(progId + BackSlash + RootCLSIdKey))
            {
                target.SetValue(null, guid);
            }

            // HKCR\CLSID\ {guid}
            using (RegistryKey target = Registry.ClassesRoot.CreateSubKey(RootCLSIidBackSlashKey + guid))
            {
                target.SetValue(null, objectType.FullName);
            }

            // HKCR\CLSID\{guid}\ImplementedCategories
            using (RegistryKey target = Registry.ClassesRoot.CreateSubKey(RootCLSIidBackSlashKey + guid +
                    ImplementedCategoriesKey, RegistryKeyPermissionCheck.ReadWriteSubTree))
            {
            }

            // HKCR\CLSID\{guid}\ImplementedCategories\DotNetCategoryGuid
            using (RegistryKey target = Registry.ClassesRoot.CreateSubKey(RootCLSIidBackSlashKey + guid +
                    ImplementedCategoriesKey + DotNetImplementedCategoryGuid, RegistryKeyPermissionCheck.ReadWriteSubTree))
            {
            }

            // HKCR\CLSID\{guid}\InProcServer32
            using (RegistryKey target = Registry.ClassesRoot.CreateSubKey(RootCLSIidBackSlashKey + guid + InprocServerKey))
            {
                // mscoree.dll is the server COM loads; Class, Assembly, RuntimeVersion and
                // CodeBase tell the runtime which managed type to create and where the assembly
                // file is, and ThreadingModel Both allows the object in any apartment.
                target.SetValue(null, "mscoree.dll");
                target.SetValue("ThreadingModel", "Both");
                target.SetValue("Class", objectType.FullName);
                target.SetValue("Assembly", assembly.FullName);
                target.SetValue("RuntimeVersion", assembly.ImageRuntimeVersion);
                target.SetValue("CodeBase", assembly.CodeBase);
            }

            // The same four values repeat under a subkey named by this assembly's version.
            using (RegistryKey target = Registry.ClassesRoot.CreateSubKey(RootCLSIidBackSlashKey + guid +
                    InprocServerKey + BackSlash + assembly.GetName().Version.ToString()))
            {
                target.SetValue("Class", objectType.FullName);
                target.SetValue("Assembly", assembly.FullName);
                target.SetValue("RuntimeVersion", assembly.ImageRuntimeVersion);
                target.SetValue("CodeBase", assembly.CodeBase);
            }

            // HKCR\CLSID\{guid}\ProgId
            using (RegistryKey target = Registry.ClassesRoot.CreateSubKey(RootCLSIidBackSlashKey + guid + BackSlash + ProgIdKey))
            {
                // This ProgId comes from objectType, not from smartTagType like progId above.
                target.SetValue(null, Marshal.GenerateProgIdForType(objectType));
            }
        }

        /// <summary>
        /// Registers the COM Component
        ///
        /// https://connect.microsoft.com/VisualStudio/feedback/details/659211/call-regasm-exe-fails-with-error-access-to-the-registry-key-hkey-current-user-software-classes-is-denied
        /// </summary>
        /// <param name="guid">The guid of the component</param>
        /// <param name="progId">The progId of the component.</param>
        /// <param name="objectType">The type of the class that is being registered.</param>
        private static void RegisterHKLM(string guid, string progId, Type objectType)
        {
            // Mirrors RegisterHKCR for the CLSID under the machine's Software\Classes, without the
            // top-level ProgId key.
            Assembly assembly = Assembly.GetExecutingAssembly();

            // HKLM\SOFTWARE\Classes\CLSID\' + guid
            using (RegistryKey target = Registry.LocalMachine.CreateSubKey(SoftwareCLSIdBackSlashKey + guid))
            {
                target.SetValue(null, objectType.FullName);
            }

            // HKLM\SOFTWARE\Classes\CLSID\' + guid + '\Implemented Categories'
            using (Registry.LocalMachine.CreateSubKey(SoftwareCLSIdBackSlashKey + guid +
                    ImplementedCategoriesKey, RegistryKeyPermissionCheck.ReadWriteSubTree))
            {
            }

            using (Registry.LocalMachine.CreateSubKey(SoftwareCLSIdBackSlashKey + guid +
                    ImplementedCategoriesKey + DotNetImplementedCategoryGuid))
            {
            }

            // HKLM\SOFTWARE\Classes\CLSID\' + guid + '\InProcServer32'
            using (RegistryKey target = Registry.LocalMachine.CreateSubKey(SoftwareCLSIdBackSlashKey + guid + InprocServerKey))
            {
                target.SetValue(null, "mscoree.dll");
                target.SetValue("ThreadingModel", "Both");
                target.SetValue("Class", objectType.FullName);
                target.SetValue("Assembly", assembly.FullName);
                target.SetValue("RuntimeVersion", assembly.ImageRuntimeVersion);
                target.SetValue("CodeBase", assembly.CodeBase);
            }

            using (RegistryKey target = Registry.LocalMachine.CreateSubKey(SoftwareCLSIdBackSlashKey + guid +
                    InprocServerKey + BackSlash + assembly.GetName().Version.ToString()))
            {
                target.SetValue("Class", objectType.FullName);
                target.SetValue("Assembly", assembly.FullName);
                target.SetValue("RuntimeVersion", assembly.ImageRuntimeVersion);
                target.SetValue("CodeBase", assembly.CodeBase);
            }

            // HKLM\SOFTWARE\Classes\CLSID\' + guid + '\ProgId'
            using (RegistryKey target = Registry.LocalMachine.CreateSubKey(SoftwareCLSIdBackSlashKey + guid + BackSlash + ProgIdKey))
            {
                target.SetValue(null, Marshal.GenerateProgIdForType(objectType));
            }
        }

        /// <summary>
        /// Rebuilds the key names the same way Register does, so it must get the same smartTagType
        /// and objectType to remove what Register wrote.
        /// </summary>
        public static void Unregister(SmartTagType smartTagType, Type objectType)
        {
            string guid = objectType.GUID.ToString("B");
            string smartTagProgId = (smartTagType == SmartTagType.Action)
                    ? Marshal.GenerateProgIdForType(typeof(SmartTagAction))
                    : Marshal.GenerateProgIdForType(typeof(SmartTagRecognizer));

            // Set the corresponding smart tag key
            string key = (smartTagType == SmartTagType.Action)
                    ? SmartTagActionKey
                    : SmartTagRecognizerKey;

            // Format the key
            string keyName = string.Format(key, guid);

            // An absent Office key is ignored; DeleteSubKey removes a single key, which is enough
            // because Register creates this one without subkeys.
            Registry.LocalMachine.DeleteSubKey(keyName, false);

            using (RegistryKey smartTagRegistryKey = Registry.ClassesRoot)
            {
                // The ProgId key is deleted if it exists
                if (smartTagRegistryKey != null)
                {
                    // Removes the ProgId key and its CLSID subkey; a ProgId that was never
                    // registered is ignored.
                    smartTagRegistryKey.DeleteSubKeyTree(smartTagProgId, false);
                }
            }

            // Opened writable, as deleting a subtree requires; a missing CLSID root returns null
            // and is skipped.
            using (RegistryKey clsidRegistryKey = Registry.ClassesRoot.OpenSubKey(RootCLSIdKey, true))
            {
                // The CLSID key is deleted if it exists
                if (clsidRegistryKey != null)
                {
                    // Removes CLSID\{guid} together with its InprocServer32, version, category and
                    // ProgId subkeys.
                    clsidRegistryKey.DeleteSubKeyTree(guid, false);
                }
            }

            using (RegistryKey softwareCLSIdRegistryKey = Registry.LocalMachine.OpenSubKey(SoftwareCLSIdKey, true))
            {
                // The CLSID key is deleted if it exists
                if (softwareCLSIdRegistryKey != null)
                {
                    // Clears the machine-hive copy written by RegisterHKLM.
                    softwareCLSIdRegistryKey.DeleteSubKeyTree(guid, false);
                }
            }

            // Remove any per user registrations.
            foreach (string userKeyName in Registry.Users.GetSubKeyNames())
            {
                // Each loaded user hive is checked for the class under its Software\Classes\CLSID
                // key; missing keys are ignored.
                Registry.Users.DeleteSubKeyTree(userKeyName + BackSlash + SoftwareCLSIdBackSlashKey + guid, false);
            }
        }
    }
}

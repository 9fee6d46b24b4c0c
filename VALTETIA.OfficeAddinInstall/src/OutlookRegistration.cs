using System;
using System.Xml;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using Microsoft.Win32;

using VALTETIA.OfficeAddinCommon;

namespace VALTETIA.OfficeAddinInstall
{
    public class OutlookRegistration
    {
        private const string UserSettingsLocationOffice12 = @"Software\Microsoft\Office\12.0\User Settings";
        private const string UserSettingsLocationOffice14 = @"Software\Microsoft\Office\14.0\User Settings";
        private const string UserSettingsLocationOffice15 = @"Software\Microsoft\Office\15.0\User Settings";

        private const string OutlookApplicationPath = @"Software\Microsoft\Office\Outlook\Addins";
        private const string UserVstoInclusion = @"Software\Microsoft\VSTO\Security\Inclusion\5cd56eae-a758-4d13-a3dc-d5d753459152";
        /// <summary>
        /// The verb prefix (CREATE or DELETE) is the first path segment, so
        /// DeleteSubKeyTree("CREATE") or DeleteSubKeyTree("DELETE") clears a whole branch at once.
        /// </summary>
        private static string CreateAddinInstruction = string.Format(@"CREATE\{0}\{1}", OutlookApplicationPath, Constants.OutlookAddinName);
        private static string DeleteAddinInstruction = string.Format(@"DELETE\{0}\{1}", OutlookApplicationPath, Constants.OutlookAddinName);
        private static string[] ManifestTags = new string[] { "Signature", "KeyInfo", "KeyValue" };
        private static string CreateVstoInclusionInstruction = string.Format(@"CREATE\{0}", UserVstoInclusion);
        private static string DeleteVstoInclusionInstruction = string.Format(@"DELETE\{0}", UserVstoInclusion);

        #region Add In Registration

        /// <summary>
        /// Registers under Office 15, 14 and 12 in turn. The call fails only if all three throw;
        /// partial failures are swallowed.
        /// </summary>
        public static void Register(string friendlyName, string description, string manifest)
        {
            // Don't fail the install if one version fails
            bool success = false;
            Exception lastFailure = null;

            try
            {
                Register(UserSettingsLocationOffice15, friendlyName, description, manifest);
                success = true;
            }
            catch (Exception ex) { lastFailure = ex; }

            try
            {
                Register(UserSettingsLocationOffice14, friendlyName, description, manifest);
                success = true;
            }
            catch (Exception ex) { lastFailure = ex; }

            try
            {
                Register(UserSettingsLocationOffice12, friendlyName, description, manifest);
                success = true;
            }
            catch (Exception ex) { lastFailure = ex; }

            // Success on any version is sufficient to keep installing.
            if (!success)
            {
                // Reached only when all three versions threw, so lastFailure is never null here;
                // it carries the Office 12 failure, the last one tried.
                throw lastFailure;
            }
        }

        /// <summary>
        /// Registers the specified user settings location with the information needed to install and validate a web publised Office add-in.
        /// </summary>
        private static void Register(string userSettingsLocation, string friendlyName, string description, string manifest)
        {
            RegistryKey settingsKey = null, instructionKey = null;

            try
            {
                // CreateSubKey makes the Office settings key if it is absent, so registration
                // writes instructions even for an Office version that may not be installed.
                // Unregister only opens the key.
                settingsKey = Registry.LocalMachine.CreateSubKey(userSettingsLocation);
                if (settingsKey == null)
                {
                    throw new ArgumentException("Internal error: Office User Settings key does not exist:" + userSettingsLocation, "userSettingsLocation");
                }

                // Open or create the VSTO instruction tree
                instructionKey = settingsKey.OpenSubKey(Constants.OutlookAddinVersionedName, true);
                if (instructionKey == null)
                {
                    instructionKey = settingsKey.CreateSubKey(Constants.OutlookAddinVersionedName);
                }
                else
                {
                    // Instruction sub-tree already exists; delete the opposite subtree.
                    try
                    {
                        // Removing a pending DELETE branch keeps one instruction tree from holding
                        // both a create and a delete for the same add-in. A missing subtree throws
                        // ArgumentException, which is expected and ignored.
                        instructionKey.DeleteSubKeyTree("DELETE");
                    }
                    catch (ArgumentException) { }
                }

                //Create the Outlook instructions
                CreateOutlookCreateInstruction(instructionKey, friendlyName, description, manifest);
                //Increment instruction
                IncrementCounter(instructionKey);
            }
            finally
            {
                // Cleanup the instruction key for this Office version
                if (instructionKey != null)
                {
                    instructionKey.Close();
                }
                // Cleanup the settings key for this Office version
                if (settingsKey != null)
                {
                    settingsKey.Close();
                }
            }
        }

        #endregion Add In Registration

        #region Add In Non-registration

        /// <summary>
        /// Same all-versions policy as Register: any single success is enough, and only a total
        /// failure is rethrown.
        /// </summary>
        public static void Unregister()
        {
            // Don't fail the unregister if one version fails
            bool success = false;
            Exception lastFailure = null;

            try
            {
                Unregister(UserSettingsLocationOffice15);
                success = true;
            }
            catch (Exception ex) { lastFailure = ex; }

            try
            {
                Unregister(UserSettingsLocationOffice14);
                success = true;
            }
            catch (Exception ex) { lastFailure = ex; }

            try
            {
                Unregister(UserSettingsLocationOffice12);
                success = true;
            }
            catch (Exception ex) { lastFailure = ex; }

            // Success on any version is sufficient to keep uninstalling.
            if (!success)
            {
                throw lastFailure;
            }
        }

        /// <summary>
        /// Adds registration instructions for the version specific add-in to be removed.
        /// Only handles Office versions whose settings key exists.
        /// </summary>
        private static void Unregister(string userSettingsLocation)
        {
            RegistryKey settingsKey = null, instructionKey = null;

            try
            {
                settingsKey = Registry.LocalMachine.OpenSubKey(userSettingsLocation, true);
                // If there isn't a versioned key to unregister, nothing else needs to be done.
                if (settingsKey != null)
                {
                    // Open or create the VSTO instruction tree
                    instructionKey = settingsKey.OpenSubKey(Constants.OutlookAddinVersionedName, true);
                    if (instructionKey == null)
                    {
                        instructionKey = settingsKey.CreateSubKey(Constants.OutlookAddinVersionedName);
                    }
                    else
                    {
                        // Instruction sub-tree already exists; delete the opposite subtree.
                        try
                        {
                            // Mirror of the register path: a pending CREATE branch is dropped so
                            // the tree asks only for removal. ArgumentException from a missing
                            // subtree is ignored.
                            instructionKey.DeleteSubKeyTree("CREATE");
                        }
                        catch (ArgumentException) { }
                    }

                    // Nested paths such as DELETE\...\VALTETIA.OutlookAddin create every
                    // intermediate key in one call.
                    instructionKey.CreateSubKey(DeleteAddinInstruction);
                    instructionKey.CreateSubKey(DeleteVstoInclusionInstruction);
                    //Increment instruction
                    IncrementCounter(instructionKey);
                }
            }
            finally
            {
                // Cleanup the instruction key for this Office version
                if (instructionKey != null)
                {
                    instructionKey.Close();
                }
                // Cleanup the settings key for this Office version
                if (settingsKey != null)
                {
                    settingsKey.Close();
                }
            }
        }

        #endregion Add In Non-registration

        #region Create Outlook Registration

        private static void CreateOutlookCreateInstruction(RegistryKey key, string friendlyName, string description, string manifest)
        {
            RegistryKey addinInstructionKey = key.CreateSubKey(CreateAddinInstruction);

            addinInstructionKey.SetValue("FriendlyName", friendlyName);
            addinInstructionKey.SetValue("Description", description);
            // 3 is stored as a DWord so the value is written as a number, not as a string.
            addinInstructionKey.SetValue("LoadBehavior", 3, RegistryValueKind.DWord);
            // Writes Description a second time with the same value, so the result is unchanged.
            addinInstructionKey.SetValue("Description", description);
            addinInstructionKey.SetValue("Manifest", manifest);

            RegistryKey vstoInstructionKey = key.CreateSubKey(CreateVstoInclusionInstruction);
            // The manifest value may carry a "|vstolocal" suffix, which is kept in the Manifest
            // value but must be stripped to get a path that XmlDocument.Load and Uri accept. For
            // example, "C:\x\A.vsto|vstolocal" becomes "C:\x\A.vsto".
            string dllLoadLocation = manifest.Replace("|vstolocal", string.Empty);
            XmlDocument doc = new XmlDocument();
            // Without a resolver, Load does not fetch external DTDs or entities referenced by the
            // manifest.
            doc.XmlResolver = null;
            doc.Load(dllLoadLocation);
            // Follows Signature/KeyInfo/KeyValue from the document element, taking the first
            // matching child at each level. If any level is missing, PublicKey is written as an
            // empty string.
            string publicKey = FindNode(doc.DocumentElement, ManifestTags);    
            
            vstoInstructionKey.SetValue("PublicKey", publicKey);
            vstoInstructionKey.SetValue("Url", new Uri(dllLoadLocation).AbsoluteUri);
        }

        /// <summary>
        /// Returns the inner xml of the node within the xml given the list of node names
        /// </summary>
        private static string FindNode(XmlNode node, string[] keys, int i = 0)
        {
            string ret = string.Empty;

            // Stops the recursion once every name has been matched; a null or empty name ends the
            // search with an empty result.
            if ((keys == null) || (i >= keys.Length) || (String.IsNullOrEmpty(keys[i])))
            {
                return ret;
            }

            foreach (XmlNode child in node)
            {
                if (child.Name == keys[i])
                {
                    // Only the first child named keys[i] is followed; later siblings with the same
                    // name are never searched, even when the first one fails deeper down.
                    if (i == (keys.Length - 1))
                    {
                        ret = child.InnerXml;
                        break;
                    }
                    else
                    {
                        ret = FindNode(child, keys, i + 1);
                        break;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Increments the reg key counter value
        /// </summary>
        private static void IncrementCounter(RegistryKey instructionKey)
        {
            int counter = 1;
            object storedCount = instructionKey.GetValue("Count");
            // A Count at int.MaxValue wraps back to 1 rather than overflowing. A missing Count
            // also starts at 1, so a freshly created tree gets Count = 1. The cast assumes Count
            // was stored as a DWord, as the SetValue below does; any other kind throws
            // InvalidCastException.
            if ((storedCount != null) && ((int)storedCount != int.MaxValue))
            {
                counter = ((int)storedCount) + 1;
            }

            instructionKey.SetValue("Count", counter, RegistryValueKind.DWord);
        }
        #endregion Create Outlook Registration
    }
}

/*
 * Holds one dial-in number with an optional description, and copies it to and from a registry key
 * as two string values named after the private enum. LoadFromRegistry reads a key laid out by
 * PersistData. When the number value is absent or empty it returns null instead of throwing, so a
 * caller can skip that key.
 */
using System;
using Microsoft.Win32;

namespace VALTETIA.Common
{
    public class AccessNumber
    {     
        public String Description { get; private set; }
        public String Number { get; private set; }


        #region Constructor
        public AccessNumber(String number, String description = null)
        {
            if (String.IsNullOrEmpty(number)) { throw (new System.ArgumentNullException("number")); }

            // A null description becomes an empty string, so PersistData never hands a null to
            // SetValue.
            Description = description == null ? String.Empty : description;
            Number = number;
        }
        #endregion

        #region Load And Save
        public static AccessNumber LoadFromRegistry(RegistryKey key)
        {
            AccessNumber accessNumber = null;

            if (key == null) { throw (new System.ArgumentNullException("key")); }

            // read the configuration
            string description = (string)key.GetValue(AccessNumberRegistryElement.Description.ToString(), String.Empty);
            string number = (string)key.GetValue(AccessNumberRegistryElement.Number.ToString(), String.Empty);

            if (!String.IsNullOrEmpty(number)) { 
                accessNumber = new AccessNumber(number, description); 
            }
 
            return accessNumber;
        }

        public void PersistData(RegistryKey key) 
        { 
            if (key == null) { throw (new System.ArgumentNullException("key")); }

            key.SetValue(AccessNumberRegistryElement.Description.ToString(), Description);
            key.SetValue(AccessNumberRegistryElement.Number.ToString(), Number);
        }
        #endregion

        /// <summary>
        /// Through ToString, the member names are the registry value names, so renaming a member
        /// changes where the data is read and written.
        /// </summary>
        private enum AccessNumberRegistryElement
        {
            Description,
            Number
        }
    }
}

/*
 * Finds per-user writable folders and builds mutex names, with handling for Internet Explorer
 * protected mode. UserApplicationDataDirectory tries the low-integrity known folder through
 * SHGetKnownFolderPath and falls back to the local application data folder. FormatMutexId uses
 * IsProtectedMode to choose between a global name and a per-user one. Each native call runs only
 * when the OS major version is 6 or higher.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace VALTETIA.Common
{
    public static class SystemUtilities
    {
        private static class UnsafeNativeMethods
        {
            private const string dllLocation = "ieframe.dll";

            [DllImport(dllLocation, EntryPoint = "IEIsProtectedModeProcess")]
            public static extern int IEIsProtectedModeProcess(ref bool pbResult);

            [DllImport(dllLocation, EntryPoint = "IEGetWriteableFolderPath")]
            public static extern UInt32 IEGetWriteableFolderPath(ref Guid clsidFolderID, [MarshalAs(UnmanagedType.LPWStr)] ref string lppwstrPath);

            [DllImport("shell32.dll")]
            public static extern int SHGetKnownFolderPath(
                        [MarshalAs(UnmanagedType.LPStruct)] 
                        Guid rfid, 
                        uint dwFlags, 
                        IntPtr hToken, 
                        out IntPtr pszPath);
        }

        /// <summary>
        /// HRESULT success. IsProtectedMode and GetWritableFolderPath need exactly this value,
        /// while GetKnownFolderPath accepts any non-negative result.
        /// </summary>
        private const int S_OK = 0;

        public static Guid FolderIDLocalAppData
        {
            // Each access builds a new Guid; GetWritableLocalLowAppDataFolderPath passes the other
            // one of this pair to GetKnownFolderPath.
            get { return new Guid("F1B32785-6FBA-4FCF-9D55-7B8E7F157091"); }
        }

        public static Guid FolderIDLocalAppDataLow
        {
            get { return new Guid("A520A1A4-1780-4FF6-BD18-167343C5AF16"); }
        }

        public static string UserApplicationDataDirectory
        {
            get
            {
                string lowAppData = GetWritableLocalLowAppDataFolderPath();
                if (String.IsNullOrEmpty(lowAppData))
                {
                    lowAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                }
                // Example: LocalLow\Galdevia\Collaboration under the user profile.
                return Path.Combine(Path.Combine(lowAppData, "Galdevia"), "Collaboration");
            }
        }

        /// <summary>
        /// Returns false on older systems without calling the native function, and also when that
        /// call fails, whatever it wrote to result.
        /// </summary>
        public static bool IsProtectedMode()
        {
            bool result = false;
            if ((Environment.OSVersion.Version.Major >= 6) &&
                (SystemUtilities.UnsafeNativeMethods.IEIsProtectedModeProcess(ref result) != S_OK))
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// An exception from the shell call is swallowed and gives an empty string, which
        /// UserApplicationDataDirectory takes as the cue to fall back.
        /// </summary>
        public static string GetWritableLocalLowAppDataFolderPath()
        {
            string folder = string.Empty;
            if (Environment.OSVersion.Version.Major >= 6)
            {
                try
                {
                    folder = SystemUtilities.GetKnownFolderPath(SystemUtilities.FolderIDLocalAppDataLow);
                }
                catch (Exception) { };
            }
            return folder;
        }

        public static string GetWritableFolderPath(Guid clsidFolderID)
        {
            string folder = string.Empty;
            if (Environment.OSVersion.Version.Major >= 6)
            {
                // The ref string is marshalled as a wide string in both directions, and folder is
                // reset on failure so that callers get an empty string.
                uint result = SystemUtilities.UnsafeNativeMethods.IEGetWriteableFolderPath(ref clsidFolderID, ref folder);
                if (result != S_OK)
                {
                    folder = string.Empty;
                }
            }
            return folder;
        }

        public static string GetKnownFolderPath(Guid knownFolderId)
        {
            if (Environment.OSVersion.Version.Major >= 6)
            {
                // The shell allocates the returned string with the COM task allocator. It is
                // copied to a managed string first and freed in finally, including when the
                // failure HRESULT is thrown.
                IntPtr pszPath = IntPtr.Zero;
                try
                {
                    int result = SystemUtilities.UnsafeNativeMethods.SHGetKnownFolderPath(knownFolderId, 0, IntPtr.Zero, out pszPath);
                    if (result >= 0)
                    {
                        return Marshal.PtrToStringAuto(pszPath);
                    }
                    else
                    {
                        throw Marshal.GetExceptionForHR(result);
                    }
                }
                finally
                {
                    if (pszPath != IntPtr.Zero)
                        Marshal.FreeCoTaskMem(pszPath);
                }
            }
            return string.Empty;

        }

        /// <summary>
        /// The "Global\" prefix makes the mutex name visible across sessions. In protected mode a
        /// per-user name is used instead, e.g. "App" becomes "App.DOM.user".
        /// </summary>
        public static string FormatMutexId(string id)
        {
            string mutexName = @"Global\" + id;
            if (SystemUtilities.IsProtectedMode())
            {
                mutexName = id + @"." + Environment.UserDomainName + @"." + Environment.UserName;
            }
            return mutexName;
        }
    }
}

/*
 * Expands packaged help content under a working directory's Help folder, and removes it again.
 * Install collects the zip archives in each immediate subfolder of Help, then those directly in
 * Help, and hands each batch to UnzipFiles. UnzipFiles extracts every archive into a sibling
 * folder named after that archive. Uninstall deletes every immediate subfolder of Help, including
 * the folders Install created, and leaves files lying directly in Help in place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using VALTETIA.Common;

namespace VALTETIA.HelpLauncher
{
    /// <summary>
    /// Names of the help variant folders; the launcher picks one per CRM adapter and otherwise uses
    /// the default folder.
    /// </summary>
    public static class HelpConfiguration
    {
        public const string Default = "default";
        public const string Salesforce = "sfdc";
        public const string Dynamics = "dynamics";
    }

    public static class HelpInstall
    {
        /// <summary>
        /// Folder under the working directory that holds the help archives and their extracted
        /// content; the launcher builds its help path from the same name.
        /// </summary>
        public const string InstallFolder = "Help";
        private const string ZipFilePattern = "*.zip";

        /// <summary>
        /// Installs the specified help content
        /// </summary>
        /// <param name="workingDirectory">The agent working directory.</param>
        public static void Install(string workingDirectory)
        {
            if (String.IsNullOrEmpty(workingDirectory))
            {
                throw new ArgumentNullException("workingDirectory");
            }

            string helpPath = Path.Combine(workingDirectory, InstallFolder);
            if (!String.IsNullOrEmpty(helpPath) && Directory.Exists(helpPath))
            {
                string[] subdirs = Directory.GetDirectories(helpPath);
                foreach (string subdir in subdirs)
                {
                    // Only one level of subfolders is searched, so archives nested deeper are not
                    // extracted.
                    UnzipFiles(subdir, Directory.GetFiles(subdir, ZipFilePattern));
                }

                UnzipFiles(helpPath, Directory.GetFiles(helpPath, ZipFilePattern));
            }
        }

        /// <summary>
        /// Unzips the agent help
        /// </summary>
        /// <param name="helpPath">The help path.</param>
        private static void UnzipFiles(string helpPath, string[] zipfiles)
        {
            foreach (string zipFile in zipfiles)
            {
                // Decompress the archive in the target folder
                ZipStorer zs = ZipStorer.Open(zipFile, FileAccess.Read);
                try
                {
                    List<ZipStorer.ZipFileEntry> dir = zs.ReadCentralDir();

                    // An archive such as Help\sfdc.zip extracts into Help\sfdc.
                    string helpFolder = Path.Combine(helpPath, Path.GetFileNameWithoutExtension(zipFile));

                    foreach (ZipStorer.ZipFileEntry entry in dir)
                    {
                        // Only the entry's file name is kept, so folder structure inside the
                        // archive is flattened and entries with the same name in different archive
                        // folders map to the same target path.
                        string filename = Path.Combine(helpFolder, Path.GetFileName(entry.FilenameInZip));
                        zs.ExtractFile(entry, filename);
                    }
                }
                finally
                {
                    // Also closed when an extraction throws; the exception still reaches the
                    // caller.
                    zs.Close();
                }
            }
        }

        /// <summary>
        /// Uninstalls the specified agent help.
        /// </summary>
        /// <param name="workingDirectory">The working directory where
        /// the help content is installed.</param>
        public static void Uninstall(string workingDirectory)
        {
            if (String.IsNullOrEmpty(workingDirectory))
            {
                throw new ArgumentNullException("workingDirectory");
            }

            string helpPath = Path.Combine(workingDirectory, InstallFolder);
            if (!String.IsNullOrEmpty(helpPath) && Directory.Exists(helpPath))
            {
                string[] subdirs = Directory.GetDirectories(helpPath);
                foreach (string subdir in subdirs)
                {
                    try
                    {
                        // Recursive delete; a folder that cannot be removed is skipped silently
                        // and the remaining folders are still attempted.
                        Directory.Delete(subdir, true);
                    }
                    catch
                    {
                    }
                }

            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace VALTETIA.Common
{
    /// <summary>
    /// Reads the entries of a zip archive and extracts them, through System.IO.Compression.
    /// </summary>
    public class ZipStorer : IDisposable
    {
        private ZipArchive archive;

        public class ZipFileEntry
        {
            internal ZipArchiveEntry Entry;
            public string FilenameInZip { get { return Entry.FullName; } }
        }

        public static ZipStorer Open(string filename, FileAccess access)
        {
            // Any access other than read-only opens the archive for update.
            ZipArchiveMode mode = access == FileAccess.Read ? ZipArchiveMode.Read : ZipArchiveMode.Update;
            // The archive takes ownership of the file stream, so closing the storer releases the
            // file.
            return new ZipStorer { archive = new ZipArchive(new FileStream(filename, FileMode.Open, access), mode) };
        }

        /// <summary>
        /// The entries wrap the archive's own entries; they can be extracted only while this storer
        /// is open.
        /// </summary>
        public List<ZipFileEntry> ReadCentralDir()
        {
            List<ZipFileEntry> entries = new List<ZipFileEntry>();
            foreach (ZipArchiveEntry entry in archive.Entries)
            {
                entries.Add(new ZipFileEntry { Entry = entry });
            }
            return entries;
        }

        /// <summary>
        /// Creates the target folder and overwrites an existing file. Failures come as exceptions,
        /// so the result is always true.
        /// </summary>
        public bool ExtractFile(ZipFileEntry entry, string filename)
        {
            string folder = Path.GetDirectoryName(filename);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            entry.Entry.ExtractToFile(filename, true);
            return true;
        }

        public void Close()
        {
            archive.Dispose();
        }

        public void Dispose()
        {
            Close();
        }
    }
}

// Stand-in for SevenZipSharp's SevenZipExtractor, which no registry serves: SharpCompress reads
// the archive and writes its files. As with 7-Zip, a gzip file is an archive of its one member
// (the .tar it holds, not that tar's entries); a tar or a zip lists its own entries.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using SharpCompress.Archives;
using SharpCompress.Common;

namespace SevenZip
{
    public class SevenZipExtractor : IDisposable
    {
        private readonly string archiveFullName;
        private ReadOnlyCollection<ArchiveFileInfo> archiveFileData;

        public SevenZipExtractor(string archiveFullName)
        {
            this.archiveFullName = archiveFullName;
        }

        // Entries in archive order, named as 7-Zip on Windows names them: "Local\Inbox\m.xml".
        public ReadOnlyCollection<ArchiveFileInfo> ArchiveFileData
        {
            get
            {
                if (archiveFileData == null)
                {
                    List<ArchiveFileInfo> entries = new List<ArchiveFileInfo>();
                    using (IArchive archive = ArchiveFactory.Open(archiveFullName))
                    {
                        foreach (IArchiveEntry entry in archive.Entries)
                        {
                            entries.Add(new ArchiveFileInfo { FileName = WindowsName(entry.Key), IsDirectory = entry.IsDirectory });
                        }
                    }
                    archiveFileData = entries.AsReadOnly();
                }
                return archiveFileData;
            }
        }

        public void ExtractArchive(string directory)
        {
            Directory.CreateDirectory(directory);
            using (IArchive archive = ArchiveFactory.Open(archiveFullName))
            {
                archive.WriteToDirectory(directory, new ExtractionOptions { ExtractFullPath = true, Overwrite = true });
            }
        }

        public void Dispose()
        {
            archiveFileData = null;
        }

        private static string WindowsName(string key)
        {
            string name = key.Replace('/', '\\');
            while (name.StartsWith(".\\"))
            {
                name = name.Substring(2);
            }
            return name.TrimEnd('\\');
        }
    }
}

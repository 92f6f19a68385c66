// Stand-in for SevenZipSharp's SevenZipExtractor, which no registry serves: SharpCompress reads
// the archive (tar, gzip-compressed tar opened as the tar it holds, zip) and writes its files.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using SharpCompress.Common;
using SharpCompress.Readers;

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
                    using (IReader reader = ReaderFactory.Open(archiveFullName))
                    {
                        while (reader.MoveToNextEntry())
                        {
                            entries.Add(new ArchiveFileInfo { FileName = WindowsName(reader.Entry.Key), IsDirectory = reader.Entry.IsDirectory });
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
            using (IReader reader = ReaderFactory.Open(archiveFullName))
            {
                reader.WriteAllToDirectory(directory, new ExtractionOptions { ExtractFullPath = true, Overwrite = true });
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

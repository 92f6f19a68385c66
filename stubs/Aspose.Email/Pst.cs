// PLAIN STAND-IN for the paid Aspose.Email PST writer: no served package writes PST files and a
// real one would outgrow its callers. It writes the folders and messages it is given, as they are
// added, to the file at the path in a plain readable text form (not a PST an Outlook can open).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Aspose.Email.Mapi;

namespace Aspose.Email.Storage.Pst
{
    public class PersonalStorage : IDisposable
    {
        internal StreamWriter Writer;

        public FolderInfo RootFolder { get; private set; }

        public static PersonalStorage Create(string path)
        {
            var storage = new PersonalStorage();
            storage.Writer = new StreamWriter(new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read), new UTF8Encoding(false)) { AutoFlush = true };
            storage.RootFolder = new FolderInfo(storage, "");
            return storage;
        }

        public void Dispose()
        {
            Writer.Dispose();
        }
    }

    public class FolderInfo
    {
        private readonly PersonalStorage storage;

        private readonly string path;

        private readonly List<FolderInfo> subFolders = new List<FolderInfo>();

        internal FolderInfo(PersonalStorage storage, string path)
        {
            this.storage = storage;
            this.path = path;
        }

        public FolderInfo AddSubFolder(string name)
        {
            FolderInfo folder = GetSubFolder(name);
            if (folder == null)
            {
                folder = new FolderInfo(storage, path + "\\" + name);
                subFolders.Add(folder);
                storage.Writer.WriteLine("FOLDER " + folder.path);
            }

            return folder;
        }

        public FolderInfo GetSubFolder(string name)
        {
            return subFolders.Find(f => f.path == path + "\\" + name);
        }

        public void AddMessage(MapiMessage message)
        {
            // Only the sender, the To recipients, the delivery time, the subject and the plain
            // body are written here; CC and BCC recipients, attachments and every other property
            // are dropped, unlike Aspose, whose PST keeps the whole message.
            var to = new List<string>();
            foreach (MapiRecipient rec in message.Recipients.FindAll(r => r.RecipientType == MapiRecipientType.MAPI_TO))
            {
                to.Add(rec.DisplayName + " <" + rec.EmailAddress + ">");
            }

            var text = new StringBuilder();
            text.AppendLine("MESSAGE " + path);
            text.AppendLine("Class: " + message.MessageClass);
            text.AppendLine("From: " + message.SenderName + " <" + message.SenderEmailAddress + ">");
            text.AppendLine("To: " + string.Join("; ", to));
            text.AppendLine("Date: " + message.DeliveryTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
            text.AppendLine("Subject: " + message.Subject);
            foreach (string line in (message.Body ?? "").Replace("\r\n", "\n").Split('\n'))
            {
                text.AppendLine("  " + line);
            }

            storage.Writer.Write(text.ToString());
        }
    }
}

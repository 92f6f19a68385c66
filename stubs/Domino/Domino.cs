// Plain stand-in for the Lotus Notes/Domino COM classes (namespace Domino), which need a Notes
// client that this machine lacks. Templates are names only; a database made from a template is a
// plain text file at its path, rewritten whenever it changes, with its title, folders, access
// list and saved documents (items, MIME headers and body, attachment names, folders). Nothing is
// mailed: Send only records its recipients on the document.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Domino
{
    public enum ACLLEVEL
    {
        ACLLEVEL_READER
    }

    public enum EOL_TYPE
    {
        EOL_PLATFORM
    }

    public enum MIME_ENCODING
    {
        ENC_NONE
    }

    public enum EMBED_TYPE
    {
        EMBED_ATTACHMENT
    }

    public class NotesSession
    {
        public bool ConvertMime { get; set; }

        public string UserName
        {
            get { return Environment.UserName; }
        }

        public void Initialize(string password)
        {
        }

        public NotesDbDirectory GetDbDirectory(string server)
        {
            return new NotesDbDirectory();
        }

        public NotesStream CreateStream()
        {
            return new NotesStream();
        }
    }

    public class NotesDbDirectory
    {
        public NotesDatabase OpenDatabase(string name, bool failover)
        {
            return new NotesDatabase(name, null);
        }
    }

    public class NotesDatabase
    {
        private readonly string template;
        private readonly string path;
        private string title = "";
        private readonly List<string> folders = new List<string>();
        private readonly List<string> access = new List<string>();
        private readonly List<NotesDocument> documents = new List<NotesDocument>();

        internal NotesDatabase(string template, string path)
        {
            this.template = template;
            this.path = path;
        }

        public string Title
        {
            get { return title; }
            set { title = value; Write(); }
        }

        public NotesDatabase CreateFromTemplate(string server, string path, bool inherit, int maxSize)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            NotesDatabase db = new NotesDatabase(template, path);
            db.Write();
            return db;
        }

        public void GrantAccess(string name, ACLLEVEL level)
        {
            access.Add(name + " " + level);
            Write();
        }

        public void EnableFolder(string name)
        {
            folders.Add(name);
            Write();
        }

        public NotesDocument CreateDocument()
        {
            return new NotesDocument(this);
        }

        internal void Save(NotesDocument doc)
        {
            if (!documents.Contains(doc))
            {
                documents.Add(doc);
            }
            Write();
        }

        internal void Write()
        {
            if (path == null)
            {
                return;
            }
            StringBuilder text = new StringBuilder();
            text.AppendLine("Title: " + title);
            text.AppendLine("Template: " + template);
            text.AppendLine("Folders: " + string.Join("; ", folders));
            text.AppendLine("Access: " + string.Join("; ", access));
            for (int i = 0; i < documents.Count; i++)
            {
                text.AppendLine();
                text.AppendLine("[Document " + (i + 1) + "]");
                documents[i].Write(text);
            }
            File.WriteAllText(path, text.ToString());
        }
    }

    public class NotesDocument
    {
        private readonly NotesDatabase database;
        private readonly Dictionary<string, object> items = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly List<KeyValuePair<string, NotesMIMEEntity>> mimeEntities = new List<KeyValuePair<string, NotesMIMEEntity>>();
        private readonly List<NotesRichTextItem> richTextItems = new List<NotesRichTextItem>();
        private readonly List<string> folders = new List<string>();
        private object sentTo;

        internal NotesDocument(NotesDatabase database)
        {
            this.database = database;
        }

        public void ReplaceItemValue(string name, object value)
        {
            items[name] = value;
        }

        public void AppendItemValue(string name, object value)
        {
            object old;
            items[name] = items.TryGetValue(name, out old) ? new object[] { old, value } : value;
        }

        public object GetItemValue(string name)
        {
            object value;
            return items.TryGetValue(name, out value) ? value : null;
        }

        public NotesMIMEEntity CreateMIMEEntity(string itemName)
        {
            NotesMIMEEntity entity = new NotesMIMEEntity();
            mimeEntities.Add(new KeyValuePair<string, NotesMIMEEntity>(itemName, entity));
            return entity;
        }

        public NotesRichTextItem CreateRichTextItem(string name)
        {
            NotesRichTextItem item = new NotesRichTextItem(name);
            richTextItems.Add(item);
            return item;
        }

        public bool ComputeWithForm(bool doDataTypes, bool raiseError)
        {
            return true;
        }

        public void Send(bool attachForm, ref object recipients)
        {
            sentTo = recipients;
        }

        public bool Save(bool force, bool makeResponse, bool markRead)
        {
            database.Save(this);
            return true;
        }

        public void PutInFolder(string folder, bool createOnFail)
        {
            folders.Add(folder);
            database.Write();
        }

        internal void Write(StringBuilder text)
        {
            foreach (KeyValuePair<string, object> item in items)
            {
                text.AppendLine(item.Key + ": " + Format(item.Value));
            }
            foreach (KeyValuePair<string, NotesMIMEEntity> entity in mimeEntities)
            {
                text.AppendLine("MIME item: " + entity.Key);
                entity.Value.Write(text);
            }
            foreach (NotesRichTextItem item in richTextItems)
            {
                text.AppendLine(item.Name + ": " + string.Join("; ", item.Attachments));
            }
            if (sentTo != null)
            {
                text.AppendLine("Sent to: " + Format(sentTo));
            }
            foreach (string folder in folders)
            {
                text.AppendLine("Folder: " + folder);
            }
        }

        private static string Format(object value)
        {
            if (value is DateTime)
            {
                return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            if (value is IEnumerable && !(value is string))
            {
                return string.Join("; ", ((IEnumerable)value).Cast<object>().Select(Format));
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    public class NotesMIMEEntity
    {
        private readonly List<NotesMIMEHeader> headers = new List<NotesMIMEHeader>();
        private string contentType;
        private string content;

        public NotesMIMEHeader CreateHeader(string name)
        {
            NotesMIMEHeader header = new NotesMIMEHeader(name);
            headers.Add(header);
            return header;
        }

        public void SetContentFromText(NotesStream stream, string contentType, MIME_ENCODING encoding)
        {
            this.contentType = contentType;
            content = stream.Text;
        }

        internal void Write(StringBuilder text)
        {
            foreach (NotesMIMEHeader header in headers)
            {
                text.AppendLine(header.Name + ": " + header.Value);
            }
            if (contentType != null)
            {
                text.AppendLine("Content-Type: " + contentType);
                text.AppendLine();
                text.AppendLine(content);
            }
        }
    }

    public class NotesMIMEHeader
    {
        internal readonly string Name;
        internal string Value;

        internal NotesMIMEHeader(string name)
        {
            Name = name;
        }

        public void SetHeaderVal(string value)
        {
            Value = value;
        }
    }

    public class NotesStream
    {
        private readonly StringBuilder text = new StringBuilder();

        internal string Text
        {
            get { return text.ToString(); }
        }

        public void WriteText(string text, EOL_TYPE eol)
        {
            this.text.Append(text).Append(Environment.NewLine);
        }

        public void Close()
        {
            text.Clear();
        }
    }

    public class NotesRichTextItem
    {
        internal readonly string Name;
        internal readonly List<string> Attachments = new List<string>();

        internal NotesRichTextItem(string name)
        {
            Name = name;
        }

        public void EmbedObject(EMBED_TYPE type, string className, string source, string name)
        {
            Attachments.Add(Path.GetFileName(source));
        }
    }
}

// Stand-in for the paid Aspose.Email library: an mboxrd file writer. MimeKit writes each message;
// the "From " separator line and the quoting of body lines are done here.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using MimeKit;

namespace Aspose.Email.Storage.Mbox
{
    public class MboxrdStorageWriter : IDisposable
    {
        // Latin-1 maps each byte to one char and back, so 8-bit message bytes pass through unchanged.
        private static readonly Encoding Bytes = Encoding.GetEncoding(28591);

        private readonly Stream file;

        // The writer opens the file itself, so there is no caller's stream for leaveOpen to keep open.
        public MboxrdStorageWriter(string path, bool leaveOpen)
        {
            file = File.Create(path);
        }

        public void WriteMessage(MailMessage message)
        {
            var format = FormatOptions.Default.Clone();
            format.NewLineFormat = NewLineFormat.Unix;
            var data = new MemoryStream();
            message.Mime.WriteTo(format, data);

            MailboxAddress sender = message.Mime.From.Mailboxes.FirstOrDefault();
            string address = sender == null || string.IsNullOrEmpty(sender.Address) ? "MAILER-DAEMON" : sender.Address;
            DateTime date = message.Mime.Date.UtcDateTime;
            var text = new StringBuilder("From " + address + " " + date.ToString("ddd MMM ", CultureInfo.InvariantCulture)
                + date.Day.ToString(CultureInfo.InvariantCulture).PadLeft(2) + date.ToString(" HH:mm:ss yyyy", CultureInfo.InvariantCulture) + "\n");
            foreach (string line in Bytes.GetString(data.ToArray()).TrimEnd('\n').Split('\n'))
            {
                text.Append(Regex.IsMatch(line, "^>*From ") ? ">" + line : line).Append('\n');
            }

            text.Append('\n');
            byte[] bytes = Bytes.GetBytes(text.ToString());
            file.Write(bytes, 0, bytes.Length);
            file.Flush();
        }

        public void Dispose()
        {
            file.Dispose();
        }
    }
}

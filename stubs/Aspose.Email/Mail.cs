// Stand-in for the paid Aspose.Email library, which no registry serves: only the members this
// program calls. Messages are parsed and written by MimeKit. The licence check always refuses.
using System;
using System.IO;
using MimeKit;

namespace Aspose.Email
{
    public class License
    {
        public void SetLicense(Stream stream)
        {
            throw new InvalidOperationException("licence refused by the stand-in");
        }
    }

    public enum MailMessageSaveType
    {
        EmlxFormat,
        HtmlFormat,
        MHtmlFormat
    }

    public class SaveOptions
    {
        // Null means a plain RFC 822 EML file.
        internal MailMessageSaveType? Type;

        public static SaveOptions DefaultEml
        {
            get { return new SaveOptions(); }
        }

        public static SaveOptions CreateSaveOptions(MailMessageSaveType type)
        {
            return new SaveOptions { Type = type };
        }
    }

    public class MailMessage
    {
        internal MimeMessage Mime;

        public static MailMessage Load(string path)
        {
            return new MailMessage { Mime = MimeMessage.Load(path) };
        }
    }
}

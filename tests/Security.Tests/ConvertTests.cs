/*
 * Opens archives built by the TestArchive helpers in a Form1, runs Convert with a chosen output
 * format label and checks the files written to the folder it returns. Convert also takes callbacks
 * that get the export dialog: here they change options or the output folder before exporting, or
 * read the dialog's state. The cases cover the format labels in the theory, compound-file MSG
 * output, the Lotus Notes mail and address book, a failed export, a date range, an unchecked
 * folder and a cap of thirty items per folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using NormeVo;
using Xunit;
using static Security.Tests.TestArchive;

namespace Security.Tests
{
    public class ConvertTests
    {
        /// <summary>
        /// Each row pairs a format label, which must match the dialog's text exactly, with a
        /// fragment that must appear somewhere in the text ReadAll gathers from all output files.
        /// </summary>
        [Theory]
        [InlineData("PST (Outlook)", "Quarterly report")]
        [InlineData("EML (Individuals - Thunderbird and Windows Mail)", "Subject: Quarterly report")]
        [InlineData("EMLX (Individuals - Apple Mail)", "<plist")]
        [InlineData("HTML (Individuals)", "Please find the report attached.")]
        [InlineData("MHTML (Individuals - Outlook)", "text/html")]
        [InlineData("VCF (Individuals - Contacts)", "dana@example.com")]
        [InlineData("ICS (Individuals - Calendar)", "SUMMARY:Planning meeting")]
        [InlineData("MBOX(.mbox) – Apple Mail", "From alice@example.com")]
        public void ConvertWritesTheItemsInTheChosenFormat(string format, string expected)
        {
            Form1 form = Open(Build(StandardItems()));
            string output = Convert(form, format);
            Assert.Contains(expected, ReadAll(output, "*"));
            form.Close();
        }

        [Fact]
        public void ConvertToMsgWritesCompoundFiles()
        {
            Form1 form = Open(Build(StandardItems()));
            string output = Convert(form, "MSG (Individual - Outlook)");
            // Single demands exactly one written file with Inbox in its path.
            string inbox = Directory.GetFiles(output, "*", SearchOption.AllDirectories).Single(f => f.Contains("Inbox"));
            byte[] bytes = File.ReadAllBytes(inbox);
            // D0 CF 11 E0 opens every OLE compound file. The subject is searched as UTF-16 text,
            // hence Encoding.Unicode.
            Assert.Equal(new byte[] { 0xD0, 0xCF, 0x11, 0xE0 }, bytes.Take(4));
            Assert.Contains("Quarterly report", Encoding.Unicode.GetString(bytes));
            form.Close();
        }

        [Fact]
        public void LotusNotesWritesMemosPersonsAndAppointments()
        {
            Dictionary<string, string> items = ItemsAfterAnUnreadableOne();
            // A third Inbox message swaps the subject and replaces the plain body with an escaped
            // HTML body. The mail must then hold both a text/plain part and a text/html part.
            items.Add("Local/Inbox/message_00003.xml", Email.Replace("Quarterly report", "Html note")
                .Replace("<OPFMessageCopyBody>Please find the report attached.</OPFMessageCopyBody>", "<OPFMessageCopyHTMLBody>&lt;p&gt;Hello&lt;/p&gt;</OPFMessageCopyHTMLBody>"));
            // Title, phone, state and home elements are inserted before the closing tag. Each must
            // come out as one of the Person items checked below.
            items["Local/Contacts/contact_00001.xml"] = Contact.Replace("</contact>", "<OPFContactCopyBusinessTitle>Chief Engineer</OPFContactCopyBusinessTitle>"
                + "<OPFContactCopyBusinessPhone>+1 555 0199</OPFContactCopyBusinessPhone><OPFContactCopyBusinessState>Nevada</OPFContactCopyBusinessState>"
                + "<OPFContactCopyHomeState>Oregon</OPFContactCopyHomeState><OPFContactCopyHomeCountry>Utopia</OPFContactCopyHomeCountry></contact>");
            Form1 form = Open(Build(items));
            string output = Convert(form, "Lotus Notes");
            // Mail and contacts go to two files, Archive.nsf and Archive_Contacts.nsf. The
            // appointment must appear as its own form without From or "Sent to:" lines.
            string mail = File.ReadAllText(Path.Combine(output, "Archive.nsf"));
            Assert.Contains("Form: Memo", mail);
            Assert.Contains("Subject: Quarterly report", mail);
            Assert.Contains("From: Alice Smith <alice@example.com>", mail);
            Assert.Contains("Content-Type: text/plain", mail);
            Assert.Contains("Content-Type: text/html", mail);
            Assert.Contains("Form: Appointment", mail);
            Assert.DoesNotContain("From: Appointment", mail);
            Assert.DoesNotContain("Sent to:", mail);
            string contacts = File.ReadAllText(Path.Combine(output, "Archive_Contacts.nsf"));
            Assert.Contains("Form: Person", contacts);
            Assert.Contains("FullName: Dana Brown", contacts);
            foreach (string item in new[] { "JobTitle: Chief Engineer", "OfficePhoneNumber: +1 555 0199", "OfficeState: Nevada", "HomeState: Oregon", "HomeCountry: Utopia", "Content-Type: text/plain" })
            {
                Assert.Contains(item, contacts);
            }
            form.Close();
        }

        [Fact]
        public void LotusNotesReportsAnAddressBookItCannotWriteAndWritesTheMail()
        {
            Form1 form = Open(Build(StandardItems()));
            Messages.Clear();
            // A directory named like the address book file blocks that file from being written.
            // The error must name it, while Archive.nsf is still written with the mail.
            string output = Convert(form, "Lotus Notes", dialog => Directory.CreateDirectory(Path.Combine((string)Get(dialog, "outputFolderPath"), "Archive_Contacts.nsf")));
            Assert.Contains(Messages, message => message.Contains("Archive_Contacts.nsf"));
            Assert.Contains("Subject: Quarterly report", File.ReadAllText(Path.Combine(output, "Archive.nsf")));
            form.Close();
        }

        [Fact]
        public void AFailedExportIsReportedAndUnlocksTheDialog()
        {
            Form1 form = Open(Build(StandardItems()));
            Messages.Clear();
            bool unlocked = false;
            // Deleting the output folder makes the export fail. The second callback records
            // whether the options group is enabled again and the loading panel hidden. The error
            // must mention the output path.
            string output = Convert(form, "PST (Outlook)", dialog => Directory.Delete((string)Get(dialog, "outputFolderPath")),
                dialog => unlocked = ((GroupBox)Get(dialog, "optionsGroup")).Enabled && !((Panel)Get(dialog, "loadingPanel")).Visible);
            Assert.True(unlocked);
            Assert.Contains(Messages, message => message.Contains(output));
            form.Close();
        }

        [Fact]
        public void DateRangeLeavesOutItemsOutsideIt()
        {
            Form1 form = Open(Build(StandardItems()));
            // The range covers all of 2024. The Inbox report must fall inside it and the second
            // sent note outside it.
            string output = Convert(form, "EML (Individuals - Thunderbird and Windows Mail)", dialog =>
            {
                ((CheckBox)Get(dialog, "dateRangeCheck")).Checked = true;
                ((DateTimePicker)Get(dialog, "fromPicker")).Value = new DateTime(2024, 1, 1);
                ((DateTimePicker)Get(dialog, "toPicker")).Value = new DateTime(2024, 12, 31);
            });
            string written = ReadAll(output, "*.eml");
            Assert.Contains("Quarterly report", written);
            Assert.DoesNotContain("Sent note 2", written);
            form.Close();
        }

        [Fact]
        public void UncheckedFolderIsNotExported()
        {
            Form1 form = Open(Build(StandardItems()));
            // Unchecking the node before Convert is expected to keep that folder out of the
            // export.
            Node(form, "Sent Items").Checked = false;
            string written = ReadAll(Convert(form, "EML (Individuals - Thunderbird and Windows Mail)"), "*.eml");
            Assert.Contains("Quarterly report", written);
            Assert.DoesNotContain("Sent note 2", written);
            form.Close();
        }

        [Fact]
        public void TrialStopsAFolderAfterThirtyItems()
        {
            Dictionary<string, string> items = new Dictionary<string, string>();
            // Thirty-one items, named message_00001 to message_00031 by the "00000" format, are
            // one more than the cap. Exactly thirty .eml files must be written.
            for (int i = 1; i <= 31; i++)
            {
                items.Add("Local/Sent Items/message_" + i.ToString("00000") + ".xml", SentEmail(i, "2024-02-01T10:00:00"));
            }
            Form1 form = Open(Build(items));
            string output = Convert(form, "EML (Individuals - Thunderbird and Windows Mail)");
            Assert.Equal(30, Directory.GetFiles(output, "*.eml", SearchOption.AllDirectories).Length);
            form.Close();
        }
    }
}

/*
 * Builds small OLM archives from maps of entry name to XML with the TestArchive helpers, opens
 * each in a Form1, and checks what the user sees: the success or error message, the folder tree
 * and its check boxes, a selected folder's list, the category buttons, the message view and the
 * saved attachment. The reader test instead writes the XML straight to disk and drives
 * OlmParsing.ConversionWorker without a form, reading an email, a contact and an appointment back
 * as MapiMessage items. Controls are fetched by field name through Get. After selecting a folder,
 * a test waits on a condition through Pump. Every test that opens a form closes it at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Aspose.Email.Mapi;
using NormeVo;
using Xunit;
using static Security.Tests.TestArchive;

namespace Security.Tests
{
    public class ArchiveTests
    {
        [Fact]
        public void OpeningAnArchiveFillsTheTreeAndAFolderListsItsItems()
        {
            // Messages is cleared first, so the equality below counts only what opening this
            // archive reports: exactly one message, the success text.
            Messages.Clear();
            Form1 form = Open(Build(StandardItems()));
            Assert.Equal(new[] { "Successfully operation completed" }, Messages);
            // All four folders of the standard items must start checked once the archive is open.
            foreach (string folder in new[] { "Inbox", "Sent Items", "Contacts", "Calendar" })
            {
                Assert.True(Node(form, folder).Checked);
            }
            Tree(form).SelectedNode = Node(form, "Inbox");
            var list = (BrightIdeasSoftware.ObjectListView)Get(form, "messageListView");
            // The condition needs both rows and an enabled tree, so the rows are read only after
            // both hold.
            Pump(() => list.Items.Count > 0 && Tree(form).Enabled);
            // Inbox holds one message here. The columns are sender, delivery time and subject.
            ListViewItem row = Assert.Single(list.Items.Cast<ListViewItem>());
            Assert.Contains("alice@example.com", row.SubItems[0].Text);
            // The expected text comes from DateTime.ToString() in the current culture, so the list
            // must format the delivery time the same way.
            Assert.Equal(new DateTime(2024, 3, 5, 9, 30, 0).ToString(), row.SubItems[1].Text);
            Assert.Equal("Quarterly report", row.SubItems[2].Text);
            form.Close();
        }

        [Fact]
        public void OpeningAFileThatIsNoArchiveReportsTheErrorAndNoSuccess()
        {
            // A plain text file with an .olm name must give exactly one reported message, and that
            // message must not be the success text.
            string olmPath = Path.Combine(NewFolder(), "Broken.olm");
            File.WriteAllText(olmPath, "not an archive");
            Messages.Clear();
            Form1 form = Open(olmPath);
            Assert.NotEqual("Successfully operation completed", Assert.Single(Messages));
            form.Close();
        }

        [Fact]
        public void AFolderListsItsItemsPastAnUnreadableOneAndAnOldAttachmentSubfolder()
        {
            Form1 form = Open(Build(ItemsAfterAnUnreadableOne()));
            // An "old" directory under Winmail in the extraction path exists before the folder is
            // listed, so listing must go on past it.
            Directory.CreateDirectory(Path.Combine((string)Get(form, "extractionPath"), "Winmail", "old"));
            var list = (BrightIdeasSoftware.ObjectListView)Get(form, "messageListView");
            Tree(form).SelectedNode = Node(form, "Inbox");
            Pump(() => list.Items.Count > 0 && Tree(form).Enabled);
            // This is checked apart from the Pump condition, so a listing that never re-enables
            // the tree fails here rather than passing silently.
            Assert.True(Tree(form).Enabled);
            Assert.Equal("Quarterly report", Assert.Single(list.Items.Cast<ListViewItem>()).SubItems[2].Text);
            form.Close();
        }

        [Fact]
        public void ASecondFolderListsOnlyItsOwnItems()
        {
            Form1 form = Open(Build(StandardItems()));
            var list = (BrightIdeasSoftware.ObjectListView)Get(form, "messageListView");
            Tree(form).SelectedNode = Node(form, "Inbox");
            Pump(() => list.Items.Count > 0 && Tree(form).Enabled);
            Tree(form).SelectedNode = Node(form, "Sent Items");
            // The wait looks for the Sent Items subject because a bare row count could already be
            // met by the Inbox rows from the first selection.
            Pump(() => list.Items.Cast<ListViewItem>().Any(row => row.SubItems[2].Text == "Sent note 2") && Tree(form).Enabled);
            // Single then proves that no Inbox row was kept beside the new one.
            ListViewItem only = Assert.Single(list.Items.Cast<ListViewItem>());
            Assert.Equal("Sent note 2", only.SubItems[2].Text);
            form.Close();
        }

        [Fact]
        public void CheckingAFolderSetsItsSubfolders()
        {
            Form1 form = Open(Build(StandardItems()));
            // TreeNodeCollection.Find matches node Name keys, here "Local\\", searching all
            // levels. Unchecking it must clear children deep down, such as the attachment folder
            // node, and checking it again must set them back.
            TreeNode local = Tree(form).Nodes.Find("Local\\", true).First();
            local.Checked = false;
            Assert.False(Node(form, "Inbox").Checked);
            Assert.False(Node(form, "com.microsoft.__Attachments\\message_00001").Checked);
            local.Checked = true;
            Assert.True(Node(form, "Sent Items").Checked);
            form.Close();
        }

        [Theory]
        [InlineData(1, "Contacts", "Calendar")]
        [InlineData(2, "Calendar", "Contacts")]
        public void CategoryButtonKeepsOnlyItsFolders(int button, string kept, string left)
        {
            Form1 form = Open(Build(StandardItems()));
            // Button 1 must keep Contacts and button 2 Calendar. In both cases Inbox and the other
            // category must be gone from beneath the first root node.
            StartTests.ClickBarButton((OutlookStyleControls.OutlookBar)Get(form, "outlookBar"), button);
            List<string> names = new List<string>();
            // walk starts as null so that the lambda can call itself. It gathers node texts
            // depth-first from the first root's children.
            Action<TreeNodeCollection> walk = null;
            walk = nodes =>
            {
                foreach (TreeNode node in nodes)
                {
                    names.Add(node.Text);
                    walk(node.Nodes);
                }
            };
            walk(Tree(form).Nodes[0].Nodes);
            Assert.Contains(kept, names);
            Assert.DoesNotContain("Inbox", names);
            Assert.DoesNotContain(left, names);
            form.Close();
        }

        [Fact]
        public void ReaderReadsEmailContactAndAppointment()
        {
            string folder = NewFolder();
            // Each key becomes a path under the new folder, so the files sit as they would after
            // extraction. PrepareTempPath then points the reader at that folder.
            foreach (var item in StandardItems())
            {
                string path = Path.Combine(folder, item.Key);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, item.Value);
            }
            var reader = new OlmParsing.ConversionWorker();
            reader.PrepareTempPath(folder);

            // An empty default entry is passed together with the Windows-style path of the item to
            // read.
            MapiMessage email = reader.ReadMessage(default(SevenZip.ArchiveFileInfo), "Local\\Inbox\\message_00001.xml");
            Assert.Equal("IPM.Note", email.MessageClass);
            Assert.Equal("Alice Smith", email.SenderName);
            Assert.Equal(new DateTime(2024, 3, 5, 9, 30, 0), email.DeliveryTime);
            Assert.Equal(BodyContentType.PlainText, email.BodyType);
            // Recipients are compared in order as address/type pairs: bob as To, carol as CC.
            Assert.Equal(new[] { "bob@example.com/MAPI_TO", "carol@example.com/MAPI_CC" },
                email.Recipients.Select(r => r.EmailAddress + "/" + r.RecipientType));
            MapiAttachment attachment = Assert.Single(email.Attachments);
            Assert.Equal("report.txt", attachment.FileName);
            // The attachment's bytes are decoded as UTF-8 to compare them with the written text.
            Assert.Equal("Revenue: 42", System.Text.Encoding.UTF8.GetString(attachment.BinaryData));

            MapiMessage contactMessage = reader.ReadMessage(default(SevenZip.ArchiveFileInfo), "Local\\Contacts\\contact_00001.xml");
            Assert.Equal("IPM.Contact", contactMessage.MessageClass);
            // ToMapiMessageItem gives the typed item; the cast throws if the message class were
            // not a contact.
            MapiContact contact = (MapiContact)contactMessage.ToMapiMessageItem();
            Assert.Equal("Dana Brown", contact.NameInfo.DisplayName);
            Assert.Equal("Brown Ltd", contact.ProfessionalInfo.CompanyName);
            Assert.Equal("dana@example.com", contact.ElectronicAddresses.Email1.EmailAddress);
            Assert.Equal("Springfield", contact.PhysicalAddresses.HomeAddress.City);

            MapiMessage eventMessage = reader.ReadMessage(default(SevenZip.ArchiveFileInfo), "Local\\Calendar\\event_00001.xml");
            Assert.Equal("IPM.Appointment", eventMessage.MessageClass);
            MapiCalendar calendar = (MapiCalendar)eventMessage.ToMapiMessageItem();
            Assert.Equal(new DateTime(2024, 3, 7, 15, 0, 0), calendar.EndDate);
            Assert.Equal("Room 4", calendar.Location);
        }

        [Fact]
        public void SelectingAMessageShowsItAndSavesItsAttachment()
        {
            Form1 form = Open(Build(StandardItems()));
            Tree(form).SelectedNode = Node(form, "Inbox");
            var list = (BrightIdeasSoftware.ObjectListView)Get(form, "messageListView");
            Pump(() => list.Items.Count > 0 && Tree(form).Enabled);
            // No Pump follows, so the view text, the file list and the saved attachment must all
            // be in place as soon as the row is selected.
            list.Items[0].Selected = true;
            string shown = ((TextBox)Get(form, "mailViewBox")).Text;
            Assert.Contains("Alice Smith <alice@example.com>", shown);
            Assert.Contains("Quarterly report", shown);
            Assert.Contains("Please find the report attached.", shown);
            ListViewItem file = Assert.Single(((ListView)Get(form, "fileListView")).Items.Cast<ListViewItem>());
            Assert.Equal("report.txt", file.Text);
            // The attachment is expected under Winmail in the form's extraction path, with its
            // original file name.
            string saved = Path.Combine((string)Get(form, "extractionPath"), "Winmail", "report.txt");
            Assert.Equal("Revenue: 42", File.ReadAllText(saved));
            form.Close();
        }
    }
}

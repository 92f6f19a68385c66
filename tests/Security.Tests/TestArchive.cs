using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using NormeVo;
using SharpCompress.Common;
using SharpCompress.Writers;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Security.Tests
{
    /// <summary>
    /// Builds small archives of the Outlook for Mac shape, starts the main window as the program
    /// does, and reaches the forms' private members as their event handlers do.
    /// </summary>
    internal static class TestArchive
    {
        public const string Email = @"<emails><email>
<OPFMessageCopySubject>Quarterly report</OPFMessageCopySubject>
<OPFMessageCopySentTime>2024-03-05T09:00:00</OPFMessageCopySentTime>
<OPFMessageCopyReceivedTime>2024-03-05T09:30:00</OPFMessageCopyReceivedTime>
<OPFMessageCopyBody>Please find the report attached.</OPFMessageCopyBody>
<OPFMessageCopySenderAddress><emailAddress OPFContactEmailAddressAddress=""alice@example.com"" OPFContactEmailAddressName=""Alice Smith""/></OPFMessageCopySenderAddress>
<OPFMessageCopyToAddresses><emailAddress OPFContactEmailAddressAddress=""bob@example.com"" OPFContactEmailAddressName=""Bob Jones""/></OPFMessageCopyToAddresses>
<OPFMessageCopyCCAddresses><emailAddress OPFContactEmailAddressAddress=""carol@example.com"" OPFContactEmailAddressName=""Carol White""/></OPFMessageCopyCCAddresses>
<OPFMessageCopyAttachmentList><messageAttachment OPFAttachmentName=""report.txt"" OPFAttachmentContentType=""text/plain"" OPFAttachmentURL=""Local/com.microsoft.__Attachments/message_00001/report.txt""/></OPFMessageCopyAttachmentList>
</email></emails>";

        public const string Contact = @"<contacts><contact>
<OPFContactCopyDisplayName>Dana Brown</OPFContactCopyDisplayName>
<OPFContactCopyFirstName>Dana</OPFContactCopyFirstName>
<OPFContactCopyLastName>Brown</OPFContactCopyLastName>
<OPFContactCopyBusinessCompany>Brown Ltd</OPFContactCopyBusinessCompany>
<OPFContactCopyCellPhone>+1 555 0100</OPFContactCopyCellPhone>
<OPFContactCopyHomeCity>Springfield</OPFContactCopyHomeCity>
<OPFContactCopyEmailAddressList><contactEmailAddress OPFContactEmailAddressAddress=""dana@example.com"" OPFContactEmailAddressName=""Dana Brown"" OPFContactEmailAddressType=""0""/></OPFContactCopyEmailAddressList>
</contact></contacts>";

        public const string Appointment = @"<appointments><appointment>
<OPFCalendarEventCopySummary>Planning meeting</OPFCalendarEventCopySummary>
<OPFCalendarEventCopyStartTime>2024-03-07T14:00:00</OPFCalendarEventCopyStartTime>
<OPFCalendarEventCopyEndTime>2024-03-07T15:00:00</OPFCalendarEventCopyEndTime>
<OPFCalendarEventCopyLocation>Room 4</OPFCalendarEventCopyLocation>
<OPFCalendarEventCopyDescriptionPlain>Agenda to follow.</OPFCalendarEventCopyDescriptionPlain>
</appointment></appointments>";

        public static string SentEmail(int n, string date)
        {
            return Email.Replace("Quarterly report", "Sent note " + n).Replace("2024-03-05T09:30:00", date)
                .Replace("<OPFMessageCopyAttachmentList><messageAttachment OPFAttachmentName=\"report.txt\" OPFAttachmentContentType=\"text/plain\" OPFAttachmentURL=\"Local/com.microsoft.__Attachments/message_00001/report.txt\"/></OPFMessageCopyAttachmentList>", "");
        }

        /// <summary>
        /// The standard archive: an email with an attachment in Inbox, one in Sent Items, a contact
        /// and an appointment.
        /// </summary>
        public static Dictionary<string, string> StandardItems()
        {
            return new Dictionary<string, string>
            {
                { "Local/Inbox/message_00001.xml", Email },
                { "Local/com.microsoft.__Attachments/message_00001/report.txt", "Revenue: 42" },
                { "Local/Sent Items/message_00002.xml", SentEmail(2, "2023-01-10T08:00:00") },
                { "Local/Contacts/contact_00001.xml", Contact },
                { "Local/Calendar/event_00001.xml", Appointment },
            };
        }

        /// <summary>
        /// The standard items behind an Inbox item whose XML cannot be read.
        /// </summary>
        public static Dictionary<string, string> ItemsAfterAnUnreadableOne()
        {
            Dictionary<string, string> items = new Dictionary<string, string> { { "Local/Inbox/message_00000.xml", "<emails><email>" } };
            foreach (var item in StandardItems())
            {
                items.Add(item.Key, item.Value);
            }
            return items;
        }

        public static string NewFolder()
        {
            string path = Path.Combine(Path.GetTempPath(), "security-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Writes the items into a tar, and the .olm as the gzip of that tar, its member named Archive.tar.
        /// </summary>
        public static string Build(Dictionary<string, string> items)
        {
            MemoryStream inner = new MemoryStream();
            using (IWriter writer = WriterFactory.Open(inner, ArchiveType.Tar, new WriterOptions(CompressionType.None)))
            {
                foreach (var item in items)
                {
                    writer.Write(item.Key, new MemoryStream(Encoding.UTF8.GetBytes(item.Value)), DateTime.Now);
                }
            }
            string olmPath = Path.Combine(NewFolder(), "Archive.olm");
            using (FileStream file = File.Create(olmPath))
            using (IWriter writer = WriterFactory.Open(file, ArchiveType.GZip, new WriterOptions(CompressionType.GZip)))
            {
                writer.Write("Archive.tar", new MemoryStream(inner.ToArray()), DateTime.Now);
            }
            return olmPath;
        }

        public static object Get(object target, string name)
        {
            return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }

        public static void Set(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        public static object Call(object target, string name, params object[] args)
        {
            Type type = target as Type ?? target.GetType();
            MethodInfo method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            try
            {
                return method.Invoke(target is Type ? null : target, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>
        /// Runs the window's messages until the condition holds or ten seconds pass.
        /// </summary>
        public static void Pump(Func<bool> until)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!until() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        /// <summary>
        /// What the modal-dialog handler does with a SaveData dialog before it closes it.
        /// </summary>
        public static Action<SaveData> OnSaveData;

        /// <summary>
        /// The text of each message box the handler closed.
        /// </summary>
        public static List<string> Messages = new List<string>();

        /// <summary>
        /// A timer that answers the modal dialogs as a user would: Continue on the evaluation
        /// dialog, OnSaveData on the conversion dialog, and closes any message box.
        /// </summary>
        private static void AnswerDialogs(object sender, EventArgs e)
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (!form.Modal || !form.Visible)
                {
                    continue;
                }
                if (form is EvaluationsDlg)
                {
                    ((Button)Get(form, "buttonContinue")).PerformClick();
                }
                else if (form is SaveData)
                {
                    // The dialog's work runs after this tick, so that a timer answers the message
                    // boxes it shows: a timer does not tick again while its own tick runs.
                    Action<SaveData> action = OnSaveData;
                    OnSaveData = null;
                    if (action != null)
                    {
                        form.BeginInvoke((MethodInvoker)delegate
                        {
                            try
                            {
                                action((SaveData)form);
                            }
                            finally
                            {
                                form.Close();
                            }
                        });
                    }
                }
                else
                {
                    if (form.GetType().Name == "MessageBoxForm")
                    {
                        Messages.Add((string)Get(form, "msgbox_text"));
                    }
                    form.Close();
                }
            }
        }

        /// <summary>
        /// Starts the main window as ApplicationHost.Main does; its Load opens the evaluation
        /// dialog, which is answered with Continue.
        /// </summary>
        public static Form1 Start()
        {
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += AnswerDialogs;
            timer.Start();
            Form1 form = new Form1();
            form.Show();
            Pump(() => !Application.OpenForms.OfType<EvaluationsDlg>().Any());
            return form;
        }

        /// <summary>
        /// Opens an archive as BrowseArchive does once a file is chosen, then runs its worker.
        /// </summary>
        public static Form1 Open(string olmPath)
        {
            Form1 form = Start();
            string extractionPath = NewFolder();
            Set(form, "extractionPath", extractionPath);
            ((OlmParsing.ConversionWorker)Get(form, "olmReader")).PrepareTempPath(extractionPath);
            Set(form, "archivePath", olmPath);
            Set(form, "archiveFileName", Path.GetFileNameWithoutExtension(olmPath));
            Tree(form).Nodes.Clear();
            Tree(form).Nodes.Add(Path.GetFileNameWithoutExtension(olmPath));
            Call(form, "OnLoadArchiveWork", null, new DoWorkEventArgs(null));
            return form;
        }

        public static TreeView Tree(Form1 form)
        {
            return (TreeView)Get(form, "folderTree");
        }

        public static TreeNode Node(Form1 form, string text)
        {
            return Tree(form).Nodes.Find("Local\\" + text + "\\", true).First();
        }

        /// <summary>
        /// Presses Convert on the main window and, in the conversion dialog, picks the format,
        /// the output folder and the given settings, then runs LoadData as the dialog's worker
        /// does, and then the given check. Returns the output folder.
        /// </summary>
        public static string Convert(Form1 form, string format, Action<SaveData> settings = null, Action<SaveData> check = null)
        {
            string output = NewFolder();
            OnSaveData = dialog =>
            {
                Control radio = ((GroupBox)Get(dialog, "optionsGroup")).Controls.Cast<Control>().Single(control => control is RadioButton && control.Text == format);
                ((RadioButton)radio).Checked = true;
                Set(dialog, "outputFolderPath", output);
                if (settings != null)
                {
                    settings(dialog);
                }
                dialog.LoadData(null, new DoWorkEventArgs(null));
                if (check != null)
                {
                    check(dialog);
                }
            };
            Call(form, "OnConvertClick", null, EventArgs.Empty);
            Assert.Null(OnSaveData);
            return output;
        }

        public static string ReadAll(string folder, string pattern)
        {
            return string.Concat(Directory.GetFiles(folder, pattern, SearchOption.AllDirectories).Select(File.ReadAllText));
        }
    }
}

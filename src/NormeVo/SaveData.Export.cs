using Aspose.Email;
using Aspose.Email.Calendar;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Mbox;
using Domino;
using SevenZip;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace NormeVo
{
    public partial class SaveData : Form
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadData(object sender, DoWorkEventArgs doWorkEventArgs)
        {
            if (File.Exists(SourceOLMPath))
            {
                try
                {
                    int textFileSize1 = 1;

                    Invoke((MethodInvoker)delegate
                    {
                        cancelButton.Enabled = false;
                        optionsGroup.Enabled = false;
                        filterGroup.Enabled = false;
                        folderTree.Enabled = false;
                        textFileSize1 = Convert.ToInt32(formatCombo.Text);
                        loadingPanel.Visible = true;
                        loadingCircle.Active = true;
                    });

                    if (sourceFilePath == "PST (Outlook)")
                    {
                        CreatePST(getPSTPath(outputFolderPath), DestinationStoreName);

                        foreach (OLMFolderInfo folder in olmfolderInfo)
                        {
                            if (checkInclude(folder.TreeNode.FullPath))
                            {
                                try
                                {
                                    var folderpath = folder.FolderTreePath;

                                    AddFolder(folderpath, "");
                                    currentFolderInfo = GetFolderInfo(folderpath.ToString());

                                    try
                                    {
                                        Invoke((MethodInvoker)delegate
                                        {
                                            helpLink.Text = "Creating folder....";
                                            helpLink.Text = "Processing: " + folderpath + ".";
                                            helpLink.Refresh();
                                        });

                                        exportFileName = folder.FolderPath;

                                        List<ArchiveFileInfo> fileList = new List<ArchiveFileInfo>();

                                        fileList = processingFolder(exportFileName);

                                        var tempPath1 = tempPath + "\\TEMP";
                                        if (Directory.Exists(tempPath1))
                                        {
                                            try
                                            {
                                                DirectoryInfo dir = new DirectoryInfo(tempPath1);
                                                foreach (FileInfo file in dir.GetFiles())
                                                {
                                                    try
                                                    {
                                                        File.Delete(file.FullName);
                                                    }
                                                    catch
                                                    {

                                                    }
                                                }
                                            }
                                            catch
                                            {

                                            }
                                            Directory.Delete(tempPath1);
                                        }

                                        int i = 0;

                                        Invoke((MethodInvoker)delegate
                                        {
                                            conversionProgress.Maximum = fileList.Count + 2;
                                        });

                                        foreach (ArchiveFileInfo fi1 in fileList)
                                        {
                                            MapiMessage message;
                                            try
                                            {
                                                message = converterEngine.ReadMessage(fi1, fi1.FileName);
                                            }
                                            catch
                                            {
                                                continue;
                                            }

                                            if (SoftwareAs.ToLower() != "full")
                                            {
                                                if (i > 29)
                                                {
                                                    break;
                                                }
                                            }

                                            bool skipdatemsg = false;

                                            if (dateRangeCheck.Checked)
                                            {
                                                if (checkMessageDateBetweenDates(message.DeliveryTime, dateTimePicker1.Value, fromPicker.Value))
                                                {
                                                    skipdatemsg = false;
                                                }
                                                else
                                                {
                                                    skipdatemsg = true;
                                                }
                                            }

                                            if (!skipdatemsg)
                                            {
                                                currentFolderInfo.AddMessage(message);
                                            }

                                            i++;

                                            Invoke((MethodInvoker)delegate
                                            {
                                                if (message.Subject != null)
                                                {
                                                    statusLabel.Text = "Currently processing... " + i + ". " + message.Subject.ToString() + ".";
                                                }
                                            });

                                            message = null;
                                        }
                                    }
                                    catch
                                    {

                                    }
                                }
                                catch
                                {

                                }
                            }
                        }
                    }

                    if (sourceFilePath == "Lotus Notes")
                    {
                        NotesSession session = new NotesSession() as NotesSession;
                        session.Initialize("");
                        NotesDbDirectory dbdirectory = null;
                        NotesDatabase db = null;
                        NotesDatabase db2 = null;
                        NotesDatabase db3 = null;
                        NotesDatabase db4 = null;

                        dbdirectory = session.GetDbDirectory(""); // Get the Domino data folder directory object

                        // Logic to connect to the person.nsf of the destination folder and create the contacts in the folder

                        #region Connecting to and creating destination people.nsf file

                        try
                        {
                            db = dbdirectory.OpenDatabase(@"mail\m1.ntf", true);
                        }
                        catch
                        {
                            try
                            {
                                db = dbdirectory.OpenDatabase(@"dodatnaStaraPosta\md0.ntf", true);
                            }
                            catch
                            {
                                try
                                {
                                    db = dbdirectory.OpenDatabase(@"mail\md0.ntf", true);
                                }
                                catch
                                {
                                    try
                                    {
                                        db = dbdirectory.OpenDatabase(@"mail\md.ntf", true);
                                    }
                                    catch
                                    {
                                        try
                                        {
                                            db = dbdirectory.OpenDatabase("mail/m1.ntf", true);
                                        }
                                        catch
                                        {
                                            try
                                            {
                                                db = dbdirectory.OpenDatabase(@"mail\md.nsf", true);
                                            }
                                            catch
                                            {
                                                try
                                                {
                                                    db = dbdirectory.OpenDatabase(@"mail\m0.ntf", true);
                                                }
                                                catch
                                                {
                                                    try
                                                    {
                                                        db = dbdirectory.OpenDatabase(@"dodatnaStaraPosta\md0.nsf", true);
                                                    }
                                                    catch
                                                    {
                                                        try
                                                        {
                                                            db = dbdirectory.OpenDatabase(@"dodatnaStaraPosta\md.nsf", true);
                                                        }
                                                        catch
                                                        {
                                                            throw new FileNotFoundException("Mail database cannot be found ");
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        try
                        {
                            AddressBooknsfdestinationPath = getNSFDestinationPath(outputFolderPath, true);
                            db4 = dbdirectory.OpenDatabase(@"Mail\internet.nsf", true);
                            db3 = db4.CreateFromTemplate("", AddressBooknsfdestinationPath, true, 0);
                            db3.Title = @"Exported Items";
                            db3.GrantAccess("OU=", ACLLEVEL.ACLLEVEL_READER);

                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message, ProductInfo.pd_title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }

                        #endregion

                        #region Connecting to and creating destination mail.nsf file

                        nsfdestinationPath = getNSFDestinationPath(outputFolderPath, false);

                        db2 = db.CreateFromTemplate("", nsfdestinationPath, true, 0);

                        db2.Title = @"Exported Items";
                        
                        db2.GrantAccess("OU=", ACLLEVEL.ACLLEVEL_READER);

                        #endregion

                        // END Connecting to and creating destination mail.nsf file

                        foreach (OLMFolderInfo folder in olmfolderInfo)
                        {

                            if (checkInclude(folder.TreeNode.FullPath))
                            {
                                try
                                {
                                    var folderpath = folder.FolderTreePath;

                                    var newfolderpath = folderPathConvert(folderpath.ToString());

                                    if (newfolderpath.Substring(0, 1) == @"\")
                                    {
                                        newfolderpath = newfolderpath.Substring(1);
                                    }

                                    db2.EnableFolder(newfolderpath);

                                    try
                                    {
                                        Invoke((MethodInvoker)delegate
                                        {
                                            helpLink.Text = "Creating folder....";
                                            helpLink.Text = "Processing: " + folderpath + ".";
                                            helpLink.Refresh();
                                        });

                                        exportFileName = folder.FolderPath;

                                        List<ArchiveFileInfo> fileList = new List<ArchiveFileInfo>();

                                        fileList = processingFolder(exportFileName);

                                        var tempPath1 = tempPath + "\\TEMP";
                                        if (Directory.Exists(tempPath1))
                                        {
                                            try
                                            {
                                                DirectoryInfo dir = new DirectoryInfo(tempPath1);
                                                foreach (FileInfo file in dir.GetFiles())
                                                {
                                                    try
                                                    {
                                                        File.Delete(file.FullName);
                                                    }
                                                    catch
                                                    {

                                                    }
                                                }
                                            }
                                            catch
                                            {

                                            }
                                            Directory.Delete(tempPath1);
                                        }

                                        int i = 0;

                                        Invoke((MethodInvoker)delegate
                                        {
                                            conversionProgress.Maximum = fileList.Count + 2;
                                        });

                                        foreach (ArchiveFileInfo fi1 in fileList)
                                        {
                                            MapiMessage message;
                                            try
                                            {
                                                message = converterEngine.ReadMessage(fi1, fi1.FileName);
                                            }
                                            catch
                                            {
                                                continue;
                                            }

                                            if (SoftwareAs.ToLower() != "full")
                                            {
                                                if (i > 29)
                                                {
                                                    break;
                                                }
                                            }

                                            bool skipdatemsg = false;

                                            if (dateRangeCheck.Checked)
                                            {
                                                if (checkMessageDateBetweenDates(message.DeliveryTime, dateTimePicker1.Value, fromPicker.Value))
                                                {
                                                    skipdatemsg = false;
                                                }
                                                else
                                                {
                                                    skipdatemsg = true;
                                                }
                                            }

                                            if (!skipdatemsg)
                                            {
                                                if (message.MessageClass.ToLower().Contains("contact") || message.MessageClass.ToLower().Contains("appointment") || message.MessageClass.ToLower().Contains(StringTable.LocalizedText.GetString(43594)))
                                                {
                                                    var body = "";
                                                    var bodyContentType = "";

                                                    if (message.BodyType == BodyContentType.Html)
                                                    {
                                                        bodyContentType = "text/html; charset=\"UTF-8\"";
                                                        body = message.BodyHtml;
                                                    }
                                                    else if (message.BodyType == BodyContentType.PlainText)
                                                    {
                                                        bodyContentType = "text/plain; charset=\"us-ascii\"";
                                                        body = message.Body;
                                                    }
                                                    else
                                                    {
                                                        bodyContentType = "text/rtf; charset=\"UTF-8\"";
                                                        body = message.BodyRtf;
                                                    }

                                                    if (message.MessageClass.ToLower().Contains("contact"))
                                                    {
                                                        try
                                                        {
                                                            MapiContact mc = new MapiContact();

                                                            mc = (MapiContact)message.ToMapiMessageItem();

                                                            NotesStream stream = session.CreateStream();
                                                            NotesDocument doc = db3.CreateDocument() as NotesDocument;
                                                            doc.ReplaceItemValue("Form", "Person");
                                                            doc.ReplaceItemValue("Type", "Person");
                                                            NotesMIMEEntity mimeBody = (NotesMIMEEntity)doc.CreateMIMEEntity("Body");

                                                            stream.WriteText(body, EOL_TYPE.EOL_PLATFORM);

                                                            MIME_ENCODING contactEnc = default(MIME_ENCODING);

                                                            if (bodyContentType == "text/html; charset=\"UTF-8\"")
                                                            {
                                                                mimeBody.SetContentFromText(stream, bodyContentType, contactEnc);
                                                                session.ConvertMime = true;
                                                            }
                                                            else
                                                            {
                                                                mimeBody.SetContentFromText(stream, bodyContentType, MIME_ENCODING.ENC_NONE);
                                                            }

                                                            stream.Close();


                                                            doc.ReplaceItemValue("Creationdate", message.DeliveryTime);
                                                            doc.ReplaceItemValue("x500DN", mc.NameInfo.Nickname);
                                                            doc.ReplaceItemValue("Company", mc.ProfessionalInfo.CompanyName);
                                                            doc.ReplaceItemValue("JobTitle", mc.ProfessionalInfo.Title);
                                                            doc.ReplaceItemValue("OrgUnit1", mc.ProfessionalInfo.DepartmentName);
                                                            doc.ReplaceItemValue("Location", mc.ProfessionalInfo.OfficeLocation);
                                                            doc.ReplaceItemValue("Comment", mc.Body);
                                                            doc.ReplaceItemValue("AdminAssistant", mc.ProfessionalInfo.Assistant);
                                                            doc.ReplaceItemValue("Manager", mc.ProfessionalInfo.ManagerName);
                                                            doc.ReplaceItemValue("Spouse", mc.PersonalInfo.SpouseName);
                                                            doc.ReplaceItemValue("Children", mc.PersonalInfo.Children);
                                                            doc.ReplaceItemValue("OfficePhoneNumber", mc.Telephones.BusinessTelephoneNumber);
                                                            doc.ReplaceItemValue("OfficeFAXPhoneNumber", mc.ElectronicAddresses.BusinessFax.FaxNumber);
                                                            doc.ReplaceItemValue("CarPhoneNumber", mc.Telephones.CarTelephoneNumber);
                                                            doc.ReplaceItemValue("CompanyPhoneNumber", mc.Telephones.CompanyMainTelephoneNumber);
                                                            doc.ReplaceItemValue("Phonenumber1", mc.Telephones.DefaultTelephoneNumber);
                                                            doc.ReplaceItemValue("HomeFaxPhoneNumber", mc.ElectronicAddresses.HomeFax.FaxNumber);
                                                            doc.ReplaceItemValue("HomeWebPage", mc.PersonalInfo.PersonalHomePage);
                                                            doc.ReplaceItemValue("OfficeZIP", mc.PhysicalAddresses.WorkAddress.PostalCode);
                                                            doc.ReplaceItemValue("OfficeCountry", mc.PhysicalAddresses.WorkAddress.Country);
                                                            doc.ReplaceItemValue("HomeZIP", mc.PhysicalAddresses.HomeAddress.PostalCode);
                                                            doc.ReplaceItemValue("HomeState", mc.PhysicalAddresses.HomeAddress.StateOrProvince);
                                                            doc.ReplaceItemValue("HomeCountry", mc.PhysicalAddresses.HomeAddress.Country);
                                                            doc.ReplaceItemValue("FirstName", mc.NameInfo.GivenName);
                                                            doc.ReplaceItemValue("OfficeState", mc.PhysicalAddresses.WorkAddress.StateOrProvince);
                                                            doc.ReplaceItemValue("FullName", mc.NameInfo.DisplayName);
                                                            doc.ReplaceItemValue("MiddleInitial", mc.NameInfo.Initials);
                                                            doc.ReplaceItemValue("LastName", mc.NameInfo.Surname);
                                                            doc.ReplaceItemValue("OfficeStreetAddress", mc.PhysicalAddresses.WorkAddress.Street);
                                                            doc.ReplaceItemValue("OfficeCity", mc.PhysicalAddresses.WorkAddress.City);
                                                            doc.ReplaceItemValue("OfficeStateOrProvince", mc.PhysicalAddresses.WorkAddress.StateOrProvince);
                                                            doc.ReplaceItemValue("HomeStreetAddress", mc.PhysicalAddresses.HomeAddress.Street);
                                                            doc.ReplaceItemValue("HomeCity", mc.PhysicalAddresses.HomeAddress.City);
                                                            doc.ReplaceItemValue("HomeStateOrProvince", mc.PhysicalAddresses.HomeAddress.StateOrProvince);
                                                            doc.ReplaceItemValue("FullName_U", mc.NameInfo.GivenName);
                                                            doc.ReplaceItemValue("MiddleInitial_U", mc.NameInfo.MiddleName);
                                                            doc.ReplaceItemValue("LastName_U", mc.NameInfo.Surname);

                                                            if (mc.ElectronicAddresses.Email1.EmailAddress != "")
                                                            {
                                                                doc.ReplaceItemValue("EmailAddress", mc.ElectronicAddresses.Email1.EmailAddress);
                                                            }
                                                            else if (mc.ElectronicAddresses.Email2.EmailAddress != "")
                                                            {
                                                                doc.ReplaceItemValue("EmailAddress", mc.ElectronicAddresses.Email2.EmailAddress);
                                                            }
                                                            else
                                                            {
                                                                doc.ReplaceItemValue("EmailAddress", mc.ElectronicAddresses.Email3.EmailAddress);
                                                            }

                                                            doc.ReplaceItemValue("Subject", mc.NameInfo.DisplayName);
                                                            doc.ReplaceItemValue("WebSite", mc.PersonalInfo.PersonalHomePage);
                                                            doc.ReplaceItemValue("Profession", mc.ProfessionalInfo.OfficeLocation);


                                                            doc.Save(true, true, false);
                                                            doc.PutInFolder(newfolderpath, true);

                                                        }
                                                        catch
                                                        {

                                                        }
                                                    }
                                                    else if (message.MessageClass.ToLower().Contains("appointment"))
                                                    {
                                                        try
                                                        {
                                                            MapiCalendar message1 = (MapiCalendar)message.ToMapiMessageItem();
                                                            NotesDocument doc = db2.CreateDocument() as NotesDocument;
                                                            doc.ReplaceItemValue("Form", "Appointment");

                                                            try
                                                            {
                                                                doc.ReplaceItemValue("FolderName", "Calendar");
                                                                doc.ReplaceItemValue("Type", "Person");

                                                            }
                                                            catch
                                                            {

                                                            }

                                                            try
                                                            {
                                                                DateTime start_date = Convert.ToDateTime(message1.StartDate);
                                                                doc.ReplaceItemValue("StartDate", start_date);
                                                                doc.ReplaceItemValue("StartDateTime", start_date);
                                                                doc.ReplaceItemValue("PostedStartDate", start_date);
                                                            }
                                                            catch
                                                            {

                                                            }

                                                            try
                                                            {
                                                                DateTime end_date = Convert.ToDateTime(message1.EndDate);
                                                                doc.ReplaceItemValue("EndDate", end_date);
                                                            }
                                                            catch
                                                            {

                                                            }

                                                            try
                                                            {
                                                                doc.ReplaceItemValue("Subject", message1.Subject);

                                                            }
                                                            catch
                                                            {

                                                            }
                                                            try
                                                            {
                                                                doc.ReplaceItemValue("Location", message1.Location);
                                                            }
                                                            catch
                                                            {

                                                            }

                                                            try
                                                            {
                                                                string invitees = "";
                                                                string required = "";
                                                                string optional = "";

                                                                foreach (MapiRecipient rec in message.Recipients)
                                                                {
                                                                    if (rec.RecipientType == MapiRecipientType.MAPI_TO)
                                                                    {
                                                                        invitees = invitees + rec.DisplayName + " <" + rec.EmailAddress + ">;";
                                                                    }

                                                                    if (rec.RecipientType == MapiRecipientType.MAPI_CC)
                                                                    {
                                                                        required = required + rec.DisplayName + " <" + rec.EmailAddress + ">;";
                                                                    }

                                                                    if (rec.RecipientType == MapiRecipientType.MAPI_BCC)
                                                                    {
                                                                        optional = optional + rec.DisplayName + " <" + rec.EmailAddress + ">;";
                                                                    }
                                                                }

                                                                doc.ReplaceItemValue("Body", message1.Body);
                                                                doc.ReplaceItemValue("To", invitees);
                                                                doc.ReplaceItemValue("From", message.SenderEmailAddress);
                                                                doc.ReplaceItemValue("Form", "Appointment");
                                                                doc.ReplaceItemValue("Location", message1.Location);
                                                                var user = session.UserName;
                                                                doc.ReplaceItemValue("FromUserOrGroup", "CN=");
                                                                doc.AppendItemValue("FromUserOrGroup", user);

                                                                doc.ReplaceItemValue("Location", message1.Location);
                                                            }
                                                            catch
                                                            {

                                                            }


                                                            doc.ComputeWithForm(true, false);
                                                            doc.Save(true, true, false);
                                                            doc.PutInFolder(newfolderpath, true);
                                                            doc = null;
                                                        }
                                                        catch
                                                        {

                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    var body = "";
                                                    var bodyContentType = "";

                                                    if (message.BodyType == BodyContentType.Html)
                                                    {
                                                        bodyContentType = "text/html; charset=\"UTF-8\"";
                                                        body = message.BodyHtml;
                                                    }
                                                    else if (message.BodyType == BodyContentType.PlainText)
                                                    {
                                                        bodyContentType = "text/plain; charset=\"us-ascii\"";
                                                        body = message.Body;
                                                    }
                                                    else
                                                    {
                                                        bodyContentType = "text/rtf; charset=\"UTF-8\"";
                                                        body = message.BodyRtf;
                                                    }

                                                    var senderNameAddress = message.SenderName;

                                                    if ((message.SenderEmailAddress != "") && (message.SenderEmailAddress != null))
                                                    {
                                                        senderNameAddress = message.SenderName + " <" + message.SenderEmailAddress + ">";
                                                    }

                                                    string r22 = "";
                                                    string r32 = "";
                                                    string r42 = "";

                                                    foreach (MapiRecipient rec in message.Recipients)
                                                    {
                                                        if (rec.RecipientType == MapiRecipientType.MAPI_TO)
                                                        {
                                                            r22 = r22 + rec.DisplayName + " <" + rec.EmailAddress + ">;";
                                                        }

                                                        if (rec.RecipientType == MapiRecipientType.MAPI_CC)
                                                        {
                                                            r32 = r32 + rec.DisplayName + " <" + rec.EmailAddress + ">;";
                                                        }

                                                        if (rec.RecipientType == MapiRecipientType.MAPI_BCC)
                                                        {
                                                            r42 = r42 + rec.DisplayName + " <" + rec.EmailAddress + ">;";
                                                        }
                                                    }

                                                    NotesStream stream = session.CreateStream();
                                                    NotesDocument doc = db2.CreateDocument() as NotesDocument;

                                                    doc.ReplaceItemValue("Form", "Memo");
                                                    NotesMIMEEntity mimemsgBoddy = doc.CreateMIMEEntity("Body");
                                                    NotesMIMEHeader mimemsg_Subject = mimemsgBoddy.CreateHeader("Subject");
                                                    mimemsg_Subject.SetHeaderVal(message.Subject);
                                                    NotesMIMEHeader mimemsg_HeaderTO = mimemsgBoddy.CreateHeader("To");
                                                    mimemsg_HeaderTO.SetHeaderVal(r22);
                                                    NotesMIMEHeader mimemsg_HeaderCC = mimemsgBoddy.CreateHeader("cc");
                                                    mimemsg_HeaderCC.SetHeaderVal(r32);
                                                    NotesMIMEHeader mimemsg_HeaderBCC = mimemsgBoddy.CreateHeader("bcc");
                                                    mimemsg_HeaderBCC.SetHeaderVal(r42);
                                                    NotesMIMEHeader mimemsg_HeaderFrom = mimemsgBoddy.CreateHeader("From");
                                                    mimemsg_HeaderFrom.SetHeaderVal(senderNameAddress);

                                                    doc.ReplaceItemValue("Creationdate", message.DeliveryTime);

                                                    stream.WriteText(body, EOL_TYPE.EOL_PLATFORM);

                                                    MIME_ENCODING messageEnc = default(MIME_ENCODING);

                                                    if (bodyContentType == "text/html; charset=\"UTF-8\"")
                                                    {
                                                        mimemsgBoddy.SetContentFromText(stream, bodyContentType, messageEnc);
                                                        session.ConvertMime = true;
                                                    }
                                                    else
                                                    {
                                                        mimemsgBoddy.SetContentFromText(stream, bodyContentType, MIME_ENCODING.ENC_NONE);
                                                    }

                                                    stream.Close();


                                                    if (message.Attachments.Count > 0)
                                                    {
                                                        NotesRichTextItem body1 = doc.CreateRichTextItem("ATTACHMENT");
                                                        foreach (var attachm in message.Attachments)
                                                        {
                                                            try
                                                            {
                                                                var pat = System.IO.Path.GetTempPath() + System.IO.Path.GetFileName(attachm.FileName);
                                                                ByteArrayToFile(pat, attachm.BinaryData);
                                                                body1.EmbedObject(EMBED_TYPE.EMBED_ATTACHMENT, "", pat, "ATTACHMENT");
                                                                File.Delete(pat);
                                                            }
                                                            catch
                                                            {

                                                            }
                                                        }

                                                    }

                                                    doc.Save(true, true, false);
                                                    doc.PutInFolder(newfolderpath, true);
                                                }
                                            }


                                            i++;

                                            Invoke((MethodInvoker)delegate
                                            {
                                                if (message.Subject != null)
                                                {
                                                    statusLabel.Text = "Currently processing... " + i + ". " + message.Subject.ToString() + ".";
                                                }
                                            });

                                            message = null;
                                        }

                                    }
                                    catch
                                    {

                                    }
                                }
                                catch
                                {

                                }
                            }
                        }
                    }

                    if (sourceFilePath == "EML (Individuals - Thunderbird and Windows Mail)" || sourceFilePath == "MSG (Individual - Outlook)" || sourceFilePath == "EMLX (Individuals - Apple Mail)" || sourceFilePath == "HTML (Individuals)" || sourceFilePath == "MHTML (Individuals - Outlook)" || sourceFilePath == "VCF (Individuals - Contacts)" || sourceFilePath == "ICS (Individuals - Calendar)")

                    {
                        foreach (OLMFolderInfo folder in olmfolderInfo)
                        {
                            
                            if (checkInclude(folder.TreeNode.FullPath))
                            {
                                try
                                {
                                    var folderpath = folder.FolderTreePath;

                                    var destin = outputFolderPath + @"\" + folderPathConvert(folderpath);

                                    Directory.CreateDirectory(destin);

                                    try
                                    {
                                        Invoke((MethodInvoker)delegate
                                        {
                                            helpLink.Text = "Creating folder....";
                                            helpLink.Text = "Processing: " + folderpath + ".";
                                            helpLink.Refresh();
                                        });

                                        exportFileName = folder.FolderPath;

                                        List<ArchiveFileInfo> fileList = new List<ArchiveFileInfo>();

                                        fileList = processingFolder(exportFileName);

                                        var tempPath1 = tempPath + "\\TEMP";
                                        if (Directory.Exists(tempPath1))
                                        {
                                            try
                                            {
                                                DirectoryInfo dir = new DirectoryInfo(tempPath1);
                                                foreach (FileInfo file in dir.GetFiles())
                                                {
                                                    try
                                                    {
                                                        File.Delete(file.FullName);
                                                    }
                                                    catch
                                                    {

                                                    }
                                                }
                                            }
                                            catch
                                            {

                                            }
                                            Directory.Delete(tempPath1);
                                        }

                                        int i = 0;

                                        Invoke((MethodInvoker)delegate
                                        {
                                            conversionProgress.Maximum = fileList.Count + 2;
                                        });

                                        foreach (ArchiveFileInfo fi1 in fileList)
                                        {
                                            MapiMessage message;
                                            try
                                            {
                                                message = converterEngine.ReadMessage(fi1, fi1.FileName);
                                            }
                                            catch
                                            {
                                                continue;
                                            }
                                            var subjfileName = Path.GetFileName(fi1.FileName);

                                            var subjfileExtension = Path.GetExtension(subjfileName);
                                            if (!string.IsNullOrEmpty(subjfileExtension))
                                            {
                                                subjfileName = subjfileName.Replace(subjfileExtension, "");
                                            }

                                            subjfileName = subjfileName.Replace(@"amp;", "");
                                            subjfileName = subjfileName.Replace(@" <", "");
                                            subjfileName = subjfileName.Replace(@">", "");
                                            subjfileName = subjfileName.Replace(@"amp;", "");
                                            subjfileName = subjfileName.Replace(@"?", "");
                                            subjfileName = subjfileName.Replace(@"\", "");
                                            subjfileName = subjfileName.Replace(@"/", "");
                                            subjfileName = subjfileName.Replace(@"|", "");
                                            subjfileName = subjfileName.Replace(@":", "");
                                            subjfileName = subjfileName.Replace(@"*.eml*", "");

                                            if (SoftwareAs.ToLower() != "full")
                                            {
                                                if (i > 29)
                                                {
                                                    break;
                                                }
                                            }

                                            bool skipdatemsg = false;

                                            if (dateRangeCheck.Checked)
                                            {
                                                if (checkMessageDateBetweenDates(message.DeliveryTime, dateTimePicker1.Value, fromPicker.Value))
                                                {
                                                    skipdatemsg = false;
                                                }
                                                else
                                                {
                                                    skipdatemsg = true;
                                                }
                                            }

                                            if (!skipdatemsg)
                                            {
                                                if (sourceFilePath == "EML (Individuals - Thunderbird and Windows Mail)")
                                                {

                                                    message.Save(destin + @"\" + subjfileName + StringTable.LocalizedText.GetString(14480) + i + ".eml", SaveOptions.DefaultEml);
                                                    i++;
                                                }
                                                else if (sourceFilePath == "MSG (Individual - Outlook)")
                                                {

                                                    message.Save(destin + @"\" + subjfileName + StringTable.LocalizedText.GetString(14480) + i + StringTable.LocalizedText.GetString(22352));
                                                    i++;
                                                }
                                                else if (sourceFilePath == "EMLX (Individuals - Apple Mail)")
                                                {
                                                    message.Save(destin + @"\" + subjfileName + StringTable.LocalizedText.GetString(14480) + i + StringTable.LocalizedText.GetString(22364), SaveOptions.CreateSaveOptions(MailMessageSaveType.EmlxFormat));
                                                    i++;
                                                }
                                                else if (sourceFilePath == "HTML (Individuals)")
                                                {
                                                    message.Save(destin + @"\" + subjfileName + StringTable.LocalizedText.GetString(14480) + i + StringTable.LocalizedText.GetString(22378), SaveOptions.CreateSaveOptions(MailMessageSaveType.HtmlFormat));
                                                    i++;
                                                }
                                                else if (sourceFilePath == "MHTML (Individuals - Outlook)")
                                                {
                                                    message.Save(destin + @"\" + subjfileName + StringTable.LocalizedText.GetString(14480) + i + StringTable.LocalizedText.GetString(22392), SaveOptions.CreateSaveOptions(MailMessageSaveType.MHtmlFormat));
                                                    i++;
                                                }
                                                else if (sourceFilePath == "VCF (Individuals - Contacts)")
                                                {
                                                    if (message.MessageClass.ToLower().Contains("contact"))
                                                    {
                                                        MapiContact message1 = (MapiContact)message.ToMapiMessageItem();
                                                        message1.Save(destin + @"\" + subjfileName + StringTable.LocalizedText.GetString(14480) + i + StringTable.LocalizedText.GetString(22408), ContactSaveFormat.VCard);
                                                    }
                                                    i++;
                                                }

                                                else if (sourceFilePath == "ICS (Individuals - Calendar)")
                                                {
                                                    if (message.MessageClass.ToLower().Contains("appointment"))
                                                    {
                                                        MapiCalendar message1 = (MapiCalendar)message.ToMapiMessageItem();
                                                        message1.Save(destin + @"\" + subjfileName + StringTable.LocalizedText.GetString(14480) + i + StringTable.LocalizedText.GetString(22420), AppointmentSaveFormat.Ics);
                                                    }
                                                    i++;
                                                }
                                            }

                                            Invoke((MethodInvoker)delegate
                                            {
                                                if (message.Subject != null)
                                                {
                                                    statusLabel.Text = "Currently processing... " + i + ". " + message.Subject.ToString() + ".";
                                                }
                                            });
                                        }
                                    }
                                    catch
                                    {

                                    }
                                    try
                                    {
                                        var files1 = Directory.GetFiles(destin, "*.eml*", SearchOption.AllDirectories).Length;
                                        if (files1 == 0)
                                        {
                                            if (Directory.Exists(destin))
                                            {
                                                Directory.Delete(destin);
                                            }
                                        }
                                    }
                                    catch
                                    {

                                    }
                                }
                                catch
                                {

                                }
                            }
                        }
                    }

                    if (sourceFilePath == "MBOX(.mbox) – Apple Mail")
                    {
                        string mboxdestination = outputFolderPath + @"\" + @"MBOX.mbox";

                        MboxrdStorageWriter w = null;

                        if (overwriteCheck.Checked)
                        {
                            w = new MboxrdStorageWriter(mboxdestination, false);
                        }

                        foreach (OLMFolderInfo folder in olmfolderInfo)
                        {
                            if (checkInclude(folder.TreeNode.FullPath))
                            {
                                try
                                {
                                    var folderpath = folder.FolderTreePath;
                                    var destin1 = outputFolderPath + @"\" + folderpath;
                                    System.IO.Directory.CreateDirectory(destin1);

                                    var fol = new DirectoryInfo(destin1).Name;

                                    mboxdestination = destin1 + @"\" + fol + @".mbox";

                                    if (!overwriteCheck.Checked)
                                    {
                                        w = new MboxrdStorageWriter(mboxdestination, false);
                                    }

                                    try
                                    {
                                        Invoke((MethodInvoker)delegate
                                        {
                                            helpLink.Text = "Creating folder....";
                                            helpLink.Text = "Processing: " + folderpath + ".";
                                            helpLink.Refresh();
                                        });

                                        exportFileName = folder.FolderPath;

                                        List<ArchiveFileInfo> fileList = new List<ArchiveFileInfo>();

                                        fileList = processingFolder(exportFileName);

                                        var tempPath1 = tempPath + "\\TEMP";
                                        if (Directory.Exists(tempPath1))
                                        {
                                            try
                                            {
                                                DirectoryInfo dir = new DirectoryInfo(tempPath1);
                                                foreach (FileInfo file in dir.GetFiles())
                                                {
                                                    try
                                                    {
                                                        File.Delete(file.FullName);
                                                    }
                                                    catch
                                                    {

                                                    }
                                                }
                                            }
                                            catch
                                            {

                                            }
                                            Directory.Delete(tempPath1);
                                        }

                                        int i = 0;

                                        Invoke((MethodInvoker)delegate
                                        {
                                            conversionProgress.Maximum = fileList.Count + 2;
                                        });

                                        foreach (ArchiveFileInfo fi1 in fileList)
                                        {
                                            MapiMessage message;
                                            try
                                            {
                                                message = converterEngine.ReadMessage(fi1, fi1.FileName);
                                            }
                                            catch
                                            {
                                                continue;
                                            }

                                            if (SoftwareAs.ToLower() != "full")
                                            {
                                                if (i > 29)
                                                {
                                                    break;
                                                }
                                            }

                                            try
                                            {
                                                bool skipdatemsg = false;

                                                if (dateRangeCheck.Checked)
                                                {
                                                    if (checkMessageDateBetweenDates(message.DeliveryTime, dateTimePicker1.Value, fromPicker.Value))
                                                    {
                                                        skipdatemsg = false;
                                                    }
                                                    else
                                                    {
                                                        skipdatemsg = true;
                                                    }
                                                }

                                                if (!skipdatemsg)
                                                {
                                                    var tempEMLpath = tempPath + @"\" + i + ".eml";
                                                    message.Save(tempEMLpath, SaveOptions.DefaultEml);


                                                    var msg = MailMessage.Load(tempEMLpath);
                                                    w.WriteMessage(msg);

                                                    File.Delete(tempEMLpath);
                                                }

                                                i++;

                                                Invoke((MethodInvoker)delegate
                                                {
                                                    if (message.Subject != null)
                                                    {
                                                        statusLabel.Text = "Currently processing... " + i + ". " + message.Subject.ToString() + ".";
                                                    }
                                                });
                                            }
                                            catch
                                            {

                                            }
                                        }
                                    }
                                    catch
                                    {

                                    }

                                    if (!overwriteCheck.Checked)
                                    {
                                        w.Dispose();
                                    }
                                }
                                catch
                                {

                                }
                            }
                        }

                        if (overwriteCheck.Checked)
                        {
                            w.Dispose();
                        }
                    }

                    Invoke((MethodInvoker)delegate
                    {
                        cancelButton.Enabled = true;
                        folderTree.Enabled = true;
                        filterGroup.Enabled = true;
                        optionsGroup.Enabled = true;
                        conversionProgress.Value = 0;
                        helpLink.Text = "";
                        loadingPanel.Visible = false;
                        loadingCircle.Active = false;
                        Process.Start(outputFolderPath);
                        statusLabel.Text = "Completed";
                        MessageBox.Show("Completed", ProductInfo.pd_title);
                    });

                    ReleaseStore();
                }
                catch (Exception ex)
                {
                    Invoke((MethodInvoker)delegate
                    {
                        cancelButton.Enabled = true;
                        folderTree.Enabled = true;
                        filterGroup.Enabled = true;
                        optionsGroup.Enabled = true;
                        loadingPanel.Visible = false;
                        loadingCircle.Active = false;
                        MessageBox.Show(ex.GetBaseException().Message, ProductInfo.pd_title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    });
                    ReleaseStore();
                }
            }
        }
    }
}

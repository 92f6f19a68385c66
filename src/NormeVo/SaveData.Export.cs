/*
 * Exports folders from the archive at SourceOLMPath into one of four kinds of output: a PST store,
 * a pair of local Lotus Notes databases, one file per message, or mbox files. LoadData takes the
 * selectedFormat string and walks olmfolderInfo. For each folder it checks checkInclude, lists the
 * folder's archive entries with processingFolder, clears the TEMP scratch folder, and reads each
 * entry through olmReader into a MapiMessage. Every branch applies the same per-folder item cap
 * when SoftwareAs is not "full", plus the same optional delivery-date filter, and then writes the
 * message in its own way. UI updates go through Invoke, and both the normal end and the outer
 * catch re-enable the controls and call ReleaseStore.
 */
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
        /// <summary>
        /// Runs the whole export in one pass. Its signature matches a BackgroundWorker DoWork
        /// handler, so control updates are marshalled through Invoke, which runs each delegate
        /// synchronously on the form's thread and re-raises its exception on the caller. The four
        /// format branches are separate if statements, but selectedFormat can equal at most one set
        /// of their literal strings, so at most one branch runs. A format that matches none still
        /// reaches the completion block. Anything escaping the inner catches lands in the outer
        /// catch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadData(object sender, DoWorkEventArgs doWorkEventArgs)
        {
            // When the source file is missing, the method returns at once: no control is disabled
            // and no completion or error dialog appears.
            if (File.Exists(SourceOLMPath))
            {
                try
                {
                    int fileSize = 1;

                    // Disables the cancel button, options, filters and folder tree and shows the
                    // loading spinner. They stay that way until the completion block or the outer
                    // catch re-enables them.
                    Invoke((MethodInvoker)delegate
                    {
                        cancelButton.Enabled = false;
                        optionsGroup.Enabled = false;
                        filterGroup.Enabled = false;
                        folderTree.Enabled = false;
                        // Convert.ToInt32 throws on text that is not an integer. Because Invoke
                        // re-raises that exception on the calling thread, such text ends the run
                        // in the outer catch before any output is created.
                        fileSize = Convert.ToInt32(fileSizeCombo.Text);
                        loadingPanel.Visible = true;
                        loadingCircle.Active = true;
                    });

                    if (selectedFormat == "PST (Outlook)")
                    {
                        // The PST is created once, before the folder loop, so every included
                        // folder lands in the same store. A failure here is not caught locally and
                        // ends the run in the outer catch.
                        CreatePST(getPSTPath(outputFolderPath), DestinationStoreName);

                        foreach (OLMFolderInfo folder in olmfolderInfo)
                        {
                            // checkInclude receives the tree node's full path. A folder for which
                            // it returns false is skipped before anything is created for it.
                            if (checkInclude(folder.TreeNode.FullPath))
                            {
                                try
                                {
                                    var folderpath = folder.FolderTreePath;

                                    // AddFolder runs before GetFolderInfo so the lookup can find
                                    // the folder just added. The result is kept in the
                                    // currentFolderInfo field, which the message loop writes into.
                                    // An exception from either call is swallowed by the per-folder
                                    // catch, and the loop moves on to the next folder.
                                    AddFolder(folderpath, "");
                                    currentFolderInfo = GetFolderInfo(folderpath);

                                    try
                                    {
                                        // Both assignments run inside one delegate, so only the
                                        // Processing text is ever visible. Refresh repaints the
                                        // label immediately rather than waiting for the next paint
                                        // cycle.
                                        Invoke((MethodInvoker)delegate
                                        {
                                            folderStatusLink.Text = "Creating folder....";
                                            folderStatusLink.Text = "Processing: " + folderpath + ".";
                                            folderStatusLink.Refresh();
                                        });

                                        // exportFileName is a shared field set from the folder's
                                        // FolderPath just before processingFolder reads it. The
                                        // returned list holds the archive entries that the loop
                                        // below reads as messages.
                                        exportFileName = folder.FolderPath;

                                        List<ArchiveFileInfo> fileList = processingFolder(exportFileName);

                                        // Empties and removes the TEMP scratch folder under
                                        // tempPath after the listing has been taken. Each file
                                        // delete swallows its own error, but Directory.Delete is
                                        // non-recursive and sits outside those catches. A file
                                        // that could not be deleted, or any subfolder, makes it
                                        // throw, and the per-folder catch then skips every message
                                        // of this folder.
                                        var tempFolder = tempPath + "\\TEMP";
                                        if (Directory.Exists(tempFolder))
                                        {
                                            try
                                            {
                                                DirectoryInfo dir = new DirectoryInfo(tempFolder);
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
                                            Directory.Delete(tempFolder);
                                        }

                                        // i counts the entries read successfully in this folder.
                                        // It restarts at zero for each folder, so the item cap
                                        // below applies to each folder separately rather than to
                                        // the whole run.
                                        int i = 0;

                                        Invoke((MethodInvoker)delegate
                                        {
                                            // The progress maximum is the entry count plus two;
                                            // with 40 entries it becomes 42.
                                            conversionProgress.Maximum = fileList.Count + 2;
                                        });

                                        foreach (ArchiveFileInfo entry in fileList)
                                        {
                                            MapiMessage message;
                                            try
                                            {
                                                // An entry that cannot be read as a message is
                                                // skipped with continue before i is incremented.
                                                // Unreadable entries therefore neither count toward
                                                // the cap nor show up in the status line.
                                                message = olmReader.ReadMessage(entry, entry.FileName);
                                            }
                                            catch
                                            {
                                                continue;
                                            }

                                            // Outside full mode the loop stops once i exceeds 29.
                                            // In this branch i rises for every message read,
                                            // filtered or not. With 50 readable entries, entries 0
                                            // to 29 are handled, the 31st is read and then ends
                                            // the loop, and the remaining entries of the folder
                                            // are not exported.
                                            if (SoftwareAs.ToLower() != "full")
                                            {
                                                if (i > 29)
                                                {
                                                    break;
                                                }
                                            }

                                            bool skipdatemsg = false;

                                            // With the date filter on, a message is kept only when
                                            // checkMessageDateBetweenDates returns true for its
                                            // DeliveryTime and the two picker values, passed in
                                            // the order shown. With the filter off, every message
                                            // read is kept.
                                            if (dateRangeCheck.Checked)
                                            {
                                                if (checkMessageDateBetweenDates(message.DeliveryTime, toPicker.Value, fromPicker.Value))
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
                                                // Adds the kept message to the folder looked up
                                                // above. A date-filtered message is not added but
                                                // still counts in i toward the cap.
                                                currentFolderInfo.AddMessage(message);
                                            }

                                            i++;

                                            // Invoke blocks until the delegate has run, so the
                                            // closure reads message before the next step sets it
                                            // to null. A message with a null Subject leaves the
                                            // previous status text in place.
                                            Invoke((MethodInvoker)delegate
                                            {
                                                if (message.Subject != null)
                                                {
                                                    statusLabel.Text = "Currently processing... " + i + ". " + message.Subject + ".";
                                                }
                                            });

                                            // Drops the loop's reference to the message before the
                                            // next entry is read.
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

                    // Creates two local Domino databases from templates: a mail database and an
                    // address book. Each folder's messages are then written into them as Notes
                    // documents. Contacts become Person documents in the address book,
                    // appointments become Appointment documents, and other items become Memo
                    // documents with a MIME body in the mail database.
                    if (selectedFormat == "Lotus Notes")
                    {
                        // The session is initialised before GetDbDirectory and any database call.
                        // An error here is not caught locally and ends the run in the outer catch.
                        NotesSession session = new NotesSession();
                        session.Initialize("");
                        NotesDatabase mailTemplate = null;
                        NotesDatabase mailDatabase = null;
                        NotesDatabase addressBook = null;
                        NotesDatabase addressBookTemplate = null;

                        NotesDbDirectory dbdirectory = session.GetDbDirectory(""); // Get the Domino data folder directory object

                        // Logic to connect to the person.nsf of the destination folder and create the contacts in the folder

                        #region Connecting to and creating destination people.nsf file

                        try
                        {
                            // Tries nine template paths in a fixed order and keeps the first one
                            // that opens; each failure falls through to the next nested catch.
                            // When all nine fail, a FileNotFoundException is thrown. That skips
                            // the whole Notes export and surfaces as the error dialog from the
                            // outer catch.
                            mailTemplate = dbdirectory.OpenDatabase(@"mail\m1.ntf", true);
                        }
                        catch
                        {
                            try
                            {
                                mailTemplate = dbdirectory.OpenDatabase(@"dodatnaStaraPosta\md0.ntf", true);
                            }
                            catch
                            {
                                try
                                {
                                    mailTemplate = dbdirectory.OpenDatabase(@"mail\md0.ntf", true);
                                }
                                catch
                                {
                                    try
                                    {
                                        mailTemplate = dbdirectory.OpenDatabase(@"mail\md.ntf", true);
                                    }
                                    catch
                                    {
                                        try
                                        {
                                            mailTemplate = dbdirectory.OpenDatabase("mail/m1.ntf", true);
                                        }
                                        catch
                                        {
                                            try
                                            {
                                                mailTemplate = dbdirectory.OpenDatabase(@"mail\md.nsf", true);
                                            }
                                            catch
                                            {
                                                try
                                                {
                                                    mailTemplate = dbdirectory.OpenDatabase(@"mail\m0.ntf", true);
                                                }
                                                catch
                                                {
                                                    try
                                                    {
                                                        mailTemplate = dbdirectory.OpenDatabase(@"dodatnaStaraPosta\md0.nsf", true);
                                                    }
                                                    catch
                                                    {
                                                        try
                                                        {
                                                            mailTemplate = dbdirectory.OpenDatabase(@"dodatnaStaraPosta\md.nsf", true);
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
                            // The result of the helper called with true is used as the address
                            // book path. The later call with false supplies the mail database
                            // path.
                            AddressBooknsfdestinationPath = getNSFDestinationPath(outputFolderPath, true);
                            addressBookTemplate = dbdirectory.OpenDatabase(@"Mail\internet.nsf", true);
                            // CreateFromTemplate builds a new database at that path from the
                            // template's design, with an empty server name for a local copy. Any
                            // failure in this block is only shown in a message box, and the run
                            // continues. If the open or create step fails, addressBook stays null,
                            // and each contact later fails inside its own catch and is not
                            // written.
                            addressBook = addressBookTemplate.CreateFromTemplate("", AddressBooknsfdestinationPath, true, 0);
                            addressBook.Title = @"Exported Items";
                            // Adds an ACL entry with reader level for the name given by that
                            // string in the new address book.
                            addressBook.GrantAccess("OU=", ACLLEVEL.ACLLEVEL_READER);

                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message, ProductInfo.pd_title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }

                        #endregion

                        #region Connecting to and creating destination mail.nsf file

                        // Unlike the address book, the mail database is created outside any local
                        // try. A failure here stops the Notes export and goes straight to the
                        // outer catch.
                        nsfdestinationPath = getNSFDestinationPath(outputFolderPath, false);

                        mailDatabase = mailTemplate.CreateFromTemplate("", nsfdestinationPath, true, 0);

                        mailDatabase.Title = @"Exported Items";
                        
                        // Gives the mail database the same reader-level ACL entry as the address
                        // book.
                        mailDatabase.GrantAccess("OU=", ACLLEVEL.ACLLEVEL_READER);

                        #endregion

                        // END Connecting to and creating destination mail.nsf file

                        foreach (OLMFolderInfo folder in olmfolderInfo)
                        {

                            if (checkInclude(folder.TreeNode.FullPath))
                            {
                                try
                                {
                                    var folderpath = folder.FolderTreePath;

                                    // The result of folderPathConvert becomes the Notes folder
                                    // name, with one leading backslash removed: a converted value
                                    // of \Inbox\Work becomes Inbox\Work. An empty converted value
                                    // makes Substring throw, and the per-folder catch skips that
                                    // folder.
                                    var newfolderpath = folderPathConvert(folderpath);

                                    if (newfolderpath.Substring(0, 1) == @"\")
                                    {
                                        newfolderpath = newfolderpath.Substring(1);
                                    }

                                    // EnableFolder ensures the folder exists in the mail database
                                    // before documents are filed into it with PutInFolder.
                                    mailDatabase.EnableFolder(newfolderpath);

                                    try
                                    {
                                        Invoke((MethodInvoker)delegate
                                        {
                                            folderStatusLink.Text = "Creating folder....";
                                            folderStatusLink.Text = "Processing: " + folderpath + ".";
                                            folderStatusLink.Refresh();
                                        });

                                        exportFileName = folder.FolderPath;

                                        // The listing and TEMP clean-up work as in the PST branch.
                                        // A leftover file or subfolder makes Directory.Delete
                                        // throw, and this folder is dropped.
                                        List<ArchiveFileInfo> fileList = processingFolder(exportFileName);

                                        var tempFolder = tempPath + "\\TEMP";
                                        if (Directory.Exists(tempFolder))
                                        {
                                            try
                                            {
                                                DirectoryInfo dir = new DirectoryInfo(tempFolder);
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
                                            Directory.Delete(tempFolder);
                                        }

                                        // The counter restarts for each folder. As in the PST
                                        // branch, it rises for every message read, including
                                        // filtered messages and messages whose document write
                                        // failed.
                                        int i = 0;

                                        Invoke((MethodInvoker)delegate
                                        {
                                            conversionProgress.Maximum = fileList.Count + 2;
                                        });

                                        foreach (ArchiveFileInfo entry in fileList)
                                        {
                                            MapiMessage message;
                                            try
                                            {
                                                // An unreadable entry is skipped before the cap
                                                // check and before i changes.
                                                message = olmReader.ReadMessage(entry, entry.FileName);
                                            }
                                            catch
                                            {
                                                continue;
                                            }

                                            // Same cap: outside full mode, at most 30 messages per
                                            // folder pass this check, and the 31st one read ends
                                            // the folder.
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
                                                // Same date test as in the PST branch; a filtered
                                                // message produces no document but still counts in
                                                // i.
                                                if (checkMessageDateBetweenDates(message.DeliveryTime, toPicker.Value, fromPicker.Value))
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
                                                // Items are classified by substrings of the
                                                // lower-cased MessageClass. The contact test is
                                                // applied first, then appointment; anything matching
                                                // neither of the three tests becomes a Memo. An item
                                                // that matches only the third, localized test enters
                                                // this branch but neither inner case, so no document
                                                // is written for it. A null MessageClass throws
                                                // here, and the catch around the folder's loop drops
                                                // the rest of that folder.
                                                if (message.MessageClass.ToLower().Contains("contact") || message.MessageClass.ToLower().Contains("appointment") || message.MessageClass.ToLower().Contains(StringTable.LocalizedText.GetString(43594)))
                                                {
                                                    var body = "";
                                                    var bodyContentType = "";

                                                    // The body and its MIME type follow BodyType. Html
                                                    // uses BodyHtml labelled as UTF-8 HTML, PlainText
                                                    // uses Body labelled as us-ascii, and any other type
                                                    // falls back to BodyRtf labelled as RTF.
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
                                                            // The cast throws if the converted item is not a
                                                            // contact. That exception, like any failure while
                                                            // filling the document, is swallowed, so the contact
                                                            // is simply left out.
                                                            MapiContact mc = (MapiContact)message.ToMapiMessageItem();

                                                            NotesStream stream = session.CreateStream();
                                                            // The document is created in the address book, not
                                                            // the mail database, and is marked as a Person
                                                            // through both its Form and Type items.
                                                            NotesDocument doc = addressBook.CreateDocument();
                                                            doc.ReplaceItemValue("Form", "Person");
                                                            doc.ReplaceItemValue("Type", "Person");
                                                            NotesMIMEEntity mimeBody = doc.CreateMIMEEntity("Body");

                                                            // The body text goes into a Notes stream first.
                                                            // SetContentFromText then reads the stream into the
                                                            // Body MIME entity, and the stream is closed only
                                                            // after that.
                                                            stream.WriteText(body, EOL_TYPE.EOL_PLATFORM);

                                                            if (bodyContentType == "text/html; charset=\"UTF-8\"")
                                                            {
                                                                // HTML bodies use the MIME_ENCODING enum's default
                                                                // value and switch the session's ConvertMime on.
                                                                // That setting belongs to the session, and nothing
                                                                // in this method turns it back off, so after the
                                                                // first HTML body it stays on for every later
                                                                // document of the run. Other bodies are stored with
                                                                // ENC_NONE.
                                                                mimeBody.SetContentFromText(stream, bodyContentType, default(MIME_ENCODING));
                                                                session.ConvertMime = true;
                                                            }
                                                            else
                                                            {
                                                                mimeBody.SetContentFromText(stream, bodyContentType, MIME_ENCODING.ENC_NONE);
                                                            }

                                                            stream.Close();


                                                            // Maps the contact onto Person items one field at a
                                                            // time. Each chained read, such as
                                                            // WorkAddress.PostalCode, throws if an intermediate
                                                            // object is null. That sends this contact to the
                                                            // catch below, and it is not saved.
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

                                                            // EmailAddress takes the first of Email1, Email2 and
                                                            // Email3 that is not the empty string. For example,
                                                            // with Email1 empty and Email2 set, Email2 is
                                                            // written. The tests compare only against the empty
                                                            // string, so a null Email1 is written as it is.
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


                                                            // The contact is saved in the address book and then
                                                            // filed under the same converted folder path there.
                                                            // The true argument to PutInFolder creates that
                                                            // folder in the address book when it is missing.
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
                                                            // The cast throws for a non-calendar item, which
                                                            // drops the appointment in the catch below. After
                                                            // that, each group of items is written inside its
                                                            // own try, so a property that throws skips only that
                                                            // group and the rest is still saved.
                                                            MapiCalendar appointment = (MapiCalendar)message.ToMapiMessageItem();
                                                            NotesDocument doc = mailDatabase.CreateDocument();
                                                            doc.ReplaceItemValue("Form", "Appointment");

                                                            try
                                                            {
                                                                // Sets the FolderName and Type items. A failure here
                                                                // is ignored, and the document continues with its
                                                                // remaining items.
                                                                doc.ReplaceItemValue("FolderName", "Calendar");
                                                                doc.ReplaceItemValue("Type", "Person");

                                                            }
                                                            catch
                                                            {

                                                            }

                                                            try
                                                            {
                                                                // The start date is copied into three items:
                                                                // StartDate, StartDateTime and PostedStartDate.
                                                                DateTime start_date = appointment.StartDate;
                                                                doc.ReplaceItemValue("StartDate", start_date);
                                                                doc.ReplaceItemValue("StartDateTime", start_date);
                                                                doc.ReplaceItemValue("PostedStartDate", start_date);
                                                            }
                                                            catch
                                                            {

                                                            }

                                                            try
                                                            {
                                                                // EndDate is written on its own, so a failure
                                                                // reading the end leaves the start items in place.
                                                                DateTime end_date = appointment.EndDate;
                                                                doc.ReplaceItemValue("EndDate", end_date);
                                                            }
                                                            catch
                                                            {

                                                            }

                                                            try
                                                            {
                                                                doc.ReplaceItemValue("Subject", appointment.Subject);

                                                            }
                                                            catch
                                                            {

                                                            }
                                                            try
                                                            {
                                                                doc.ReplaceItemValue("Location", appointment.Location);
                                                            }
                                                            catch
                                                            {

                                                            }

                                                            try
                                                            {
                                                                string invitees = "";
                                                                string required = "";
                                                                string optional = "";

                                                                // Walks the recipients once and builds a list per
                                                                // recipient type in the form Name <address>;. For
                                                                // example, two To recipients give two such segments,
                                                                // each ending in a semicolon. The To list becomes
                                                                // the To item.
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

                                                                // All of these items share one try, so an exception
                                                                // in any one of them skips the items after it in
                                                                // this group. The document is still computed and
                                                                // saved.
                                                                doc.ReplaceItemValue("Body", appointment.Body);
                                                                doc.ReplaceItemValue("To", invitees);
                                                                doc.ReplaceItemValue("From", message.SenderEmailAddress);
                                                                doc.ReplaceItemValue("Form", "Appointment");
                                                                doc.ReplaceItemValue("Location", appointment.Location);
                                                                // FromUserOrGroup first gets the fixed string, then
                                                                // AppendItemValue adds session.UserName, so the item
                                                                // ends up holding two values.
                                                                doc.ReplaceItemValue("FromUserOrGroup", "CN=");
                                                                doc.AppendItemValue("FromUserOrGroup", session.UserName);

                                                                doc.ReplaceItemValue("Location", appointment.Location);
                                                            }
                                                            catch
                                                            {

                                                            }


                                                            // ComputeWithForm runs the form's formulas over the
                                                            // items before saving; with its second argument
                                                            // false, a validation failure does not throw. The
                                                            // document is then saved and filed into the
                                                            // converted folder, and PutInFolder creates the
                                                            // folder if needed.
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
                                                    // Memo path. The body is chosen from BodyType
                                                    // exactly as in the contact and appointment cases.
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

                                                    // The From value is the bare SenderName unless the
                                                    // sender address is neither null nor empty, in which
                                                    // case it becomes Name <address>.
                                                    var senderNameAddress = message.SenderName;

                                                    if ((message.SenderEmailAddress != "") && (message.SenderEmailAddress != null))
                                                    {
                                                        senderNameAddress = message.SenderName + " <" + message.SenderEmailAddress + ">";
                                                    }

                                                    string to = "";
                                                    string cc = "";
                                                    string bcc = "";

                                                    // Builds To, cc and bcc strings in the same Name
                                                    // <address>; form. A type with no recipients stays
                                                    // an empty string, and its header below is still
                                                    // created with that empty value.
                                                    foreach (MapiRecipient rec in message.Recipients)
                                                    {
                                                        if (rec.RecipientType == MapiRecipientType.MAPI_TO)
                                                        {
                                                            to = to + rec.DisplayName + " <" + rec.EmailAddress + ">;";
                                                        }

                                                        if (rec.RecipientType == MapiRecipientType.MAPI_CC)
                                                        {
                                                            cc = cc + rec.DisplayName + " <" + rec.EmailAddress + ">;";
                                                        }

                                                        if (rec.RecipientType == MapiRecipientType.MAPI_BCC)
                                                        {
                                                            bcc = bcc + rec.DisplayName + " <" + rec.EmailAddress + ">;";
                                                        }
                                                    }

                                                    NotesStream stream = session.CreateStream();
                                                    NotesDocument doc = mailDatabase.CreateDocument();

                                                    doc.ReplaceItemValue("Form", "Memo");
                                                    // The headers are created on the Body MIME entity
                                                    // before its content is set from the stream.
                                                    // Subject, To, cc, bcc and From therefore all belong
                                                    // to that entity.
                                                    NotesMIMEEntity mimeBody = doc.CreateMIMEEntity("Body");
                                                    NotesMIMEHeader subjectHeader = mimeBody.CreateHeader("Subject");
                                                    subjectHeader.SetHeaderVal(message.Subject);
                                                    NotesMIMEHeader toHeader = mimeBody.CreateHeader("To");
                                                    toHeader.SetHeaderVal(to);
                                                    NotesMIMEHeader ccHeader = mimeBody.CreateHeader("cc");
                                                    ccHeader.SetHeaderVal(cc);
                                                    NotesMIMEHeader bccHeader = mimeBody.CreateHeader("bcc");
                                                    bccHeader.SetHeaderVal(bcc);
                                                    NotesMIMEHeader fromHeader = mimeBody.CreateHeader("From");
                                                    fromHeader.SetHeaderVal(senderNameAddress);

                                                    // Creationdate carries the message's DeliveryTime.
                                                    doc.ReplaceItemValue("Creationdate", message.DeliveryTime);

                                                    stream.WriteText(body, EOL_TYPE.EOL_PLATFORM);

                                                    // Same encoding choice as for contacts: HTML gets
                                                    // the default encoding and turns ConvertMime on for
                                                    // the session, and every other body type gets
                                                    // ENC_NONE.
                                                    if (bodyContentType == "text/html; charset=\"UTF-8\"")
                                                    {
                                                        mimeBody.SetContentFromText(stream, bodyContentType, default(MIME_ENCODING));
                                                        session.ConvertMime = true;
                                                    }
                                                    else
                                                    {
                                                        mimeBody.SetContentFromText(stream, bodyContentType, MIME_ENCODING.ENC_NONE);
                                                    }

                                                    stream.Close();


                                                    // Each attachment is written to the system temp
                                                    // folder under its own file name, embedded into the
                                                    // ATTACHMENT rich-text item, and deleted again.
                                                    // Attachments are handled one at a time, so two with
                                                    // the same name reuse the path without clashing. A
                                                    // failing attachment is skipped without affecting
                                                    // the others or the message.
                                                    if (message.Attachments.Count > 0)
                                                    {
                                                        NotesRichTextItem attachmentItem = doc.CreateRichTextItem("ATTACHMENT");
                                                        foreach (var attachment in message.Attachments)
                                                        {
                                                            try
                                                            {
                                                                var attachmentPath = System.IO.Path.GetTempPath() + System.IO.Path.GetFileName(attachment.FileName);
                                                                ByteArrayToFile(attachmentPath, attachment.BinaryData);
                                                                attachmentItem.EmbedObject(EMBED_TYPE.EMBED_ATTACHMENT, "", attachmentPath, "ATTACHMENT");
                                                                File.Delete(attachmentPath);
                                                            }
                                                            catch
                                                            {

                                                            }
                                                        }

                                                    }

                                                    // Saving and filing happen after the attachments are
                                                    // embedded, so the stored memo includes them.
                                                    doc.Save(true, true, false);
                                                    doc.PutInFolder(newfolderpath, true);
                                                }
                                            }


                                            // Counts the entry whether it was exported, filtered
                                            // out or dropped, so the cap stays tied to the number
                                            // of entries read.
                                            i++;

                                            Invoke((MethodInvoker)delegate
                                            {
                                                if (message.Subject != null)
                                                {
                                                    statusLabel.Text = "Currently processing... " + i + ". " + message.Subject + ".";
                                                }
                                            });

                                            // Clears the reference only after the synchronous
                                            // status update has read the subject.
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

                    // Seven individual-file formats share this branch. Each included folder
                    // becomes a directory under outputFolderPath, and each kept message becomes a
                    // separate file in it.
                    if (selectedFormat == "EML (Individuals - Thunderbird and Windows Mail)" || selectedFormat == "MSG (Individual - Outlook)" || selectedFormat == "EMLX (Individuals - Apple Mail)" || selectedFormat == "HTML (Individuals)" || selectedFormat == "MHTML (Individuals - Outlook)" || selectedFormat == "VCF (Individuals - Contacts)" || selectedFormat == "ICS (Individuals - Calendar)")

                    {
                        foreach (OLMFolderInfo folder in olmfolderInfo)
                        {
                            
                            if (checkInclude(folder.TreeNode.FullPath))
                            {
                                try
                                {
                                    var folderpath = folder.FolderTreePath;

                                    // The directory mirrors the converted folder path.
                                    // CreateDirectory builds any missing parent directories and
                                    // does nothing when the directory already exists. A failure
                                    // here skips the folder in the outer per-folder catch.
                                    var destin = outputFolderPath + @"\" + folderPathConvert(folderpath);

                                    Directory.CreateDirectory(destin);

                                    try
                                    {
                                        Invoke((MethodInvoker)delegate
                                        {
                                            folderStatusLink.Text = "Creating folder....";
                                            folderStatusLink.Text = "Processing: " + folderpath + ".";
                                            folderStatusLink.Refresh();
                                        });

                                        exportFileName = folder.FolderPath;

                                        // Listing and TEMP clean-up behave as in the other
                                        // branches; a Directory.Delete failure drops this folder's
                                        // messages.
                                        List<ArchiveFileInfo> fileList = processingFolder(exportFileName);

                                        var tempFolder = tempPath + "\\TEMP";
                                        if (Directory.Exists(tempFolder))
                                        {
                                            try
                                            {
                                                DirectoryInfo dir = new DirectoryInfo(tempFolder);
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
                                            Directory.Delete(tempFolder);
                                        }

                                        int i = 0;

                                        Invoke((MethodInvoker)delegate
                                        {
                                            conversionProgress.Maximum = fileList.Count + 2;
                                        });

                                        foreach (ArchiveFileInfo entry in fileList)
                                        {
                                            MapiMessage message;
                                            try
                                            {
                                                message = olmReader.ReadMessage(entry, entry.FileName);
                                            }
                                            catch
                                            {
                                                continue;
                                            }
                                            // The output name comes from the entry's file name,
                                            // not from the message. Replace removes every
                                            // occurrence of the extension text, not only the
                                            // trailing one: with extension .xml, a.xml.b.xml
                                            // becomes a.b. The later steps strip path separators
                                            // and reserved characters, so Re: Hi? becomes Re Hi.
                                            var subjfileName = Path.GetFileName(entry.FileName);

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

                                            // In this branch i rises only when a message passes
                                            // the date filter and reaches a format case. Filtered
                                            // messages therefore do not count toward the cap of 30
                                            // per folder. The same counter also numbers the output
                                            // files.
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
                                                if (checkMessageDateBetweenDates(message.DeliveryTime, toPicker.Value, fromPicker.Value))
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
                                                // The name of each file is the cleaned name, a
                                                // localized string, the counter and an extension.
                                                // Two entries that clean to the same name still get
                                                // distinct files because i differs.
                                                if (selectedFormat == "EML (Individuals - Thunderbird and Windows Mail)")
                                                {

                                                    // EML output uses the library's default EML save
                                                    // options.
                                                    message.Save(destin + @"\" + subjfileName + StringTable.LocalizedText.GetString(14480) + i + ".eml", SaveOptions.DefaultEml);
                                                    i++;
                                                }
                                                else if (selectedFormat == "MSG (Individual - Outlook)")
                                                {

                                                    // The one-argument Save overload is used, with no
                                                    // SaveOptions; the extension comes from a localized
                                                    // string.
                                                    message.Save(destin + @"\" + subjfileName + StringTable.LocalizedText.GetString(14480) + i + StringTable.LocalizedText.GetString(22352));
                                                    i++;
                                                }
                                                else if (selectedFormat == "EMLX (Individuals - Apple Mail)")
                                                {
                                                    // EMLX, HTML and MHTML each pass save options built
                                                    // from the matching MailMessageSaveType, with
                                                    // extensions taken from localized strings.
                                                    message.Save(destin + @"\" + subjfileName + StringTable.LocalizedText.GetString(14480) + i + StringTable.LocalizedText.GetString(22364), SaveOptions.CreateSaveOptions(MailMessageSaveType.EmlxFormat));
                                                    i++;
                                                }
                                                else if (selectedFormat == "HTML (Individuals)")
                                                {
                                                    message.Save(destin + @"\" + subjfileName + StringTable.LocalizedText.GetString(14480) + i + StringTable.LocalizedText.GetString(22378), SaveOptions.CreateSaveOptions(MailMessageSaveType.HtmlFormat));
                                                    i++;
                                                }
                                                else if (selectedFormat == "MHTML (Individuals - Outlook)")
                                                {
                                                    message.Save(destin + @"\" + subjfileName + StringTable.LocalizedText.GetString(14480) + i + StringTable.LocalizedText.GetString(22392), SaveOptions.CreateSaveOptions(MailMessageSaveType.MHtmlFormat));
                                                    i++;
                                                }
                                                else if (selectedFormat == "VCF (Individuals - Contacts)")
                                                {
                                                    // Only items whose class contains contact are saved
                                                    // as vCard, but i rises for every kept message, so
                                                    // file numbers have gaps. For example, an ordinary
                                                    // message followed by two contacts yields files
                                                    // numbered 1 and 2.
                                                    if (message.MessageClass.ToLower().Contains("contact"))
                                                    {
                                                        MapiContact contact = (MapiContact)message.ToMapiMessageItem();
                                                        contact.Save(destin + @"\" + subjfileName + StringTable.LocalizedText.GetString(14480) + i + StringTable.LocalizedText.GetString(22408), ContactSaveFormat.VCard);
                                                    }
                                                    i++;
                                                }

                                                else if (selectedFormat == "ICS (Individuals - Calendar)")
                                                {
                                                    // Likewise, only items whose class contains
                                                    // appointment become ICS files, numbered with the
                                                    // shared counter.
                                                    if (message.MessageClass.ToLower().Contains("appointment"))
                                                    {
                                                        MapiCalendar appointment = (MapiCalendar)message.ToMapiMessageItem();
                                                        appointment.Save(destin + @"\" + subjfileName + StringTable.LocalizedText.GetString(14480) + i + StringTable.LocalizedText.GetString(22420), AppointmentSaveFormat.Ics);
                                                    }
                                                    i++;
                                                }
                                            }

                                            // Status is updated for every message read, including
                                            // filtered ones, when it has a subject.
                                            Invoke((MethodInvoker)delegate
                                            {
                                                if (message.Subject != null)
                                                {
                                                    statusLabel.Text = "Currently processing... " + i + ". " + message.Subject + ".";
                                                }
                                            });
                                        }
                                    }
                                    catch
                                    {

                                    }
                                    try
                                    {
                                        // After the folder, the directory is removed when a
                                        // recursive count finds no files matching *.eml*.
                                        // Directory.Delete is non-recursive and throws on a
                                        // non-empty directory, and that error is swallowed. So an
                                        // empty directory is removed, while one holding files with
                                        // other extensions is kept. The pattern also matches .emlx
                                        // files.
                                        var emlFileCount = Directory.GetFiles(destin, "*.eml*", SearchOption.AllDirectories).Length;
                                        if (emlFileCount == 0)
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

                    // Writes messages with MboxrdStorageWriter. singleMboxCheck chooses between
                    // one MBOX.mbox in the output folder for every folder and one mbox file per
                    // folder.
                    if (selectedFormat == "MBOX(.mbox) – Apple Mail")
                    {
                        string mboxdestination = outputFolderPath + @"\" + @"MBOX.mbox";

                        MboxrdStorageWriter writer = null;

                        if (singleMboxCheck.Checked)
                        {
                            // In single-file mode the writer is opened once, before the folder
                            // loop, and shared by every folder. It is disposed after the last
                            // folder.
                            writer = new MboxrdStorageWriter(mboxdestination, false);
                        }

                        foreach (OLMFolderInfo folder in olmfolderInfo)
                        {
                            if (checkInclude(folder.TreeNode.FullPath))
                            {
                                try
                                {
                                    var folderpath = folder.FolderTreePath;
                                    // Unlike the individual-file branch, the raw tree path is used
                                    // here without folderPathConvert. The directory is created in
                                    // both modes, so in single-file mode the folder directories
                                    // exist but receive no files.
                                    var destin = outputFolderPath + @"\" + folderpath;
                                    System.IO.Directory.CreateDirectory(destin);

                                    var folderName = new DirectoryInfo(destin).Name;

                                    // The per-folder file is named after the last path segment: a
                                    // tree path of Inbox\Work gives Inbox\Work\Work.mbox under the
                                    // output folder.
                                    mboxdestination = destin + @"\" + folderName + @".mbox";

                                    if (!singleMboxCheck.Checked)
                                    {
                                        // Per-folder mode opens a fresh writer for each folder.
                                        // The previous one was disposed at the end of the previous
                                        // folder.
                                        writer = new MboxrdStorageWriter(mboxdestination, false);
                                    }

                                    try
                                    {
                                        Invoke((MethodInvoker)delegate
                                        {
                                            folderStatusLink.Text = "Creating folder....";
                                            folderStatusLink.Text = "Processing: " + folderpath + ".";
                                            folderStatusLink.Refresh();
                                        });

                                        exportFileName = folder.FolderPath;

                                        // Listing and TEMP clean-up are the same as in the other
                                        // branches.
                                        List<ArchiveFileInfo> fileList = processingFolder(exportFileName);

                                        var tempFolder = tempPath + "\\TEMP";
                                        if (Directory.Exists(tempFolder))
                                        {
                                            try
                                            {
                                                DirectoryInfo dir = new DirectoryInfo(tempFolder);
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
                                            Directory.Delete(tempFolder);
                                        }

                                        int i = 0;

                                        Invoke((MethodInvoker)delegate
                                        {
                                            conversionProgress.Maximum = fileList.Count + 2;
                                        });

                                        foreach (ArchiveFileInfo entry in fileList)
                                        {
                                            MapiMessage message;
                                            try
                                            {
                                                message = olmReader.ReadMessage(entry, entry.FileName);
                                            }
                                            catch
                                            {
                                                continue;
                                            }

                                            // Same cap check as elsewhere, applied after the
                                            // message is read.
                                            if (SoftwareAs.ToLower() != "full")
                                            {
                                                if (i > 29)
                                                {
                                                    break;
                                                }
                                            }

                                            // Each message has its own try here, so a failing save
                                            // or write skips only that message instead of the rest
                                            // of the folder.
                                            try
                                            {
                                                bool skipdatemsg = false;

                                                if (dateRangeCheck.Checked)
                                                {
                                                    if (checkMessageDateBetweenDates(message.DeliveryTime, toPicker.Value, fromPicker.Value))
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
                                                    // The writer takes a MailMessage, so each
                                                    // MapiMessage is saved as EML in tempPath, loaded
                                                    // back with MailMessage.Load, written, and the temp
                                                    // file deleted. The file is named after the counter,
                                                    // so the fourth entry uses 3.eml when the first
                                                    // three all succeeded.
                                                    var tempEMLpath = tempPath + @"\" + i + ".eml";
                                                    message.Save(tempEMLpath, SaveOptions.DefaultEml);


                                                    var msg = MailMessage.Load(tempEMLpath);
                                                    writer.WriteMessage(msg);

                                                    File.Delete(tempEMLpath);
                                                }

                                                // i rises for filtered messages too, so the cap
                                                // counts every entry read. A failed save skips this
                                                // increment, and the next message reuses the same
                                                // temp name.
                                                i++;

                                                Invoke((MethodInvoker)delegate
                                                {
                                                    if (message.Subject != null)
                                                    {
                                                        statusLabel.Text = "Currently processing... " + i + ". " + message.Subject + ".";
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

                                    // Disposing closes this folder's mbox file once its messages
                                    // are written. This happens even when the message loop failed,
                                    // because that failure was swallowed above.
                                    if (!singleMboxCheck.Checked)
                                    {
                                        writer.Dispose();
                                    }
                                }
                                catch
                                {

                                }
                            }
                        }

                        if (singleMboxCheck.Checked)
                        {
                            // In single-file mode the shared writer is closed only after the last
                            // folder has been written.
                            writer.Dispose();
                        }
                    }

                    // Normal end: controls are re-enabled, the progress bar and folder status are
                    // reset, the output folder path goes to Process.Start, and a Completed dialog
                    // is shown. This runs for any selectedFormat, even one that matched no branch.
                    // An exception thrown inside this delegate comes back through Invoke and sends
                    // the run to the outer catch.
                    Invoke((MethodInvoker)delegate
                    {
                        cancelButton.Enabled = true;
                        folderTree.Enabled = true;
                        filterGroup.Enabled = true;
                        optionsGroup.Enabled = true;
                        conversionProgress.Value = 0;
                        folderStatusLink.Text = "";
                        loadingPanel.Visible = false;
                        loadingCircle.Active = false;
                        Process.Start(outputFolderPath);
                        statusLabel.Text = "Completed";
                        MessageBox.Show("Completed", ProductInfo.pd_title);
                    });

                    // ReleaseStore runs after the UI is restored, here and in the catch below, so
                    // both endings go through it.
                    ReleaseStore();
                }
                catch (Exception ex)
                {
                    // Failure path: the same controls are re-enabled and the spinner hidden, but
                    // the progress value and status texts keep their last values. GetBaseException
                    // follows InnerException down to the innermost exception, so the dialog shows
                    // the root cause's message.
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

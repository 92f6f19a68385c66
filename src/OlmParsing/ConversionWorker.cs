/*
 * Turns the XML item files of an Outlook for Mac archive into Aspose MapiMessage objects. The
 * caller first sets the work folder with PrepareTempPath, then hands over the archive through
 * SetExtractor or ProcessFiles, which unpack its entries there; ReadMessage can find an item's
 * file only after that. ReadMessage picks a reader from the XML root name. Contacts go by
 * reflection into ContactInfoData and then a MapiContact, appointments become a MapiCalendar, and
 * anything else is read as an email with recipients and attachment bytes. Contacts and
 * appointments are wrapped in a MapiMessage whose Item holds them and whose message class marks
 * the kind.
 */
namespace OlmParsing
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Xml.Linq;
    using Aspose.Email.Mapi;
    using NormeVo;
    using SevenZip;

    /// <summary>
    /// Reads the items of an Outlook for Mac archive. The archive's files are extracted into the
    /// temporary folder, and each item is read from its XML file there: emails, contacts and
    /// appointments, with the attachment files the emails name.
    /// </summary>
    public class ConversionWorker
    {
        /// <summary>
        /// Root of the extracted archive; LocalPath resolves every item and attachment path against
        /// it, so it must be set before extracting or reading.
        /// </summary>
        private string tempPath;

        private List<OLMFolderInfo> folders;

        private SevenZipExtractor extractor;

        /// <summary>
        /// The folder the archive is extracted to; its files are read from there.
        /// </summary>
        public void PrepareTempPath(string path)
        {
            tempPath = path;
            // CreateDirectory does nothing when the folder already exists, so calling this again
            // with the same path keeps files already extracted there.
            Directory.CreateDirectory(tempPath);
        }

        /// <summary>
        /// The folders of the archive that the reader works against.
        /// </summary>
        public void SetFolders(List<OLMFolderInfo> folderList)
        {
            folders = folderList;
        }

        /// <summary>
        /// Works against the given archive, extracting its files first when it is not the one
        /// already processed.
        /// </summary>
        public void SetExtractor(SevenZipExtractor archiveExtractor)
        {
            // The comparison is by reference: passing the same extractor object again skips
            // re-extraction, while a new object for the same file extracts again.
            if (archiveExtractor != extractor)
            {
                ProcessFiles(archiveExtractor);
            }
        }

        /// <summary>
        /// Extracts the archive's item files and attachments into the temporary folder.
        /// </summary>
        public void ProcessFiles(SevenZipExtractor archiveExtractor)
        {
            // Stored even when null, so a later SetExtractor with a real archive will not match it
            // and will extract.
            extractor = archiveExtractor;
            if (extractor != null)
            {
                // Entries are unpacked under tempPath by their archive paths, which ReadMessage
                // and the attachment reads later resolve through LocalPath.
                extractor.ExtractArchive(tempPath);
            }
        }

        /// <summary>
        /// Reads one item; the root element of its XML names the kind: emails, contacts or
        /// appointments.
        /// </summary>
        public MapiMessage ReadMessage(ArchiveFileInfo entry, string fileName)
        {
            XElement root = XDocument.Load(LocalPath(fileName)).Root;
            // The item sits under a collection root; only the first child is read, and a root with
            // no children is read as the item itself.
            XElement item = root.Elements().FirstOrDefault() ?? root;
            // Any root name other than contacts or appointments goes to ReadEmail.
            switch (root.Name.LocalName)
            {
                case "contacts":
                    return ReadContact(item);
                case "appointments":
                    return ReadAppointment(item);
                default:
                    return ReadEmail(item);
            }
        }

        private string LocalPath(string archivePath)
        {
            // Both kinds of separator become the platform's, so an archive path like a/b/c.xml or
            // a\b\c.xml resolves under tempPath on any system.
            return Path.Combine(tempPath, archivePath.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar));
        }

        private static string Text(XElement item, string name)
        {
            XElement element = item.Element(name);
            // A missing element gives an empty string rather than null, so callers compare with ""
            // and assign text properties without null checks.
            return element == null ? "" : element.Value;
        }

        private static DateTime Date(XElement item, string name)
        {
            DateTime date;
            // When parsing fails, as it does for the empty text of a missing element, date keeps
            // its default, DateTime.MinValue.
            DateTime.TryParse(Text(item, name), CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
            return date;
        }

        private static IEnumerable<XElement> Children(XElement item, string name)
        {
            XElement element = item.Element(name);
            // An absent wrapper element gives an empty sequence, so the callers' loops simply run
            // zero times.
            return element == null ? Enumerable.Empty<XElement>() : element.Elements();
        }

        private static string Attribute(XElement element, string name)
        {
            return (string)element.Attribute(name) ?? "";
        }

        private MapiMessage ReadEmail(XElement item)
        {
            MapiMessage message = new MapiMessage();
            message.MessageClass = "IPM.Note";
            message.Subject = Text(item, "OPFMessageCopySubject");
            // The received time is used whenever its element exists, even if it fails to parse;
            // only its absence falls back to the sent time.
            message.DeliveryTime = item.Element("OPFMessageCopyReceivedTime") != null
                ? Date(item, "OPFMessageCopyReceivedTime") : Date(item, "OPFMessageCopySentTime");
            message.Body = Text(item, "OPFMessageCopyBody");
            message.BodyHtml = Text(item, "OPFMessageCopyHTMLBody");
            // HTML is chosen only when the HTML body is non-empty; the plain body is kept either
            // way.
            message.BodyType = message.BodyHtml != "" ? BodyContentType.Html : BodyContentType.PlainText;
            // Each sender entry overwrites the previous one, so with several the last is kept.
            foreach (XElement sender in Children(item, "OPFMessageCopySenderAddress"))
            {
                message.SenderName = Attribute(sender, "OPFContactEmailAddressName");
                message.SenderEmailAddress = Attribute(sender, "OPFContactEmailAddressAddress");
            }
            AddRecipients(message, item, "OPFMessageCopyToAddresses", MapiRecipientType.MAPI_TO);
            AddRecipients(message, item, "OPFMessageCopyCCAddresses", MapiRecipientType.MAPI_CC);
            AddRecipients(message, item, "OPFMessageCopyBCCAddresses", MapiRecipientType.MAPI_BCC);
            foreach (XElement attachment in Children(item, "OPFMessageCopyAttachmentList"))
            {
                MapiAttachment mapiAttachment = new MapiAttachment();
                mapiAttachment.FileName = Attribute(attachment, "OPFAttachmentName");
                // The attachment URL is an archive path resolved under tempPath; if that file was
                // not extracted, ReadAllBytes throws and the whole email read fails.
                mapiAttachment.BinaryData = File.ReadAllBytes(LocalPath(Attribute(attachment, "OPFAttachmentURL")));
                message.Attachments.Add(mapiAttachment);
            }
            return message;
        }

        private static void AddRecipients(MapiMessage message, XElement item, string name, MapiRecipientType type)
        {
            // One recipient per address child, all of the given type, in document order.
            foreach (XElement address in Children(item, name))
            {
                MapiRecipient recipient = new MapiRecipient();
                recipient.DisplayName = Attribute(address, "OPFContactEmailAddressName");
                recipient.EmailAddress = Attribute(address, "OPFContactEmailAddressAddress");
                recipient.RecipientType = type;
                message.Recipients.Add(recipient);
            }
        }

        private MapiMessage ReadAppointment(XElement item)
        {
            MapiCalendar calendar = new MapiCalendar();
            calendar.Subject = Text(item, "OPFCalendarEventCopySummary");
            calendar.StartDate = Date(item, "OPFCalendarEventCopyStartTime");
            calendar.EndDate = Date(item, "OPFCalendarEventCopyEndTime");
            calendar.Location = Text(item, "OPFCalendarEventCopyLocation");
            calendar.Body = Text(item, "OPFCalendarEventCopyDescriptionPlain");

            MapiMessage message = new MapiMessage();
            message.MessageClass = "IPM.Appointment";
            message.Subject = calendar.Subject;
            message.DeliveryTime = calendar.StartDate;
            message.Body = calendar.Body;
            message.BodyType = BodyContentType.PlainText;
            // The calendar itself travels in Item; the envelope carries copies of its subject,
            // body and start date.
            message.Item = calendar;
            return message;
        }

        /// <summary>
        /// Reads the contact's elements into ContactInfoData, whose properties carry the element
        /// names, then turns it into a MapiContact.
        /// </summary>
        private MapiMessage ReadContact(XElement item)
        {
            ContactInfoData data = new ContactInfoData();
            foreach (XElement element in item.Elements())
            {
                // Element names must match ContactInfoData property names exactly, since
                // GetProperty is case-sensitive; elements with no matching property are skipped.
                PropertyInfo property = typeof(ContactInfoData).GetProperty(element.Name.LocalName);
                if (property == null)
                {
                    continue;
                }
                // Every property that is not a string receives a List<OLMEmailAddress> built from
                // the element's children, one address per child.
                if (property.PropertyType == typeof(string))
                {
                    property.SetValue(data, element.Value);
                }
                else
                {
                    List<OLMEmailAddress> addresses = new List<OLMEmailAddress>();
                    foreach (XElement addressElement in element.Elements())
                    {
                        OLMEmailAddress address = new OLMEmailAddress();
                        foreach (XAttribute attribute in addressElement.Attributes())
                        {
                            // Attributes map to OLMEmailAddress properties by name, such as
                            // OPFContactEmailAddressAddress; unmatched attributes are dropped.
                            PropertyInfo addressProperty = typeof(OLMEmailAddress).GetProperty(attribute.Name.LocalName);
                            if (addressProperty != null)
                            {
                                addressProperty.SetValue(address, attribute.Value);
                            }
                        }
                        addresses.Add(address);
                    }
                    property.SetValue(data, addresses);
                }
            }

            MapiContact contact = ToMapiContact(data);
            MapiMessage message = new MapiMessage();
            message.MessageClass = "IPM.Contact";
            message.Subject = contact.NameInfo.DisplayName;
            message.SenderName = contact.NameInfo.DisplayName;
            // Email1 holds the first address of the combined lists that ToMapiContact filled in.
            message.SenderEmailAddress = contact.ElectronicAddresses.Email1.EmailAddress;
            message.DeliveryTime = Date(item, "OPFContactCopyModDate");
            message.Body = contact.Body;
            message.BodyType = BodyContentType.PlainText;
            message.Item = contact;
            return message;
        }

        private static MapiContact ToMapiContact(ContactInfoData data)
        {
            MapiContact contact = new MapiContact();
            // Falls back only when the display name is null: first name Ann and a null last name
            // give "Ann " trimmed to "Ann"; an empty display name that is present is kept.
            contact.NameInfo.DisplayName = data.OPFContactCopyDisplayName ?? (data.OPFContactCopyFirstName + " " + data.OPFContactCopyLastName).Trim();
            contact.NameInfo.GivenName = data.OPFContactCopyFirstName;
            contact.NameInfo.MiddleName = data.OPFContactCopyMiddleName;
            contact.NameInfo.Surname = data.OPFContactCopyLastName;
            contact.NameInfo.Nickname = data.OPFContactCopyNickName;
            // Takes the first letter of each non-empty name part in order, so Ann, an empty middle
            // name and Lee give AL.
            contact.NameInfo.Initials = string.Concat(new[] { data.OPFContactCopyFirstName, data.OPFContactCopyMiddleName, data.OPFContactCopyLastName }
                .Where(name => !string.IsNullOrEmpty(name)).Select(name => name.Substring(0, 1)));
            contact.ProfessionalInfo.CompanyName = data.OPFContactCopyBusinessCompany;
            contact.ProfessionalInfo.Title = data.OPFContactCopyBusinessTitle;
            contact.ProfessionalInfo.DepartmentName = data.OPFContactCopyBusinessDepartment;
            contact.ProfessionalInfo.OfficeLocation = data.OPFContactCopyBusinessOffice;
            contact.PersonalInfo.SpouseName = data.OPFContactCopySpousesName;
            contact.PersonalInfo.Children = data.OPFContactCopyChildren;
            contact.PersonalInfo.PersonalHomePage = data.OPFContactCopyHomeWebPage ?? data.OPFContactCopyBusinessHomePage;
            // Like the home page above, the default phone falls back to the cell phone only when
            // the main phone is null.
            contact.Telephones.DefaultTelephoneNumber = data.OPFContactMainPhone ?? data.OPFContactCopyCellPhone;
            contact.Telephones.BusinessTelephoneNumber = data.OPFContactCopyBusinessPhone;
            contact.Telephones.HomeTelephoneNumber = data.OPFContactCopyHomePhone;
            contact.Telephones.MobileTelephoneNumber = data.OPFContactCopyCellPhone;
            contact.Telephones.OtherTelephoneNumber = data.OPFContactCopyOtherPhone;
            contact.Telephones.CarTelephoneNumber = data.OPFContactCopyRadioPhone;
            contact.Telephones.CompanyMainTelephoneNumber = data.OPFContactMainPhone;
            contact.ElectronicAddresses.BusinessFax.FaxNumber = data.OPFContactCopyBusinessFax;
            contact.ElectronicAddresses.HomeFax.FaxNumber = data.OPFContactCopyHomeFax;
            // The three lists are joined in order, a null list counting as empty; with two
            // addresses in the first and two in List1, Email1 and Email2 come from the first,
            // Email3 from List1, and the fourth is dropped.
            List<OLMEmailAddress> emails = (data.OPFContactCopyEmailAddressList ?? new List<OLMEmailAddress>())
                .Concat(data.OPFContactCopyEmailAddressList1 ?? new List<OLMEmailAddress>())
                .Concat(data.OPFContactCopyEmailAddressList2 ?? new List<OLMEmailAddress>()).ToList();
            var slots = new[] { contact.ElectronicAddresses.Email1, contact.ElectronicAddresses.Email2, contact.ElectronicAddresses.Email3 };
            for (int i = 0; i < slots.Length && i < emails.Count; i++)
            {
                // A null address becomes "", while the display name is copied as it is.
                slots[i].EmailAddress = emails[i].OPFContactEmailAddressAddress ?? "";
                slots[i].DisplayName = emails[i].OPFContactEmailAddressName;
            }
            contact.PhysicalAddresses.HomeAddress.Street = data.OPFContactCopyHomeStreetAddress;
            contact.PhysicalAddresses.HomeAddress.City = data.OPFContactCopyHomeCity;
            contact.PhysicalAddresses.HomeAddress.StateOrProvince = data.OPFContactCopyHomeState;
            contact.PhysicalAddresses.HomeAddress.PostalCode = data.OPFContactCopyHomeZip;
            contact.PhysicalAddresses.HomeAddress.Country = data.OPFContactCopyHomeCountry;
            contact.PhysicalAddresses.WorkAddress.Street = data.OPFContactCopyBusinessStreetAddress;
            contact.PhysicalAddresses.WorkAddress.City = data.OPFContactCopyBusinessCity;
            contact.PhysicalAddresses.WorkAddress.StateOrProvince = data.OPFContactCopyBusinessState;
            contact.PhysicalAddresses.WorkAddress.PostalCode = data.OPFContactCopyBusinessZip;
            contact.PhysicalAddresses.WorkAddress.Country = data.OPFContactCopyBusinessCountry;
            // Plain-text notes win; the other notes are used only when they are null.
            contact.Body = data.OPFContactCopyNotesPlain ?? data.OPFContactCopyNotes;
            return contact;
        }
    }
}

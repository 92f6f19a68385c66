// Stand-in for the paid Aspose.Email library: the contact and appointment items the OLM reader
// fills. No served vCard or iCalendar package loads on net48, so both files are written here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Aspose.Email.Calendar;

namespace Aspose.Email.Calendar
{
    public enum AppointmentSaveFormat
    {
        Ics
    }
}

namespace Aspose.Email.Mapi
{
    public enum ContactSaveFormat
    {
        VCard
    }

    public class ContactName
    {
        public string DisplayName { get; set; }

        public string GivenName { get; set; }

        public string MiddleName { get; set; }

        public string Surname { get; set; }

        public string Initials { get; set; }

        public string Nickname { get; set; }
    }

    public class ContactWork
    {
        public string CompanyName { get; set; }

        public string Title { get; set; }

        public string DepartmentName { get; set; }

        public string OfficeLocation { get; set; }

        public string Assistant { get; set; }

        public string ManagerName { get; set; }
    }

    public class ContactPersonal
    {
        public string SpouseName { get; set; }

        public string Children { get; set; }

        public string PersonalHomePage { get; set; }
    }

    public class ContactPhones
    {
        public string DefaultTelephoneNumber { get; set; }

        public string BusinessTelephoneNumber { get; set; }

        public string HomeTelephoneNumber { get; set; }

        public string MobileTelephoneNumber { get; set; }

        public string OtherTelephoneNumber { get; set; }

        public string CarTelephoneNumber { get; set; }

        public string CompanyMainTelephoneNumber { get; set; }
    }

    public class ContactEmail
    {
        public string DisplayName { get; set; }

        public string EmailAddress { get; set; } = "";
    }

    public class ContactFax
    {
        public string FaxNumber { get; set; }
    }

    public class ContactEmails
    {
        public ContactEmail Email1 { get; } = new ContactEmail();

        public ContactEmail Email2 { get; } = new ContactEmail();

        public ContactEmail Email3 { get; } = new ContactEmail();

        public ContactFax BusinessFax { get; } = new ContactFax();

        public ContactFax HomeFax { get; } = new ContactFax();
    }

    public class ContactAddress
    {
        public string Street { get; set; }

        public string City { get; set; }

        public string StateOrProvince { get; set; }

        public string PostalCode { get; set; }

        public string Country { get; set; }

        public string CountryCode { get; set; }

        public string Address { get; set; }
    }

    public class ContactAddresses
    {
        public ContactAddress HomeAddress { get; } = new ContactAddress();

        public ContactAddress WorkAddress { get; } = new ContactAddress();
    }

    public class MapiContact : IMapiMessageItem
    {
        public string Body { get; set; }

        public ContactName NameInfo { get; } = new ContactName();

        public ContactWork ProfessionalInfo { get; } = new ContactWork();

        public ContactPersonal PersonalInfo { get; } = new ContactPersonal();

        public ContactPhones Telephones { get; } = new ContactPhones();

        public ContactEmails ElectronicAddresses { get; } = new ContactEmails();

        public ContactAddresses PhysicalAddresses { get; } = new ContactAddresses();

        // Writes a vCard 3.0 file.
        public void Save(string path, ContactSaveFormat format)
        {
            var lines = new List<string> { "BEGIN:VCARD", "VERSION:3.0" };
            lines.Add("FN:" + ItemText.Escape(NameInfo.DisplayName));
            lines.Add("N:" + ItemText.Escape(NameInfo.Surname) + ";" + ItemText.Escape(NameInfo.GivenName) + ";" + ItemText.Escape(NameInfo.MiddleName) + ";;");
            ItemText.AddIfSet(lines, "NICKNAME:", NameInfo.Nickname);
            if (!string.IsNullOrEmpty(ProfessionalInfo.CompanyName) || !string.IsNullOrEmpty(ProfessionalInfo.DepartmentName))
            {
                lines.Add("ORG:" + ItemText.Escape(ProfessionalInfo.CompanyName) + ";" + ItemText.Escape(ProfessionalInfo.DepartmentName));
            }

            ItemText.AddIfSet(lines, "TITLE:", ProfessionalInfo.Title);
            ItemText.AddIfSet(lines, "EMAIL;TYPE=INTERNET:", ElectronicAddresses.Email1.EmailAddress);
            ItemText.AddIfSet(lines, "EMAIL;TYPE=INTERNET:", ElectronicAddresses.Email2.EmailAddress);
            ItemText.AddIfSet(lines, "EMAIL;TYPE=INTERNET:", ElectronicAddresses.Email3.EmailAddress);
            ItemText.AddIfSet(lines, "TEL;TYPE=PREF,VOICE:", Telephones.DefaultTelephoneNumber);
            ItemText.AddIfSet(lines, "TEL;TYPE=WORK,VOICE:", Telephones.BusinessTelephoneNumber);
            ItemText.AddIfSet(lines, "TEL;TYPE=HOME,VOICE:", Telephones.HomeTelephoneNumber);
            ItemText.AddIfSet(lines, "TEL;TYPE=CELL:", Telephones.MobileTelephoneNumber);
            ItemText.AddIfSet(lines, "TEL;TYPE=VOICE:", Telephones.OtherTelephoneNumber);
            ItemText.AddIfSet(lines, "TEL;TYPE=CAR:", Telephones.CarTelephoneNumber);
            ItemText.AddIfSet(lines, "TEL;TYPE=WORK,MSG:", Telephones.CompanyMainTelephoneNumber);
            ItemText.AddIfSet(lines, "TEL;TYPE=WORK,FAX:", ElectronicAddresses.BusinessFax.FaxNumber);
            ItemText.AddIfSet(lines, "TEL;TYPE=HOME,FAX:", ElectronicAddresses.HomeFax.FaxNumber);
            AddAddress(lines, "HOME", PhysicalAddresses.HomeAddress);
            AddAddress(lines, "WORK", PhysicalAddresses.WorkAddress);
            ItemText.AddIfSet(lines, "URL:", PersonalInfo.PersonalHomePage);
            ItemText.AddIfSet(lines, "NOTE:", Body);
            lines.Add("END:VCARD");
            ItemText.Write(path, lines);
        }

        // ADR parts: post office box; extended address; street; city; region; postal code; country.
        private static void AddAddress(List<string> lines, string type, ContactAddress a)
        {
            string country = string.IsNullOrEmpty(a.Country) ? a.CountryCode : a.Country;
            string adr = ";;" + ItemText.Escape(a.Street) + ";" + ItemText.Escape(a.City) + ";" + ItemText.Escape(a.StateOrProvince)
                + ";" + ItemText.Escape(a.PostalCode) + ";" + ItemText.Escape(country);
            if (adr.Replace(";", "") != "")
            {
                lines.Add("ADR;TYPE=" + type + ":" + adr);
            }

            ItemText.AddIfSet(lines, "LABEL;TYPE=" + type + ":", a.Address);
        }
    }

    public class MapiCalendar : IMapiMessageItem
    {
        public string Subject { get; set; }

        public string Location { get; set; }

        public string Body { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        // Writes an iCalendar file with one event.
        public void Save(string path, AppointmentSaveFormat format)
        {
            var lines = new List<string> { "BEGIN:VCALENDAR", "VERSION:2.0", "PRODID:-//NormeVo//Security OLM converter//EN", "BEGIN:VEVENT" };
            lines.Add("UID:" + Guid.NewGuid().ToString());
            lines.Add("DTSTAMP:" + Time(DateTime.UtcNow));
            lines.Add("DTSTART:" + Time(StartDate));
            lines.Add("DTEND:" + Time(EndDate));
            lines.Add("SUMMARY:" + ItemText.Escape(Subject));
            ItemText.AddIfSet(lines, "LOCATION:", Location);
            ItemText.AddIfSet(lines, "DESCRIPTION:", Body);
            lines.Add("END:VEVENT");
            lines.Add("END:VCALENDAR");
            ItemText.Write(path, lines);
        }

        // A UTC time is written with its Z; a local or unspecified one as floating local time.
        private static string Time(DateTime value)
        {
            return value.ToString(value.Kind == DateTimeKind.Utc ? "yyyyMMdd'T'HHmmss'Z'" : "yyyyMMdd'T'HHmmss", CultureInfo.InvariantCulture);
        }
    }

    internal static class ItemText
    {
        // Text values escaped as vCard 3.0 and RFC 5545 both ask: \ ; , and new lines.
        internal static string Escape(string value)
        {
            return (value ?? "").Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,").Replace("\r\n", "\\n").Replace("\n", "\\n").Replace("\r", "\\n");
        }

        internal static void AddIfSet(List<string> lines, string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                lines.Add(name + Escape(value));
            }
        }

        internal static void Write(string path, List<string> lines)
        {
            File.WriteAllText(path, string.Join("\r\n", lines) + "\r\n", new UTF8Encoding(false));
        }
    }
}

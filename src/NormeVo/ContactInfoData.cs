/*
 * Holds one contact's fields as public auto-properties, six of them lists of OLMEmailAddress and
 * the rest strings, with no constructor, methods or checks. Code that uses an instance sets each
 * value directly and reads back exactly what was last assigned. Until set, every list and string
 * is null, so readers must handle null rather than an empty list or empty text.
 */
using System.Collections.Generic;

namespace NormeVo
{
    /// <summary>
    /// No equality override exists, so two instances holding the same values still compare unequal
    /// by reference.
    /// </summary>
    public class ContactInfoData
    {
        //list holding contacts email address 
        public List<OLMEmailAddress> OPFContactCopyDefaultEmailAddress { get; set; }
        /// <summary>
        /// IM entries use the same OLMEmailAddress element type as the email lists; only the
        /// property they sit in tells them apart.
        /// </summary>
        public List<OLMEmailAddress> OPFContactCopyDefaultIMAddress { get; set; }
        /// <summary>
        /// These email lists are independent, and nothing keeps them in sync or stops one address
        /// from appearing in several.
        /// </summary>
        public List<OLMEmailAddress> OPFContactCopyEmailAddressList { get; set; }
        public List<OLMEmailAddress> OPFContactCopyEmailAddressList1 { get; set; }
        public List<OLMEmailAddress> OPFContactCopyEmailAddressList2 { get; set; }
        public List<OLMEmailAddress> OPFContactCopyIMAddressList { get; set; }
        /// <summary>
        /// Dates and times are plain strings, so no format is enforced and any comparison is
        /// textual unless the caller parses them.
        /// </summary>
        public string OPFContactCopyDueDateTime { get; set; }
        public string OPFContactCopyStartDateTime { get; set; }
        public string OPFContactCopyAnniversary { get; set; }
        public string OPFContactCopyAssistantPhone { get; set; }
        public string OPFContactCopyAstrologySign { get; set; }
        public string OPFContactCopyBloodType { get; set; }
        public string OPFContactCopyBusinessFax { get; set; }
        public string OPFContactCopyBusinessHomePage { get; set; }
        public string OPFContactCopyBusinessPhone2 { get; set; }
        /// <summary>
        /// Permission and yes/no values are strings, not bool, so the reader interprets the text,
        /// and null gets no default.
        /// </summary>
        public string OPFContactCanDelete { get; set; }
        public string OPFContactCanEdit { get; set; }
        /// <summary>
        /// Age is stored separately and is not computed from Birthday, so the two can disagree.
        /// </summary>
        public string OPFContactCopyAge { get; set; }
        public string OPFContactCopyBirthday { get; set; }
        public string OPFContactCopyBusinessCity { get; set; }
        public string OPFContactCopyBusinessCompany { get; set; }
        public string OPFContactCopyBusinessPhone { get; set; }
        public string OPFContactCopyCellPhone { get; set; }
        public string OPFContactCopyBusinessCountry { get; set; }
        public string OPFContactCopyBusinessDepartment { get; set; }
        public string OPFContactCopyBusinessOffice { get; set; }
        public string OPFContactCopyBusinessState { get; set; }
        public string OPFContactCopyBusinessStreetAddress { get; set; }
        public string OPFContactCopyBusinessTitle { get; set; }
        public string OPFContactCopyBusinessZip { get; set; }
        /// <summary>
        /// The image is held as a string like any other field and is neither decoded nor checked
        /// here.
        /// </summary>
        public string OPFContactCopyContactImage { get; set; }
        public string OPFContactCopyDisplayName { get; set; }
        public string OPFContactCopyFirstName { get; set; }
        public string OPFContactCopyLastName { get; set; }
        public string OPFContactCopyModDate { get; set; }
        public string OPFContactCopyNotes { get; set; }
        /// <summary>
        /// Notes and NotesPlain are separate values, so setting one leaves the other unchanged.
        /// </summary>
        public string OPFContactCopyNotesPlain { get; set; }
        public string OPFContactGetFlagStatus { get; set; }
        public string OPFContactIsJapaneseContact { get; set; }
        public string OPFContactType { get; set; }
        public string OPFContactCopyHomeCity { get; set; }
        public string OPFContactCopyHomeCountry { get; set; }
        public string OPFContactCopyHomeState { get; set; }
        public string OPFContactCopyHomeStreetAddress { get; set; }
        public string OPFContactCopyHomeZip { get; set; }
        public string OPFContactCopyChildren { get; set; }
        /// <summary>
        /// These five numbered slots are distinct from CustomData5 to CustomData8 below, so
        /// Custom5Data and CustomData5 can hold different values.
        /// </summary>
        public string OPFContactCopyCustom1Data { get; set; }
        public string OPFContactCopyCustom2Data { get; set; }
        public string OPFContactCopyCustom3Data { get; set; }
        public string OPFContactCopyCustom4Data { get; set; }
        public string OPFContactCopyCustom5Data { get; set; }
        public string OPFContactCopyCustomDate1 { get; set; }
        public string OPFContactCopyCustomDate2 { get; set; }
        public string OPFContactCopyCustomDate3 { get; set; }
        public string OPFContactCopyCustomPhone1 { get; set; }
        public string OPFContactCopyCustomPhone2 { get; set; }
        public string OPFContactCopyCustomPhone3 { get; set; }
        public string OPFContactCopyCustomPhone4 { get; set; }
        public string OPFContactCopyFuriganaChildrensNames { get; set; }
        public string OPFContactCopyHomeFax { get; set; }
        public string OPFContactCopyHomePhone { get; set; }
        public string OPFContactCopyHomePhone2 { get; set; }
        public string OPFContactCopyHomeWebPage { get; set; }
        public string OPFContactCopyInterests { get; set; }
        public string OPFContactCopyMiddleName { get; set; }
        public string OPFContactCopyNickName { get; set; }
        public string OPFContactCopyOtherCity { get; set; }
        public string OPFContactCopyOtherCountry { get; set; }

        public string OPFContactCopyOtherFax { get; set; }
        public string OPFContactCopyOtherPhone { get; set; }
        public string OPFContactCopyOtherState { get; set; }
        public string OPFContactCopyOtherStreetAddress { get; set; }
        public string OPFContactCopyOtherZip { get; set; }
        public string OPFContactCopyPager { get; set; }
        public string OPFContactCopyRadioPhone { get; set; }

        public string OPFContactCopySetNameSuffix { get; set; }
        public string OPFContactCopySpousesName { get; set; }
        public string OPFContactCopyTitle { get; set; }
        public string OPFContactCustomData5 { get; set; }
        public string OPFContactCustomData6 { get; set; }
        public string OPFContactCustomData7 { get; set; }
        public string OPFContactCustomData8 { get; set; }
        /// <summary>
        /// MainPhone is its own value, separate from the business, home and custom phone
        /// properties.
        /// </summary>
        public string OPFContactMainPhone { get; set; }
    }
}

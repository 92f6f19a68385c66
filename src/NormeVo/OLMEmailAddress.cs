namespace NormeVo
{
    /// <summary>
    /// One contactEmailAddress element of a contact; the properties carry the names of its
    /// attributes.
    /// </summary>
    public class OLMEmailAddress
    {
        public string OPFContactEmailAddressAddress { get; set; }
        public string OPFContactEmailAddressName { get; set; }
        public string OPFContactEmailAddressType { get; set; }
    }
}

namespace NormeVo
{
    /// <summary>
    /// The product's name and buy address, as the dialogs and message boxes show them. No buy
    /// address is known, so Buy opens nothing.
    /// </summary>
    public class Product
    {
        public string pd_title = "Security";

        public string pd_buyurl = "";
    }
}

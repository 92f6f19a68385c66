namespace Welbelix
{
    using SevenZip;

    /// <summary>
    /// One row of the message list: the item's archive entry and the texts shown for it.
    /// </summary>
    public class clsMessageHeader
    {
        public ArchiveFileInfo entry;

        public bool Att;

        public bool isRead;

        public string szTYPE;

        public string szFrom;

        public string szSubject;

        public string szDate;
    }
}

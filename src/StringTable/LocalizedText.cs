namespace StringTable
{
    /// <summary>
    /// Stand-in for the program's hidden string table. It decodes nothing: each key gives a
    /// placeholder made from the key alone, never empty, and never the hidden text.
    /// </summary>
    public static class LocalizedText
    {
        public static string DqdLB1UjpI(int key)
        {
            return GetString(key);
        }

        public static string GetString(int key)
        {
            return "#" + key;
        }
    }
}

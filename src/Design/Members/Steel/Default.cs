namespace IXRARIX.Design.Members.Steel
{
    /// <summary>
    /// The texts the steel checks keep by number in the program's hidden string table. That
    /// table is not rebuilt (its strings are not decoded), so a text is shown as its number.
    /// </summary>
    internal static class Default
    {
        public static string LocRM(int id) => "#" + id;
    }
}

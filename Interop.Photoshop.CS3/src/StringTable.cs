namespace Interop.Photoshop.CS3
{
    /// <summary>
    /// The wrapper's hidden string table is not in this source: each lookup gives its id back as text.
    /// </summary>
    internal static class StringTable
    {
        internal static string GetString(int id)
        {
            return id.ToString();
        }
    }
}

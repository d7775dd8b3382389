namespace Interop.Photoshop.CS5
{
    /// <summary>
    /// The wrapper's hidden string table is not in this source: each entry gives the id in its name back as text.
    /// </summary>
    internal static class StringTable
    {
        internal const string _ResError__ERR_MSG_1d9a9d14_4c98_4df4_b8c9_596c270c52e3 = "1d9a9d14-4c98-4df4-b8c9-596c270c52e3";
        internal const string _ResError__ERR_MSG_e88b7555_0ea5_41ce_8fde_a8767725ff5a = "e88b7555-0ea5-41ce-8fde-a8767725ff5a";
    }
}

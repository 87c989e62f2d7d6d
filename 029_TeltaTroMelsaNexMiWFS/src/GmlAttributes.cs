/*
 * Holds GML attribute names, case-sensitive as XML requires; cs, ts and decimal set the separators
 * used in coordinates text.
 */
namespace TeltaTro.MelsaNex.MiWFS
{
    /// <summary>
    /// GML XML attribute names.
    /// </summary>
    internal static class GmlAttributes
    {
        public const string CodeSpace = "codeSpace";
        public const string Cs = "cs";
        public const string Decimal = "decimal";
        public const string SrsName = "srsName";
        public const string Ts = "ts";
    }
}

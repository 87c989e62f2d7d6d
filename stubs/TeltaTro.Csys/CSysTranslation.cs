// Stand-in for the native core's coordinate-system translation (TeltaTro.Csys.CSysTranslation),
// which is not in this tree; only the members the managed code calls.
namespace TeltaTro.Csys
{
    public static class CSysTranslation
    {
        /// <summary>
        /// True when the CRS named "EPSG:n" lists its axes northing first (latitude, longitude),
        /// so coordinates written in its own axis order must be swapped to x/y. Here: the EPSG
        /// geographic 2D codes (4000-4999); projected codes are taken as easting first.
        /// </summary>
        public static bool FlipAxis(string crs)
        {
            int code;
            if (crs == null || !crs.StartsWith("EPSG:", System.StringComparison.OrdinalIgnoreCase)
                || !int.TryParse(crs.Substring(5), out code))
                return false;
            return code >= 4000 && code < 5000;
        }

        /// <summary>
        /// A coordinate system named in one code space (an authority such as "EPSG") named in
        /// another: the stand-in knows no translation between code spaces, so only a name already
        /// in the code space asked for comes back (null otherwise).
        /// </summary>
        public static string TranslateCoordSys(string codeSpaceIn, string coordinateSystemIn, string codeSpaceOut)
        {
            return string.Equals(codeSpaceIn, codeSpaceOut, System.StringComparison.OrdinalIgnoreCase) ? coordinateSystemIn : null;
        }
    }
}

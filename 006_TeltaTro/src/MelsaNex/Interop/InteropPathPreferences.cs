/*
 * Exposes named, read-only preference paths, each a static property that passes its own fixed key
 * to PrefPath.
 */
using TeltaTro.MelsaNex.Preferences;



namespace TeltaTro.MelsaNex.Interop

{
    public partial class InteropPathPreferences

    {

        /// <summary>
        /// The property caches nothing, so each read calls PrefPath again with the same unsigned
        /// long literal.
        /// </summary>
        public static string PrefTablePath

        {

            get { return PrefPath(0UL); }

        }



        public static string PrefWorkspacePath

        {

            get { return PrefPath(520UL); }

        }



        public static string PrefProgramPath

        {

            get { return PrefPath(17682UL); }

        }



        public static string PrefImportPath

        {

            get { return PrefPath(10922UL); }

        }



        public static string PrefRemoteTablePath

        {

            get { return PrefPath(14562UL); }

        }



		public static string PrefTablesFromShapefiles

		{

			get { return PrefPath(15082UL); }

		}



		public static string PrefTablesFromWFS

		{

			get { return PrefPath(15602UL); }

		}



		public static string PrefTablesFromWMS

		{

			get { return PrefPath(16122UL); }

		}



		public static string PrefTablesFromWMTS

		{

			get { return PrefPath(16642UL); }

		}

    }

}

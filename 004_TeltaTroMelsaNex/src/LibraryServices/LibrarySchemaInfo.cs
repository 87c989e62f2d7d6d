using System;
using SchemaProviderDefinitions;

namespace TeltaTro.MelsaNex.LibraryServices
{
    using System;
    using SchemaProviderDefinitions;

    /// <summary>
    /// This is the stub for schema info passed to library service providers
    /// </summary>
    public class LibrarySchemaInfo : ISchemaInfo
    {
        private string _ProfileID;

        /// <summary>
        /// Always true, so every instance reports itself to the schema provider as a library
        /// service catalog.
        /// </summary>
        public bool IsLibraryServiceCatalog
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// ProfileID and ProductVersion start null and are stored exactly as the caller sets them.
        /// </summary>
        public string ProfileID
        {
            get
            {
                return _ProfileID;
            }

            set
            {
                _ProfileID = value;
            }
        }

        /// <summary>
        /// Library profile version.
        /// </summary>
        private string _ProductVersion;

        /// <summary>
        /// Library profile Version.
        /// </summary>
        public string ProductVersion
        {
            get
            {
                return _ProductVersion;
            }

            set
            {
                _ProductVersion = value;
            }
        }
    }
}

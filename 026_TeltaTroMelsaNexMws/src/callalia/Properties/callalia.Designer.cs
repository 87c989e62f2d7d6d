namespace callalia.Properties
{
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCode]
    internal class callalia
    {
        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        internal callalia()
        {
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new System.Resources.ResourceManager("callalia.Properties.callalia", typeof(callalia).Assembly);
                }
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string MWS_CANNOT_OPEN
        {
            get
            {
                return ResourceManager.GetString("MWS_CANNOT_OPEN", resourceCulture);
            }
        }

        internal static string MWS_ERROR_IN_PARSING
        {
            get
            {
                return ResourceManager.GetString("MWS_ERROR_IN_PARSING", resourceCulture);
            }
        }

        internal static string MWS_INVALID_XML
        {
            get
            {
                return ResourceManager.GetString("MWS_INVALID_XML", resourceCulture);
            }
        }

        internal static string MWS_MISQLQUERY_NOTSUPPORTED
        {
            get
            {
                return ResourceManager.GetString("MWS_MISQLQUERY_NOTSUPPORTED", resourceCulture);
            }
        }

        internal static string MWS_MISSING_ELEMENT
        {
            get
            {
                return ResourceManager.GetString("MWS_MISSING_ELEMENT", resourceCulture);
            }
        }
    }
}

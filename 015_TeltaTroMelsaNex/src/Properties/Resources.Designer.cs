namespace mibase.Properties {
    using System;

    /// <summary>
    /// A strongly-typed resource class for looking up localized strings. Public: other parts read it.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("mibase.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string InvalidBingKeyMessage {
            get { return ResourceManager.GetString("InvalidBingKeyMessage", resourceCulture); }
        }

        public static string PaperUnit_Centimeter_Display_Value {
            get { return ResourceManager.GetString("PaperUnit_Centimeter_Display_Value", resourceCulture); }
        }

        public static string PaperUnit_Inch_Display_value {
            get { return ResourceManager.GetString("PaperUnit_Inch_Display_value", resourceCulture); }
        }

        public static string PaperUnit_Millimeter_Display_Value {
            get { return ResourceManager.GetString("PaperUnit_Millimeter_Display_Value", resourceCulture); }
        }

        public static string PaperUnit_Pica_Display_Value {
            get { return ResourceManager.GetString("PaperUnit_Pica_Display_Value", resourceCulture); }
        }

        public static string PaperUnit_Point_Display_Value {
            get { return ResourceManager.GetString("PaperUnit_Point_Display_Value", resourceCulture); }
        }

        public static string Warning_Positive {
            get { return ResourceManager.GetString("Warning_Positive", resourceCulture); }
        }
    }
}

namespace TeltaTro.RasterEngine.UI.Resources {
    /// <summary>
    ///   The raster add-in's strings (Strings.resx), read by 008, 009 and 011 through the
    ///   ResourceManager; a property for each key that the code reads as one.
    /// </summary>
    public class Strings {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Strings() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TeltaTro.RasterEngine.UI.Resources.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string Default_CalculatorDockPanel_Width {
            get {
                return ResourceManager.GetString("Default_CalculatorDockPanel_Width", resourceCulture);
            }
        }

        public static string Ribbon_Classified {
            get {
                return ResourceManager.GetString("Ribbon_Classified", resourceCulture);
            }
        }

        public static string Ribbon_Classify_TooltipDescripton {
            get {
                return ResourceManager.GetString("Ribbon_Classify_TooltipDescripton", resourceCulture);
            }
        }

        public static string Ribbon_Clip {
            get {
                return ResourceManager.GetString("Ribbon_Clip", resourceCulture);
            }
        }

        public static string Ribbon_Clip_TooltipDescripton {
            get {
                return ResourceManager.GetString("Ribbon_Clip_TooltipDescripton", resourceCulture);
            }
        }

        public static string WindowCaption_Calculator {
            get {
                return ResourceManager.GetString("WindowCaption_Calculator", resourceCulture);
            }
        }

        public static string WindowCaption_CellValue {
            get {
                return ResourceManager.GetString("WindowCaption_CellValue", resourceCulture);
            }
        }

        public static string WindowCaption_Classify {
            get {
                return ResourceManager.GetString("WindowCaption_Classify", resourceCulture);
            }
        }

        public static string WindowCaption_Clip {
            get {
                return ResourceManager.GetString("WindowCaption_Clip", resourceCulture);
            }
        }

        public static string WindowCaption_Color {
            get {
                return ResourceManager.GetString("WindowCaption_Color", resourceCulture);
            }
        }
    }
}

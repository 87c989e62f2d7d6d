namespace TeltaTro.MelsaNex.MIDisplayRssFeed.Properties {
    using System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("TeltaTro.MelsaNex.MIDisplayRssFeed.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The feed could not be displayed..
        /// </summary>
        internal static string ErrorDisplayingFeed {
            get {
                return ResourceManager.GetString("ErrorDisplayingFeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to News.
        /// </summary>
        internal static string NewsFeedTitle {
            get {
                return ResourceManager.GetString("NewsFeedTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No updates are available..
        /// </summary>
        internal static string NoUpdatesAvailable {
            get {
                return ResourceManager.GetString("NoUpdatesAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Product Update.
        /// </summary>
        internal static string ProductUpdateFeedTitle {
            get {
                return ResourceManager.GetString("ProductUpdateFeedTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Notifications.
        /// </summary>
        internal static string RssExceptionCaption {
            get {
                return ResourceManager.GetString("RssExceptionCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Read more.
        /// </summary>
        internal static string ViewRssFeed {
            get {
                return ResourceManager.GetString("ViewRssFeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The feed could not be fetched. Check the internet connection and try again..
        /// </summary>
        internal static string WebErrorDisplayingFeed {
            get {
                return ResourceManager.GetString("WebErrorDisplayingFeed", resourceCulture);
            }
        }
    }
}

namespace TeltaTro.MelsaNex.MIDisplayRssFeed.Properties {
    
    /// <summary>
    /// The feed checks' settings. The string settings ending in Date, Feed, TimeOut, Frequency and
    /// the RssUrlFor... names are registry value names under TeltatroBase\version; the others are
    /// the defaults and limits used when the registry has no valid value.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Software\\TeltaTro\\MelsaNex")]
        public string TeltatroBase { get { return ((string)(this["TeltatroBase"])); } }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Software\\Wow6432Node\\TeltaTro\\MelsaNex")]
        public string TeltatroBase64 { get { return ((string)(this["TeltatroBase64"])); } }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("x64")]
        public string PlatformSuffixFor64Bit { get { return ((string)(this["PlatformSuffixFor64Bit"])); } }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("LastNewsCheckDate")]
        public string LastNewsCheckDate { get { return ((string)(this["LastNewsCheckDate"])); } }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("LastFailedNewsCheckAttemptedDate")]
        public string LastFailedNewsCheckAttemptedDate { get { return ((string)(this["LastFailedNewsCheckAttemptedDate"])); } }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("NewsPublishDate")]
        public string NewsPublishDate { get { return ((string)(this["NewsPublishDate"])); } }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("NewsFeed")]
        public string NewsFeed { get { return ((string)(this["NewsFeed"])); } }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("FeedTimeOut")]
        public string FeedTimeOut { get { return ((string)(this["FeedTimeOut"])); } }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("RssUrlForNewsUpdate")]
        public string RssUrlForNewsUpdate { get { return ((string)(this["RssUrlForNewsUpdate"])); } }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1/rss/news.xml")]
        public string RssUrlForNewsUpdateDefault { get { return ((string)(this["RssUrlForNewsUpdateDefault"])); } }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("NewsFeedFrequency")]
        public string NewsFeedFrequency { get { return ((string)(this["NewsFeedFrequency"])); } }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("LastProductUpdateDate")]
        public string LastProductUpdateDate { get { return ((string)(this["LastProductUpdateDate"])); } }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("LastFailedProductUpdateAttemptedDate")]
        public string LastFailedProductUpdateAttemptedDate { get { return ((string)(this["LastFailedProductUpdateAttemptedDate"])); } }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ProductUpdatePublishDate")]
        public string ProductUpdatePublishDate { get { return ((string)(this["ProductUpdatePublishDate"])); } }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ProductUpdate")]
        public string ProductUpdate { get { return ((string)(this["ProductUpdate"])); } }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("RssUrlForProductUpdate")]
        public string RssUrlForProductUpdate { get { return ((string)(this["RssUrlForProductUpdate"])); } }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1/rss/productupdate.xml")]
        public string RssUrlForProductUpdateDefault { get { return ((string)(this["RssUrlForProductUpdateDefault"])); } }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1/rss/productupdate64.xml")]
        public string RssUrlForProductUpdateDefault64Bit { get { return ((string)(this["RssUrlForProductUpdateDefault64Bit"])); } }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ProductUpdateFrequency")]
        public string ProductUpdateFrequency { get { return ((string)(this["ProductUpdateFrequency"])); } }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("30")]
        public int FeedTimeOutDefault { get { return ((int)(this["FeedTimeOutDefault"])); } }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int MinFeedTimeOutValue { get { return ((int)(this["MinFeedTimeOutValue"])); } }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("300")]
        public int MaxFeedTimeOutValue { get { return ((int)(this["MaxFeedTimeOutValue"])); } }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int MinDelayAfterFailedCheck { get { return ((int)(this["MinDelayAfterFailedCheck"])); } }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int NewsFeedFrequencyDefault { get { return ((int)(this["NewsFeedFrequencyDefault"])); } }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int MinNewsFeedFrequency { get { return ((int)(this["MinNewsFeedFrequency"])); } }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("365")]
        public int MaxNewsFeedFrequency { get { return ((int)(this["MaxNewsFeedFrequency"])); } }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("7")]
        public int ProductUpdateFrequencyDefault { get { return ((int)(this["ProductUpdateFrequencyDefault"])); } }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int MinProductUpdateFrequency { get { return ((int)(this["MinProductUpdateFrequency"])); } }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("365")]
        public int MaxProductUpdateFrequency { get { return ((int)(this["MaxProductUpdateFrequency"])); } }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool NewsFeedDefault { get { return ((bool)(this["NewsFeedDefault"])); } }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ProductUpdateDefault { get { return ((bool)(this["ProductUpdateDefault"])); } }
    }
}

namespace TeltaTro.RasterEngine.UI.SyntaxEditorControl.Properties
{
    
    
    /// <summary>
    /// Provides a base implementation of the application settings persistence feature 
    /// that applications can inherit from to implement their own settings. 
    /// This class also provides the ability to automatically save and restore user 
    /// settings when an application is upgraded using the Settings designer in Visual Studio.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.9.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        /// <summary>
        /// Gets the default settings instance.
        /// </summary>
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
    }
}

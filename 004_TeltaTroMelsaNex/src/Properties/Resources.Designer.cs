namespace MiInteropManager.Properties
{
    /// <summary>
    /// The library service strings (Resources.resx beside this file).
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("MiInteropManager.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string LS_Exception_IncorrectFormatURL => ResourceManager.GetString("LS_Exception_IncorrectFormatURL", Culture);
        internal static string LS_Exception_XMLElementMissing => ResourceManager.GetString("LS_Exception_XMLElementMissing", Culture);
        internal static string LS_Exception_RecordMissing_Path => ResourceManager.GetString("LS_Exception_RecordMissing_Path", Culture);
        internal static string LS_Exception_RecordMissing_Metadata => ResourceManager.GetString("LS_Exception_RecordMissing_Metadata", Culture);
        internal static string LS_Exception_RecordMissing_Viewer => ResourceManager.GetString("LS_Exception_RecordMissing_Viewer", Culture);
        internal static string LS_Exception_MetadataSaveError => ResourceManager.GetString("LS_Exception_MetadataSaveError", Culture);
        internal static string LS_Exception_MetadataSaveErrorWithException => ResourceManager.GetString("LS_Exception_MetadataSaveErrorWithException", Culture);
        internal static string LS_MsgBox_ReadOnlyFolder => ResourceManager.GetString("LS_MsgBox_ReadOnlyFolder", Culture);
        internal static string LS_MsgBox_InsufficentUserRights => ResourceManager.GetString("LS_MsgBox_InsufficentUserRights", Culture);
        internal static string LS_MsgBox_ValueBetween => ResourceManager.GetString("LS_MsgBox_ValueBetween", Culture);
        internal static string LS_MsgBox_ValueGreater => ResourceManager.GetString("LS_MsgBox_ValueGreater", Culture);
        internal static string LS_MsgBox_ValueLesser => ResourceManager.GetString("LS_MsgBox_ValueLesser", Culture);
        internal static string LS_MsgBoxTitle_LSException => ResourceManager.GetString("LS_MsgBoxTitle_LSException", Culture);
        internal static string LS_SelectLibraryFolder => ResourceManager.GetString("LS_SelectLibraryFolder", Culture);
        internal static string LS_TxtMsg_ServerStatusAvailable => ResourceManager.GetString("LS_TxtMsg_ServerStatusAvailable", Culture);
        internal static string LS_TxtMsg_ServerStatusUnavailable => ResourceManager.GetString("LS_TxtMsg_ServerStatusUnavailable", Culture);
        internal static string LS_TxtMsg_ServerStatusUnknown => ResourceManager.GetString("LS_TxtMsg_ServerStatusUnknown", Culture);
    }
}

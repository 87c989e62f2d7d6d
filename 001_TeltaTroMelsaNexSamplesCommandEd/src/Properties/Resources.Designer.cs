using System.Globalization;
using System.Resources;

namespace TeltaTro.MelsaNex.Samples.CommandEditor.Properties
{
    /// <summary>
    /// Strings of Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager _resourceManager;

        internal static ResourceManager ResourceManager =>
            _resourceManager ?? (_resourceManager = new ResourceManager("TeltaTro.MelsaNex.Samples.CommandEditor.Properties.Resources", typeof(Resources).Assembly));

        internal static CultureInfo Culture { get; set; }

        internal static string Error_Invalid_KeyGesture => ResourceManager.GetString("Error_Invalid_KeyGesture", Culture);
        internal static string KeyGestureEditor_Error_Access_Mnu => ResourceManager.GetString("KeyGestureEditor_Error_Access_Mnu", Culture);
        internal static string KeyGestureEditorDialog_Error_CommandXml => ResourceManager.GetString("KeyGestureEditorDialog_Error_CommandXml", Culture);
        internal static string KeyGestureEditorDialog_Error_MnuMissing => ResourceManager.GetString("KeyGestureEditorDialog_Error_MnuMissing", Culture);
        internal static string KeyGestureEditorDialog_Msg_Update_Success => ResourceManager.GetString("KeyGestureEditorDialog_Msg_Update_Success", Culture);
        internal static string KeyGestureEditorDialog_Msg_Restore_Success => ResourceManager.GetString("KeyGestureEditorDialog_Msg_Restore_Success", Culture);
    }
}

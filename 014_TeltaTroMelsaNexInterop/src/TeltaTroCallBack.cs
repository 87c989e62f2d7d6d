/*
 * Receives host notifications through COM and forwards each one to the TeltaTroApplication held in
 * its property, which must be set before the host calls in. The two notifications that return an
 * int return 0 after forwarding.
 */
namespace TeltaTro.MelsaNex.Interop
{
    using System.ComponentModel;
    using System.Runtime.InteropServices;

    /// <summary>
    /// No class interface is generated; COM sees the object only through ITeltaTroCallback.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class TeltaTroCallBack : ITeltaTroCallback
    {
        private TeltaTroApplication _teltatroApplication;

        public TeltaTroApplication TeltaTroApplication
        {
            get { return _teltatroApplication; }
            set { _teltatroApplication = value; }
        }

        public int WindowContentsChanged(uint windowId)
        {
            _teltatroApplication.OnWindowContentsChanged(windowId);
            return 0;
        }

        public int SetStatusText(string text)
        {
            _teltatroApplication.OnStatusBarTextChanged(text);
            return 0;
        }

        /// <summary>
        /// commandInfo is split on commas, and the eighth field is passed on as the menu item id.
        /// For example, "a,b,c,d,e,f,g,42" raises id 42. Strings with fewer than eight fields are
        /// ignored, and a non-numeric field makes uint.Parse throw.
        /// </summary>
        public void MenuItemHandler(string commandInfo)
        {
            var callbackParams = commandInfo.Split(',');
            if (8 <= callbackParams.Length)
            {
                uint id = uint.Parse(callbackParams[7]);
                _teltatroApplication.OnMenuItemClick(id);
            }
        }
    }
}

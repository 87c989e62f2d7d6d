using TeltaTro.RasterEngine.UI.Resources;
using System;
using System.Windows;

namespace TeltaTro.RasterEngine.OM
{
    /// <summary>
    /// Class defines displaying of an exception message to the user.
    /// </summary>
    public class ExceptionManager
    {
        /// <summary>
        /// The caption is read once per instance from the resources, so both message overloads
        /// share the same title.
        /// </summary>
        readonly string _caption = Strings.ResourceManager.GetString("TeltaTro_Raster_Title");


        /// <summary>
        /// Method to show the messaegs to user.
        /// </summary>
        /// <param name="message">message string</param>
        public void DisplayMessage(string message)
        {
            MessageBox.Show(message, this._caption);
        }

        /// <summary>
        /// Method to show the exception messaegs to user.
        /// </summary>
        /// <param name="exception">exception to be shown to user</param>
        public void DisplayMessage(Exception exception)
        {
            // Only the exception's Message is shown; the stack trace and any inner exception are
            // not displayed.
            MessageBox.Show(exception.Message, _caption, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}

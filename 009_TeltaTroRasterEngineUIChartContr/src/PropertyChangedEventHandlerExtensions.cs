using System.ComponentModel;

namespace TeltaTro.RasterEngine.UI.ChartControl
{
    public static class PropertyChangedEventHandlerExtensions
    {
        /// <summary>
        /// Raises PropertyChanged for the property, when anyone listens.
        /// </summary>
        public static void RaiseEvent(this PropertyChangedEventHandler handler, object sender, string propertyName)
        {
            if (handler != null)
                handler(sender, new PropertyChangedEventArgs(propertyName));
        }
    }
}

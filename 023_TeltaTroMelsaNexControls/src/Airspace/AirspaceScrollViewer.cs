using System;
using System.Windows.Controls;

namespace TeltaTro.MelsaNex.Airspace
{
    /// <summary>
    /// The scroll viewer of a layout page, which holds the page canvas and its hosted map
    /// windows. Dispose lets go of the content.
    /// </summary>
    public class AirspaceScrollViewer : ScrollViewer, IDisposable
    {
        private bool _disposed;

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            Content = null;
        }
    }
}

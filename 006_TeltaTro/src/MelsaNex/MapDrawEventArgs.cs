using System;
using TeltaTro.MelsaNex.Interop;
using TeltaTro.MelsaNex;

namespace TeltaTro.MelsaNex
{
    /// <summary>
    /// This describes the event that is triggered after a layer has been
    /// drawn in a window.
    /// </summary>
	public class MapDrawEventArgs : EventArgs
	{
		/// <summary>
		/// Handlers set this flag; the last handler to write it wins.
		/// </summary>
		private bool _cancel = false;

        private long _mapWindowID;
        private int _layerID;
        private MapDrawEventType _drawEventType;

        //new items
        private int _mapBasicWindowID;
        private double _zoomValue;
        private double _scaleValue;
        private string _mapDistanceUnits;
        private double _windowClientWidth;
        private double _windowClientHeight;
        private string _windowTitle;


        public MapDrawEventArgs( long MapWindowID, int LayerID, double zoom, double scale, string mapDistanceUnit, double windowClientWidth, double windowClientHeight, string windowTitle, MapDrawEventType eventType )
        {
            _mapWindowID = MapWindowID;
            _layerID = LayerID;
            _drawEventType = eventType;

            // Resolved once at construction, unlike the other event classes, so it stays fixed
            // even if the window changes later.
            _mapBasicWindowID = InteropUtility.MapBasicWindowIDFromWindow(MapWindowID);
            _zoomValue = zoom;
            _scaleValue = scale;
            _mapDistanceUnits = mapDistanceUnit;
            _windowClientWidth = windowClientWidth;
            _windowClientHeight = windowClientHeight;
            _windowTitle = windowTitle;
        }

        public long GetMapWindowID()
        {
            return _mapWindowID;
        }

        /// <summary>
        /// The integer Id of the mapper in the MapBasic world.
        /// </summary>
        public int MapBasicWindowID
        {
            get
            {
                return _mapBasicWindowID;
            }
        }

        public int GetLayerID()
        {
            return _layerID;
        }

        /// <summary>
        /// The enum is returned as an int for callers that cannot use the enum type.
        /// </summary>
        public int GetDrawEventType()
        {
            return (int)_drawEventType;
        }

        public double GetZoomValue()
        {
            return _zoomValue;
        }

        public double GetScaleValue()
        {
            return _scaleValue;
        }

        public string GetMapDistanceUnit()
        {
            return _mapDistanceUnits;
        }

        /// <summary>
        /// Client size is in whatever units the native caller passed.
        /// </summary>
        public double GetWindowClientWidth()
        {
            return _windowClientWidth;
        }

        public double GetWindowClientHeight()
        {
            return _windowClientHeight;
        }

        public string GetWindowTitle()
        {
            return _windowTitle;
        }

		/// <summary>
        /// Sets/gets the Cancel field. If true the draw event will be canceled.
        /// </summary>
        /// <remarks>
        /// <para>Setting Cancel may not have an effect in certain circumstances.
        /// For example, if another event handler handles this event after yours 
        /// and also sets Cancel to false, setting it to true in your event handler 
        /// will have no effect on the overall cancel state.
        /// </para>
        /// </remarks>
        public bool Cancel
		{
			get	{ return _cancel; }
			set 
			{	
				_cancel = value; 
			}
		}
	}// class
} // namespace

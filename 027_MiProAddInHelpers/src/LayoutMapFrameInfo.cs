/*
 * Holds a map window's and layout frame's IDs, zoom, scale, size, name and distance units as a
 * bindable object that raises PropertyChanged only when a setter actually changes its field.
 * Double properties treat nearly equal values as unchanged through CompareDoubles, while integer
 * and string properties use exact comparison.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace MiProAddInHelpers
{
    public class LayoutMapFrameInfo : INotifyPropertyChanged, ICloneable
    {
        //Values of variables
        private int _mapWindowID;
        private int _mapLayoutFrameID;
        private double _mapZoom;
        private double _mapScale;
        private double _mapWindowWidth;
        private double _mapWindowHeight;
        private string _mapWindowName;
        private string _mapDistanceUnits;

        public event PropertyChangedEventHandler PropertyChanged;

        //Constructor
        public LayoutMapFrameInfo()
        {
            // Assignments go through the setters, but no subscriber can be attached yet, and zero
            // values match the default fields, so they leave them untouched; MapLayoutFrameID
            // keeps its default of 0.
            MapWindowID = 0;
            MapZoom = 0;
            MapScale = 0;
            MapWindowHeight = 0;
            MapWindowWidth = 0;
            MapWindowName = "";
            MapDistanceUnits = "mi";
        }

        //Properties
        public int MapWindowID
        {
            get { return _mapWindowID; }
            set
            {
                if (value != _mapWindowID)
                {
                    _mapWindowID = value;
                    NotifyPropertyChanged("MapWindowID");
                }
            }
        }

        public int MapLayoutFrameID
        {
            get { return _mapLayoutFrameID; }
            set
            {
                if (value != _mapLayoutFrameID)
                {
                    _mapLayoutFrameID = value;
                    NotifyPropertyChanged("MapLayoutFrameID");
                }
            }
        }

        public double MapZoom
        {
            get { return _mapZoom; }
            set
            {
                // Compare scales the tolerance by the incoming value, so a near-equal value is
                // dropped rather than stored, as in the other double setters: with 50000 held,
                // 50000.4 falls within 0.500004 and the field stays 50000; setting exactly 0 needs
                // an exact match because the tolerance becomes 0.
                if (CompareDoubles.Compare(value, _mapZoom) == false)
                {
                    _mapZoom = value;
                    NotifyPropertyChanged("MapZoom");
                }
            }
        }

        public double MapScale
        {
            get { return _mapScale; }
            set
            {
                if (CompareDoubles.Compare(value, _mapScale) == false)
                {
                    _mapScale = value;
                    NotifyPropertyChanged("MapScale");
                }
            }
        }

        public double MapWindowWidth
        {
            get { return _mapWindowWidth; }
            set
            {
                if (CompareDoubles.Compare(value, _mapWindowWidth) == false)
                {
                    _mapWindowWidth = value;
                    NotifyPropertyChanged("MapWindowWidth");
                }
            }
        }

        public double MapWindowHeight
        {
            get { return _mapWindowHeight; }
            set
            {
                if (CompareDoubles.Compare(value, _mapWindowHeight) == false)
                {
                    _mapWindowHeight = value;
                    NotifyPropertyChanged("MapWindowHeight");
                }
            }
        }

        public string MapWindowName
        {
            get { return _mapWindowName; }
            set
            {
                if (value != _mapWindowName)
                {
                    _mapWindowName = value;
                    NotifyPropertyChanged("MapWindowName");
                }
            }
        }


        public string MapDistanceUnits
        {
            get { return _mapDistanceUnits; }
            set
            {
                // The change test uses the raw value, but the field stores the abbreviation
                // returned by TeltaTroProAddInUtilities.GetSupportedLengthAbbr, so a different
                // spelling can raise the event even when the stored text ends up the same.
                if (value != _mapDistanceUnits)
                {
                    _mapDistanceUnits = TeltaTroProAddInUtilities.GetSupportedLengthAbbr(value);
                    NotifyPropertyChanged("MapDistanceUnits");
                }
            }
        }


        //Methods
        public void Update(LayoutMapFrameInfo newMapFrameInfo)
        {
            // Only window ID, scale, name and units are copied; zoom, width, height and layout
            // frame ID keep their current values.
            MapWindowID = newMapFrameInfo.MapWindowID;
            MapScale = newMapFrameInfo.MapScale;
            MapWindowName = newMapFrameInfo.MapWindowName;
            MapDistanceUnits = newMapFrameInfo.MapDistanceUnits;
        }

        private void NotifyPropertyChanged(String info)
        {
            // Without subscribers the delegate is null, so changes are stored silently.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }


        public object Clone()
        {
            // Shallow copy: the clone shares string references and carries the same
            // PropertyChanged subscribers as this instance.
            return MemberwiseClone();
        }

    }
}

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Security;
using System.Collections;
namespace TeltaTro.MelsaNex
{
    /// <summary>
    /// Carries only the library service mode; the setter lets a handler change the mode seen by
    /// handlers that run after it.
    /// </summary>
    public class LibraryServiceEventArgs : EventArgs
    {
        private eLibServiceMode _LibSrvcMode;
        /// <summary>
        /// Gets sets property for the library service mode. i.e shared or personal
        /// </summary>
        public eLibServiceMode LibSrvcMode
        {
            get { return _LibSrvcMode; }
            set { _LibSrvcMode = value; }
        }

        public LibraryServiceEventArgs(eLibServiceMode LibSrvcMode)
        {
            _LibSrvcMode = LibSrvcMode;
        }

    }

    public class LayerSelectionChangedEventArgs : EventArgs
    {
        IEnumerable<KeyValuePair<int, int>> _items;
        /// <summary>
        /// The sequence is kept by reference, not copied, so a lazy or later-changed source is read
        /// anew on each enumeration; null is accepted and returned as is.
        /// </summary>
        public LayerSelectionChangedEventArgs(IEnumerable<KeyValuePair<int, int>> items)
        {
            _items = items;
        }
        /// <summary>
        /// Gets the enumerable list of items that correspond to windows and layer cues that are a part of the selection.
        /// </summary>
        public IEnumerable<KeyValuePair<int, int>> Items
        {
            get { return _items; }
            set { _items = value; }
        }
    }

    /// <summary>
    /// Event Arguments for when Map Time Settings changes.
    /// </summary>
    public class MapTimeSettingsChangedEventArgs : WindowEventArgs
    {
        int _whatChanged;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="windowId">Window id for the affected window.</param>
        /// <param name="whatChanged">Bitmask representing what aspect of Map Time Settings changed.</param>
        public MapTimeSettingsChangedEventArgs(long windowId, int whatChanged)
            : base(windowId)
        {
            // The value is stored as given and never checked, so bits outside any defined flag
            // pass through unchanged; a handler should test individual bits rather than compare
            // the whole value.
            _whatChanged = whatChanged;
        }

        /// <summary>
        /// Gets and Sets the bitmask representing what aspect of Map Time Settings changed.
        /// </summary>
        public int WhatChanged { get { return _whatChanged; } set { _whatChanged = value; } }
    }

    /// <summary>
    /// Names which kind of session preference changed; the setter lets an earlier handler change
    /// what later handlers read.
    /// </summary>
    public class ManagedSessionPreferencesChangedEventArgs : EventArgs
    {
        private eManagedPreferenceType _prefType;
        /// <summary>
        /// Construct the event arguments
        /// </summary>
        public ManagedSessionPreferencesChangedEventArgs(eManagedPreferenceType prefType)
        {
            _prefType = prefType;
        }
        /// <summary>
        /// Gets and Sets the type of preference that was changed
        /// </summary>
        public eManagedPreferenceType PreferenceType { get { return _prefType; } set { _prefType = value; } }
    }
}

/*
 * Describes a layer event in a map window: the window ID, a layer ID, whether that ID names a
 * group, the event type, and flags for ungroup-all, private-table basis and override changes.
 * There are four constructors. One builds an ungroup event, one a general event with a group flag,
 * one a change event that records whether display overrides changed, and one a window-only event
 * with no layer. Values are set once and read through getter methods, and the MapBasic window ID
 * is converted on each read.
 */
using System;
using TeltaTro.MelsaNex.Interop;
using System.Runtime.InteropServices;

namespace TeltaTro.MelsaNex
{
    public partial class LayerEventArgs : EventArgs
    {
        private long _mapWindowID;
        private int _layerID;
        private bool _bLayerIdIsGroup;
        private LayerEventTypes _eLayerEventType;
        private bool _bUngroupAll;
        private bool _bPrivateTableBased;
        private bool _bOverridesChanged;

        /// <summary>
        /// Always produces an Ungroup event on a group ID. The bUngroupOperation argument is not
        /// stored, so only bUngroupAll tells calls apart.
        /// </summary>
        public LayerEventArgs(long MapWindowID, int LayerID, bool bUngroupOperation, bool bUngroupAll)
        {
            _mapWindowID = MapWindowID;
            _layerID = LayerID;
            _bLayerIdIsGroup = true;
            _eLayerEventType = LayerEventTypes.Ungroup;
            _bUngroupAll = bUngroupAll;
            _bOverridesChanged = false;
            init();
        }

        public LayerEventArgs(long MapWindowID, int LayerID, bool bIdIsGroup, LayerEventTypes eLayerEventType)
        {
            _mapWindowID = MapWindowID;
            _layerID = LayerID;
            _bLayerIdIsGroup = bIdIsGroup;
            _eLayerEventType = eLayerEventType;
            _bOverridesChanged = false;
            init();
        }

        /// <summary>
        /// _bLayerIdIsGroup is forced false, so this form always describes a single layer rather
        /// than a group.
        /// </summary>
        public LayerEventArgs(long MapWindowID, int LayerID, LayerEventTypes eLayerEventType, bool bOverridesChanged)
        {
            _mapWindowID = MapWindowID;
            _layerID = LayerID;
            _bLayerIdIsGroup = false;
            _eLayerEventType = eLayerEventType;
            _bOverridesChanged = bOverridesChanged;
            init();
        }

        /// <summary>
        /// In this window-only form, a layer ID of -1 and the Invalid event type mark that no layer
        /// is involved. Unlike the other three constructors, this one does not call init().
        /// </summary>
        public LayerEventArgs(long MapWindowID)
        {
            _mapWindowID = MapWindowID;
            _layerID = -1;
            _bLayerIdIsGroup = false;
            _eLayerEventType = LayerEventTypes.Invalid;
            _bPrivateTableBased = false;
            _bOverridesChanged = false;
        }

        public long GetMapWindowID()
        {
            return _mapWindowID;
        }

        public int MapBasicWindowID
        {
            get
            {
                return InteropUtility.MapBasicWindowIDFromWindow(_mapWindowID);
            }
        }

        public int GetLayerID()
        {
            return _layerID;
        }

        public LayerEventTypes GetLayerEventType()
        {
            return _eLayerEventType;
        }

		[return: MarshalAs(UnmanagedType.U1)]
        public bool GetIdIsGroup()
        {
            return _bLayerIdIsGroup;
        }

		[return: MarshalAs(UnmanagedType.U1)]
        public bool IsUngroupAll()
        {
            return _bUngroupAll;
        }

		[return: MarshalAs(UnmanagedType.U1)]
        public bool IsPrivateTableBased()
        {
            return _bPrivateTableBased;
        }

        /// <summary>
        /// To determine the LaterChanged is due to operation "Layer Control propertities change" 
        /// or "DisplayOverrides"(Theme, Label, Cosmetic, Map Extent).
        /// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
        public bool GetOverridesChanged()
        {
            return _bOverridesChanged;
        }
    }
} // namespace

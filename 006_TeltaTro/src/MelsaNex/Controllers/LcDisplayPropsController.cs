using TeltaTro.MelsaNex.Collections;
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Interop;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace TeltaTro.MelsaNex.Controllers
{
    #region Class Definition

    /// <summary>
    /// Edits go to a private copy of the layer list; the original only changes through
    /// PreviewChanges, OnOK or OnCancel, which merge a copy back into it.
    /// </summary>
    public partial class LcDisplayPropsController : ILcDisplayPropsController, IDisposable
	{
        private EventHandler _mfDisplayPropsDirtyChangedEvent;
        private ILcController _lccontroller;
        private LcDisplayPropsView _lcDisplayPropsView;
        /// <summary>
        /// The list passed in by the caller; Dispose never releases it, only the two clones made
        /// here.
        /// </summary>
        private LayerDefinitionList _layerDefListOrg;
        private LayerDefinitionList _layerDefListCopy;
        /// <summary>
        /// Snapshot taken at construction, before any edit, so a cancel after preview can restore
        /// the original state.
        /// </summary>
        private LayerDefinitionList _layerDefListSaved;
        private bool _previewed;
        private bool _modalContext;
        private bool _dlgOverHideDisplay;
        private bool _dlgOverHideLabel;
        private bool _bIgnoreHelpRequests;

        #region Constructor(s)

        public LcDisplayPropsController( LayerDefinitionList layerDefList, bool bModalContext, ILcController controller )
		{
            _lccontroller = controller;
            _layerDefListOrg = layerDefList;
            // Both clones are taken before Reset, so the saved snapshot and the working copy start
            // from the same unedited values.
            _layerDefListCopy = (LayerDefinitionList)layerDefList.Clone();
            _layerDefListSaved = (LayerDefinitionList)layerDefList.Clone();   // For preview purposes
            _previewed = false;
            _modalContext = bModalContext;
            _dlgOverHideDisplay = false;
            _dlgOverHideLabel = false;
            // Clears dirty bits on the working copy so that only edits made in the dialog count as
            // changes.
            _layerDefListCopy.Reset();          // Initialize the dirty bits for each copied LayerDef
            _bIgnoreHelpRequests = false;
        }

        #endregion

        /// <summary>
        /// Releases only the two clones and sets them to null, so a second call finds nothing left
        /// to release.
        /// </summary>
        protected virtual void Dispose( bool disposing )
        {
            if( disposing )
            {
                // Call this here (instead of destructor) to ensure cleanup in managed memory
                // space happens in a timely and deterministic fashion

                LayerDefinitionList tempList;
                tempList = _layerDefListCopy;
                if (tempList!=null) {
                    tempList.Dispose();
                    _layerDefListCopy=null;
                }
                tempList = _layerDefListSaved;
                if (tempList!=null) {
                    tempList.Dispose();
                    _layerDefListSaved=null;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #region ILcDisplayPropsController Implementations

        public virtual LayerDefinitionList  GetLayerDefinitionList()
		{
            return this._layerDefListCopy;
		}

		//This function performs a move from the control object layerDefList_Copy
		//to what we want for the display (all layers in passed in layer definition list).
		//The _layerListCopy is not destroyed - this is true whether the selected item is a layer or a theme
		//This can be called for OK as well as as Preview

		public virtual void PreviewChanges()
		{
			// With nothing changed there is no merge and no event, and _previewed stays as it was.
			if(_layerDefListCopy.Dirty)
			{
                // The merge is not cascaded here, while OnOK cascades; a preview therefore leaves
                // child themes alone until OK.
                this._layerDefListOrg.Merge(this._layerDefListCopy, false);     // Not cascaded (when from preview)
                this.RaiseEvent();

                // Not strictly necessary to integrate these 2 lines into the above Cascade Merge, but do so AFTER RaiseEvent,
                //   so that cloned (copied) "list" remains dirty (with all changes), in case cascade changes were marked dirty
                _layerDefListCopy.Reset();  // Reset dirty bits after merge to ORIGINAL
                // Once set, this is never cleared, so a cancel restores the snapshot even after
                // several previews.
                _previewed = true;          // Mark as previewed for handling cancel logic; don't reset; still valid
            }
		}

        /// <summary>
        /// Passes for layer n are read from toolList at offset iNewPassCount * n. For example, 3
        /// passes with offset 2 read toolList[6..8].
        /// </summary>
        public virtual void UpdateLayerDefToolList( LayerDefinition layerDef, int iNewPassCount, ToolSettingsWrapperList toolList, int iLayerOffset )
		{
            //Either add or remove passes
            int numberToDelete;
            // A positive difference means the layer has more passes than requested, so the surplus
            // entries at the end are removed.
            numberToDelete = (layerDef.DisplayProps.ToolSettingsList.Count - iNewPassCount);
            if(numberToDelete>0)
            {
                // Indexing from startIndex + numberToDelete removes the last entry each time. For
                // example, Count 5 and 2 new passes gives startIndex 2, which removes indexes 4
                // and then 3.
                int startIndex=layerDef.DisplayProps.ToolSettingsList.Count-numberToDelete-1;
                do
                {
                    layerDef.DisplayProps.ToolSettingsList.Remove(layerDef.DisplayProps.ToolSettingsList[startIndex+numberToDelete]);
                    numberToDelete--;
                } while(numberToDelete>0);
            }
            int jump;
            jump = iNewPassCount*iLayerOffset;
            for(int i=0;i<iNewPassCount;i++)
            {
                // Past the end of the current list a clone is appended, so the layer does not
                // share the wrapper held in toolList.
                if (i > (layerDef.DisplayProps.ToolSettingsList.Count - 1))
                {
                    layerDef.DisplayProps.ToolSettingsList.Add((ToolSettingsWrapper)toolList[i + jump].Clone());
                }
                else if (layerDef.DisplayProps.ToolSettingsList[i] != toolList[i + jump])
                {
                    layerDef.DisplayProps.ToolSettingsList[i].Merge(toolList[i+jump]);
                }
            }
		}

        public virtual Boolean StoreMetaData()
		{
            // Only the first layer in the list is used; an empty list fails here.
            LayerDefinition layerDef = this.GetLayerDefinitionList()[0];

            ulong layerHandle = InteropUtility.GetViewLayerHandle( layerDef.MapId.ToUInt32(), layerDef.Id );
            UIntPtr toolHandle = layerDef.DisplayProps.DefToolSettings.FHandle;

            return InteropUtility.StoreMetaData(layerHandle, toolHandle.ToUInt32(), layerDef.DisplayProps.SpecifiedStyleChar);
		}

        public virtual unsafe void AdjustImageStylePicker( short sAlpha, IntPtr hWindow )
		{
			LayerDefinition layerDef = this.GetLayerDefinitionList()[0];

            UInt64 layerHandle = InteropUtility.GetViewLayerHandle(layerDef.MapId.ToUInt32(), layerDef.Id);
            ImageStylesWrapperList imgStyleList = new ImageStylesWrapperList();

            this.PopulateImageStyleWrapperList( imgStyleList );
            ImageStylesWrapper selectedStyle;
            // Only raster-type layers contribute styles, so a selection with no raster layer
            // throws here.
            if (imgStyleList.Count == 0)
            {
                throw new System.ArgumentException("imgStyleList");
            }
            
            selectedStyle = imgStyleList[0];

            UIntPtr wnd = new UIntPtr(hWindow.ToPointer());

			RasterFinishHandler onFinish   = new RasterFinishHandler(this.OnRasterDialogFinish );
			RasterBeforeWindowCloseHandler onBeforeWindowClose  = new RasterBeforeWindowCloseHandler(this.OnRasterBeforeWindowClose );
            UIntPtr mapId = layerDef.MapId;            
			// The two handlers let the native dialog toggle this view's Enabled state when it
			// finishes or closes.
			if( ( bool )InteropRaster.ShowAdjustStylesDialog(
                new UIntPtr(layerHandle), 
                selectedStyle, 
                sAlpha, 
                onFinish, 
                onBeforeWindowClose, 
                wnd, 
                mapId, 
                layerDef.Id ) 
                )
			{
                // Work around for MR 16512: Controls from the Color Adjustments dialog display behind the Properties dialog.
                // This change ( re-enabling the Display Properties dialog) forces the Property dialog to be re-drawn in front of 
                // Color Adjustments dialog 
                _lcDisplayPropsView.Enabled = false;
			}
		}

        public virtual void GetTableColumns(string tableName, List<string> columnNames )
        {
            InteropUtility.GetTableColumns(tableName, columnNames, ColumnTypeFilter.Undefined);

        }

        public virtual Boolean ShowExpressionDialog(ref string expName, string tableName )
        {
            if (InteropUtility.ShowExpressionDialog(ref expName, tableName))
                return true;
            else
                return false;
        }

        public virtual unsafe Boolean ShowLayerTimePropertiesDialog(ref string mbExp, UIntPtr mapId, int layerId)
        {
            Boolean result = false;
            // A zero map handle or a layer id of -1 skips the native call and returns false.
            if (mapId != UIntPtr.Zero && layerId != -1)
            {
                result = Module1.ShowLayerTimeDialog(mapId.ToPointer(), ref mbExp, layerId, true);
            }
            return result;
        }

		public event EventHandler DisplayPropsDirtyChanged
		{
			// The add and remove accessors are synchronized so that concurrent subscriptions
			// cannot lose a delegate while the list is being combined.
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add
			{
				_mfDisplayPropsDirtyChangedEvent    = ( EventHandler )Delegate.Combine( _mfDisplayPropsDirtyChangedEvent, value );
			}
			[MethodImplAttribute( MethodImplOptions.Synchronized )]
			remove
			{
				_mfDisplayPropsDirtyChangedEvent    = ( EventHandler )Delegate.Remove( _mfDisplayPropsDirtyChangedEvent, value );
			}
		}

		protected void raise_DisplayPropsDirtyChanged( object value0, EventArgs value1 )
		{
			EventHandler handler = _mfDisplayPropsDirtyChangedEvent;

			if( handler != null )
			{
				handler( value0, value1 );
			}
		}

        public virtual void ShowHelp()
        {
            // While this flag is set, every help request is ignored.
            if ( ! _bIgnoreHelpRequests)
            {
                uint helpOffset = 0;
                
                LcDisplayPropsInfo displayInfo = this.GetLayerDefinitionList()[0].DisplayProps;
                
                // The help topic depends on the first layer's type; any type other than the two
                // tested here gets the general topic.
                if (displayInfo.Layer_Type == 256)
                {
                    helpOffset = 10080;
                }
                else if (displayInfo.Layer_Type == 512)
                {
                    helpOffset = 10084;
                }
                else
                {
                    helpOffset = 10022;
                }
                
                InteropUtility.OpenHelpContext(helpOffset);
            }
        }

        public virtual void ShowHelpIS()
        {
            InteropUtility.OpenHelpContext(5045);
        }

        /// <summary>
        /// Only the first raster style is changed, even when several raster layers are selected.
        /// </summary>
        public virtual void SetRasterTranslucency( short sAlpha )
		{
			LayerDefinition layerDef = this.GetLayerDefinitionList()[0];

            UInt64 layerHandle = InteropUtility.GetViewLayerHandle(layerDef.MapId.ToUInt32(), layerDef.Id);
            ImageStylesWrapperList imgStyleList = new ImageStylesWrapperList();

            this.PopulateImageStyleWrapperList( imgStyleList );
            ImageStylesWrapper selectedStyle;
            if (imgStyleList.Count == 0)
            {
                throw new System.ArgumentException("imgStyleList");
            }


            selectedStyle = imgStyleList[0];
            
            InteropRaster.SetRasterTranslucency(new UIntPtr(layerHandle), selectedStyle, sAlpha);
		}

        public virtual short GetRasterTranslucency()
		{
			LayerDefinition layerDef = this.GetLayerDefinitionList() [0];

            UInt64 layerHandle = InteropUtility.GetViewLayerHandle(layerDef.MapId.ToUInt32(), layerDef.Id);
            ImageStylesWrapperList imgStyleList = new ImageStylesWrapperList();

            this.PopulateImageStyleWrapperList( imgStyleList );
            
            if (imgStyleList.Count == 0)
            {
                throw new System.ArgumentException("imgStyleList");
            }
            return InteropRaster.GetRasterTranslucency(imgStyleList[0]);
		}

        /// <summary>
        /// This will refetch style samples based on the passed in layer definition list to get the latest styles.  It will not destroy the layer definition
        /// list that's passed in.
        /// </summary>
        /// <param name="layerDefList"></param>
        public virtual void RefreshStyleSamples(LayerDefinitionList layerDefList, Boolean bSkipObjectFetch )
        {
            LcModelOps.RefreshStyleSamplesForLayers(layerDefList, bSkipObjectFetch);
        }

        public virtual void FreeStyleSamples(LayerDefinitionList layerDefList)
        {
            LcModelOps.FreeStyleSamplesForLayers(layerDefList);
        }

        /// <summary>
        /// The dirty-changed notification is raised with this controller as the sender.
        /// </summary>
        public virtual void RaiseEvent()
        {
            EventHandler eventDel;
            EventArgs eventArgs = new EventArgs();
            eventDel = this._mfDisplayPropsDirtyChangedEvent;    // copy to a local variable before doing a test and call, to be thread-safe
            if (eventDel != null)
                eventDel(this, eventArgs);
        }

        public virtual bool DlgOverHideDisplay
        {
            get
            {
                return _dlgOverHideDisplay;
            }
            set
            {
                _dlgOverHideDisplay = value;
            }
        }

        public virtual bool DlgOverHideLabel
        {
            get
            {
                return _dlgOverHideLabel;
            }
            set
            {
                _dlgOverHideLabel = value;
            }
        }

        public virtual LayerDefinition GetParentLayerDefinition(LayerDefinition layerDef)
        {
            LayerDefinition parentLayerDef;
            // The ItemId uses -1 as its third part when asking for the parent layer.
            ItemId parentId = new ItemId(layerDef.MapId, layerDef.ParentLayer, -1);
            parentLayerDef = this._lccontroller.GetLayerDefinition(parentId);
            return parentLayerDef;
        }
        #endregion

		#region Helper Functions

        private void OnOK()
        {
            // Merges the copy with cascade, then notifies; a clean copy leaves the original and
            // the listeners untouched.
            if (_layerDefListCopy.Dirty)                    // No tests for theme/layer/CM, since all uses same obj (handles all)
            {
                _layerDefListOrg.Merge(_layerDefListCopy, true);    // Cascade changes to child Themes/CMs
                RaiseEvent();
            }
        }

		private void OnCancel()
		{
			// Without a preview the original was never touched, so there is nothing to undo.
			if( _previewed )
			{
                // Restores from the unedited snapshot, cascading so that children previewed with
                // new settings are also put back.
                _layerDefListOrg.Merge( _layerDefListSaved, true);  // Put back to original (so OK can then test dirty flags, etc.)
                
                for (int i = 0; i < _layerDefListOrg.Count; ++i)
                {
                    // Flags every layer before the event is raised, so that handlers see the
                    // cancel.
                    _layerDefListOrg[i].PreviewCanceled = true;     // For charting to use (so that preview does not update styles when canceling)
                }

                RaiseEvent();                                   // Undo the previewed changes for displayed map
			}
		}

        /// <summary>
        /// Populates the toolList with tools based on swatchType.
        /// </summary>
        /// <param name="toolList">ToolList to contain the tools to be used in the swatches</param>
        /// <param name="swatchType"></param>
        /// <returns></returns>
        private unsafe int PopulateToolList(ToolSettingsWrapperList toolList, int swatchType)
        {
            int i;
            int j;
            int iLeastPasses = -1;
            int iNumberPasses = -1;
            ToolSettingsWrapper ts;
            int iCount;
            LayerDefinitionList layerDefList = this.GetLayerDefinitionList();
            for (i = 0; i < layerDefList.Count; ++i)
            {
                if (swatchType == 1) //Line
                {
                    if(!layerDefList[i].DisplayProps.HasLineObj)
                    {
                        continue;
                    }
                }
                else if (swatchType == 2) //Point
                {
                    if (!layerDefList[i].DisplayProps.HasPointObj)
                    {
                        continue;
                    }
                }
                else if (swatchType == 0)   //Region
                {
                    if (!layerDefList[i].DisplayProps.HasRegionObj)
                    {
                        continue;
                    }
                }

                //If type is misc, no need to look for the least number of passes
                iCount = layerDefList[i].DisplayProps.ToolSettingsList.Count;
                if (iCount < iLeastPasses || iLeastPasses == -1)
                {
                    iLeastPasses = iCount;
                }
                if (iCount > iNumberPasses || iNumberPasses == -1)
                {
                    iNumberPasses = iCount;
                }
            } //for i
            
            //Ensure that there is only ONE tool list for all objects
            if (swatchType == 3)
            {
                iNumberPasses = 1;
            }
            else if (iLeastPasses != iNumberPasses)
            {
                Module1.xvt_note2(Module1.strres(18036));
                return -1;
            }

            //Add the tools to the array
            for (i = 0; i <= layerDefList.Count - 1; ++i)
            {
                for (j = 0; j < layerDefList[i].DisplayProps.ToolSettingsList.Count; j++)
                {
                    ts = layerDefList[i].DisplayProps.ToolSettingsList[j];
                    switch(swatchType)
                    {
                        case 0: //Region
                            if(layerDefList[i].DisplayProps.HasRegionObj)
                            {
                                toolList.Add(ts);
                            }
                            break;
                        case 1: //Line
                            if (layerDefList[i].DisplayProps.HasLineObj)
                            {
                                toolList.Add(ts);
                            }
                            break;
                        case 2: //Point
                            if (layerDefList[i].DisplayProps.HasPointObj)
                            {
                                toolList.Add(ts);
                            }
                            break;
                        case 3: //Misc
                            if (layerDefList[i].DisplayProps.HasMiscObj)
                            {
                                toolList.Add(ts);
                            }
                            break;
                    } //switch <- swatchType
                } //j
            } //i

            return iNumberPasses;
        }

        /// <summary>
        /// Populates the toolList with tools based on swatchType.  In each layer there is only one tool list, so simple.
        /// </summary>
        /// <param name="toolList">ToolList to contain the tools to be used in the swatches</param>
        /// <param name="swatchType"></param>
        private void PopulateDefToolList(ToolSettingsWrapperList toolList, int swatchType)
        {
            int i;
            ToolSettingsWrapper ts;
            LayerDefinitionList layerDefList = this.GetLayerDefinitionList();
            for (i = 0; i < layerDefList.Count; ++i)
            {
                //Add the tools to the array
                switch (swatchType)
                {
                    case 0: //Region
                        if(layerDefList[i].DisplayProps.HasRegionObj)
                        {
                            ts = layerDefList[i].DisplayProps.DefToolSettings;
                            toolList.Add(ts);
                        }
                        break;
                    case 1: //Line
                        if (layerDefList[i].DisplayProps.HasLineObj)
                        {
                            ts = layerDefList[i].DisplayProps.DefToolSettings;
                            toolList.Add(ts);
                        }
                        break;
                    case 2: //Point
                        if (layerDefList[i].DisplayProps.HasPointObj)
                        {
                            ts = layerDefList[i].DisplayProps.DefToolSettings;
                            toolList.Add(ts);
                        }
                        break;
                } //switch <- swatchType
            } //i
        }

        private void PopulateImageStyleWrapperList(ImageStylesWrapperList imgStyleList)
        {
            int i;
            LayerDefinitionList layerDefList = this.GetLayerDefinitionList();

            for (i = 0; i < layerDefList.Count; ++i)
            {
                // Only layers of type 4, 16 or 32 carry raster styles that the translucency and
                // adjustment methods read.
                if (layerDefList[i].DisplayProps.Layer_Type == 4 ||
                    layerDefList[i].DisplayProps.Layer_Type == 16 ||
                    layerDefList[i].DisplayProps.Layer_Type == 32)
                {
                    imgStyleList.Add(layerDefList[i].DisplayProps.RasterStyles);
                }
            }
        }

        /// <summary>
        /// The equivalent of PopulateToolList() for Label.  For labels, there is no swatchType as no possibilities of
        /// different styles.  Also, a labelSet only has one style per layer, so there's no need for different styles.
        /// However, for shadow, it needs to uncheck the checkbox.
        /// </summary>
        /// <param name="toolList"></param>
        /// <param name="swatchType"></param>
        private void PopulateLabelToolList(ToolSettingsWrapperList toolList, int swatchType)
        {
            int i;
            LayerDefinitionList layerDefList = this.GetLayerDefinitionList();
            for (i = 0; i < layerDefList.Count; ++i)
            {
                // Text and shadow both add the same label tool settings; any other swatchType adds
                // nothing.
                switch (swatchType)
                {
                    case 1:  // For: Text
                        toolList.Add(layerDefList[i].LabelProps.ToolSettings);
                        break;
                    case 3:  // For: Shadow
                        toolList.Add(layerDefList[i].LabelProps.ToolSettings);
                        break;
                }  // switch
            }  // for
        }  // PopulateLabelToolList

        private void OnRasterDialogFinish(bool bOK, short sAlpha)
		{
			if( bOK )
			{
                _lcDisplayPropsView.RasterAlpha = sAlpha;
            }

			// Toggling Enabled off and then on makes the dialog redraw after the native raster
			// dialog closes.
			_lcDisplayPropsView.Enabled = false;
			_lcDisplayPropsView.Enabled = true;
		}
		private void OnRasterBeforeWindowClose()
		{
			_lcDisplayPropsView.Enabled = true;
		}

		#endregion
    }

    #endregion

}

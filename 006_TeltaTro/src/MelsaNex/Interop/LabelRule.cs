using System;
using System.Collections.Generic;

using TeltaTro.MelsaNex.Collections;
using TeltaTro.MelsaNex.Dialogs;

namespace TeltaTro.MelsaNex.Interop
{
    /// <summary>
    /// LabelRules defines one set of label properties. Labels rules are applied to LayerDefinitions
    /// which belong to a LayerDefinitionList.
    /// </summary>
    public class LabelRule : ILabelRule, IDisposable
	{
        /// <summary>
		/// Initializes a new instance of <see cref="LabelRule"/> class.
        /// </summary>
        /// <param name="layerDefList"></param>
        public LabelRule(LayerDefinitionList layerDefList)
        {
            // The original list is only written to through Merge in Apply; all rule edits go to
            // the working clone.
            _layerDefListOriginal = layerDefList;
            _previewed = false;
            _olderPropsList = new List<LcLabelPropsInfo>();
            // Runs after _olderPropsList exists because it fills that list with snapshots of the
            // original label props.
            GenerateWorkingCopy();
        }

        // clean up
        #region Dispose
        protected virtual void Dispose(bool bDisposing)
		{
            if (bDisposing)
            {
                if (null != _layerDefListWorking)
                {
                    _layerDefListWorking = null;
                }
             }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion Dispose

        /// <summary>
		/// Applies the region automatic size default rule.
        /// </summary>
		public virtual void ApplyRegionAutoSizeDefaultRule()
		{
			// Every region rule below touches only layers that have region objects; other layers
			// keep their working values.
			foreach (LayerDefinition layer in _layerDefListWorking)
			 {
				if (layer.DisplayProps.HasRegionObj)
				 {
					 layer.LabelProps.DefPosition.Value = 0;
                     layer.LabelProps.Offset.Value = 2;
                     layer.LabelProps.AllowOverlap.Value = false;
                     layer.LabelProps.PositionRetry.Value = false;
                     layer.LabelProps.AutoPosition.Value = true;
                     layer.LabelProps.AutoSizes.Value = 4;
                     layer.LabelProps.AllowCallouts.Value = false;
                     layer.LabelProps.SuppressIfNoFit.Value = true;
				}
			}
		}
		
		/// <summary>
		/// Applies the region automatic size with callout rule.
        /// </summary>
		public virtual void ApplyRegionAutoSizeWithCalloutRule()
		{
			foreach (LayerDefinition layer in _layerDefListWorking)
			{
				if (layer.DisplayProps.HasRegionObj)
				{
					layer.LabelProps.DefPosition.Value = 0;
                    layer.LabelProps.Offset.Value = 2;
                    layer.LabelProps.AllowOverlap.Value = false;
                    layer.LabelProps.PositionRetry.Value = false;
                    layer.LabelProps.AutoPosition.Value = true;
                    layer.LabelProps.AutoSizes.Value = 4;
                    layer.LabelProps.AllowCallouts.Value = true;
                    layer.LabelProps.SuppressIfNoFit.Value = true;
				}
			}
		}
		
		/// <summary>
		/// Applies the region automatic size with overflow rule.
        /// </summary>
		public virtual void ApplyRegionAutoSizeWithOverflowRule()
		{
			foreach (LayerDefinition layer in _layerDefListWorking)
			{
				if (layer.DisplayProps.HasRegionObj)
				{
					layer.LabelProps.DefPosition.Value = 0;
                    layer.LabelProps.Offset.Value = 2;
                    layer.LabelProps.AllowOverlap.Value = false;
                    layer.LabelProps.PositionRetry.Value = false;
                    layer.LabelProps.AutoPosition.Value = true;
                    layer.LabelProps.AutoSizes.Value = 4;
                    layer.LabelProps.AllowCallouts.Value = false;
                    layer.LabelProps.SuppressIfNoFit.Value = false;
				}
			}
		}

		/// <summary>
		/// Applies the region centroids rule.
		/// </summary>
		public virtual void ApplyRegionCentroidsRule()
		{
			// Unlike the auto-size rules, AutoSizes is left as it was, since auto positioning is
			// off here.
			foreach (LayerDefinition layer in _layerDefListWorking)
			{
				if (layer.DisplayProps.HasRegionObj)
				{
					layer.LabelProps.DefPosition.Value = 0;
                    layer.LabelProps.Offset.Value = 2;
                    layer.LabelProps.AllowOverlap.Value = false;
                    layer.LabelProps.PositionRetry.Value = false;
                    layer.LabelProps.AutoPosition.Value = false;
                    layer.LabelProps.AllowCallouts.Value = false;
                    layer.LabelProps.SuppressIfNoFit.Value = false;
				}
			}
		}

		/// <summary>
		/// Applies the line curved default rule.
		/// </summary>
		public virtual void ApplyLineCurvedDefaultRule()
		{
			foreach (LayerDefinition layer in _layerDefListWorking)
			{
				if (layer.DisplayProps.HasLineObj)
				{
					layer.LabelProps.DefPosition.Value = 0;
                    layer.LabelProps.Offset.Value = 4;
                    layer.LabelProps.AllowOverlap.Value = false;
                    layer.LabelProps.PositionRetry.Value = false;
                    layer.LabelProps.LblPartialObj.Value = true;
                    layer.LabelProps.Orientation_Type.Value = 2;
                    layer.LabelProps.CurvedLblOverhangPct.Value = 40;
                    layer.LabelProps.CurvedFallback.Value = true;
				}
			}
		}

		/// <summary>
		/// Applies the line curved with fallback rule.
		/// </summary>
		public virtual void ApplyLineCurvedWithFallbackRule()
		{
			foreach (LayerDefinition layer in _layerDefListWorking)
			{
				if (layer.DisplayProps.HasLineObj)
				{
					layer.LabelProps.DefPosition.Value = 0;
                    // Same as the curved default rule except for an offset of 5 instead of 4.
                    layer.LabelProps.Offset.Value = 5;
                    layer.LabelProps.AllowOverlap.Value = false;
                    layer.LabelProps.PositionRetry.Value = false;
                    layer.LabelProps.LblPartialObj.Value = true;
                    layer.LabelProps.Orientation_Type.Value = 2;
                    layer.LabelProps.CurvedLblOverhangPct.Value = 40;
                    layer.LabelProps.CurvedFallback.Value = true;
				}
			}
		}

		/// <summary>
		/// Applies the line rotated rule.
		/// </summary>
		public virtual void ApplyLineRotatedRule()
		{
            // The rotated and horizontal rules differ only in Orientation_Type (1 and 0) and leave
            // the curved settings unchanged.
            foreach (LayerDefinition layer in _layerDefListWorking)
            {
                if (layer.DisplayProps.HasLineObj)
                {
                    layer.LabelProps.DefPosition.Value = 0;
                    layer.LabelProps.Offset.Value = 4;
                    layer.LabelProps.AllowOverlap.Value = false;
                    layer.LabelProps.PositionRetry.Value = true;
                    layer.LabelProps.LblPartialObj.Value = true;
                    layer.LabelProps.Orientation_Type.Value = 1;
                }
            }
		}
		
		/// <summary>
		/// Applies the line horizontal rule.
		/// </summary>
		public virtual void ApplyLineHorizontalRule()
		{
			foreach (LayerDefinition layer in _layerDefListWorking)
			{
				if (layer.DisplayProps.HasLineObj)
				{
					layer.LabelProps.DefPosition.Value = 0;
                    layer.LabelProps.Offset.Value = 4;
                    layer.LabelProps.AllowOverlap.Value = false;
                    layer.LabelProps.PositionRetry.Value = true;
                    layer.LabelProps.LblPartialObj.Value = true;
                    layer.LabelProps.Orientation_Type.Value = 0;
				}
			}
		}

		/// <summary>
		/// Applies the points default rule.
		/// </summary>
		public virtual void ApplyPointsDefaultRule()
		{
			foreach (LayerDefinition layer in _layerDefListWorking)
			{
				if (layer.DisplayProps.HasPointObj)
				{
					layer.LabelProps.DefPosition.Value = 0;
                    layer.LabelProps.Offset.Value = 5;
                    layer.LabelProps.AllowOverlap.Value = false;
                    layer.LabelProps.PositionRetry.Value = false;
                    layer.LabelProps.LblPartialObj.Value = true;
				}
			}
		}

		/// <summary>
		/// Applies the region label rule.
		/// </summary>
		/// <param name="labelPosition">The label position.</param>
		/// <param name="offset">The offset.</param>
		/// <param name="bAllowOverlap">if set to <c>true</c> [b allow overlap].</param>
		/// <param name="bPosRet">if set to <c>true</c> [b position ret].</param>
		/// <param name="autoPosition">The automatic position.</param>
		/// <param name="autoSize">Size of the automatic.</param>
		/// <param name="autoCallout">The automatic callout.</param>
		/// <param name="bSuppressIfNoFit">if set to <c>true</c> [b suppress if no fit].</param>
		public virtual void ApplyRegionLabelRule(int? labelPosition, int? offset, bool? bAllowOverlap, bool? bPosRet, bool? autoPosition, int? autoSize, bool? autoCallout, bool? bSuppressIfNoFit)
        {
            // A null argument leaves that property as it is, so callers can change one setting
            // without restating the rest.
            foreach (LayerDefinition layer in _layerDefListWorking)
            {
                if (layer.DisplayProps.HasRegionObj)
                {
                    if (labelPosition != null)
                        layer.LabelProps.DefPosition.Value = (int)labelPosition;

                    if (offset != null)
                        layer.LabelProps.Offset.Value = (int)offset;

                    if (bAllowOverlap != null)
                        layer.LabelProps.AllowOverlap.Value = (bool)bAllowOverlap;

                    if (bPosRet != null)
                        layer.LabelProps.PositionRetry.Value = (bool)bPosRet;

                    if (autoPosition != null)
                        layer.LabelProps.AutoPosition.Value = (bool)autoPosition;

                    if (autoSize != null)
                        layer.LabelProps.AutoSizes.Value = (int)autoSize;

                    if (autoCallout != null)
                        layer.LabelProps.AllowCallouts.Value = (bool)autoCallout;

                    if (bSuppressIfNoFit != null)
                        layer.LabelProps.SuppressIfNoFit.Value = (bool)bSuppressIfNoFit;
                }
            }
        }

		/// <summary>
		/// Applies the line label rule.
		/// </summary>
		/// <param name="labelPosition">The label position.</param>
		/// <param name="offset">The offset.</param>
		/// <param name="bAllowOverlap">if set to <c>true</c> [b allow overlap].</param>
		/// <param name="bPosRet">if set to <c>true</c> [b position ret].</param>
		/// <param name="partialObjects">The partial objects.</param>
		/// <param name="orientation">The orientation.</param>
		/// <param name="overhang">The overhang.</param>
		/// <param name="bCurvedFallback">if set to <c>true</c> [b curved fallback].</param>
		public virtual void ApplyLineLabelRule(int? labelPosition, int? offset, bool? bAllowOverlap, bool? bPosRet, bool? partialObjects, int? orientation, bool? overhang, bool? bCurvedFallback)
        {
            foreach (LayerDefinition layer in _layerDefListWorking)
            {
                if (layer.DisplayProps.HasLineObj)
                {
                    if (labelPosition != null)
                        layer.LabelProps.DefPosition.Value = (int)labelPosition;

                    if (offset != null)
                        layer.LabelProps.Offset.Value = (int)offset;

                    if (bAllowOverlap != null)
                        layer.LabelProps.AllowOverlap.Value = (bool)bAllowOverlap;

                    if (bPosRet != null)
                        layer.LabelProps.PositionRetry.Value = (bool)bPosRet;

                    if (partialObjects != null)
                        layer.LabelProps.LblPartialObj.Value = (bool)partialObjects;

                    if (orientation != null)
                        layer.LabelProps.Orientation_Type.Value = (int)orientation;

                    // This nullable bool is stored as 1 or 0, not as a percentage.
                    if (overhang != null)

                        // mapbasic returns a maximum possible value of 1 for this property
                        // even if we've accidentally set an invalid hight overhang value
                        layer.LabelProps.CurvedLblOverhangPct.Value = ((bool)overhang) ? (short)1 : (short)0;

                    if (bCurvedFallback != null)
                        layer.LabelProps.CurvedFallback.Value = (bool)bCurvedFallback;
                }
            }
        }

		/// <summary>
		/// Determines whether this instance has regions.
		/// </summary>
		/// <returns>
		///   <c>true</c> if this instance has regions; otherwise, <c>false</c>.
		/// </returns>
		public virtual bool HasRegions()
        {
            // True as soon as any layer has region objects; an empty list gives false.
            foreach (LayerDefinition layer in _layerDefListWorking)
            {
                if (layer.DisplayProps.HasRegionObj)
                    return true;
            }
            return false;
        }

		/// <summary>
		/// Determines whether this instance has lines.
		/// </summary>
		/// <returns>
		///   <c>true</c> if this instance has lines; otherwise, <c>false</c>.
		/// </returns>
		public virtual bool HasLines()
        {
            foreach (LayerDefinition layer in _layerDefListWorking)
            {
                if (layer.DisplayProps.HasLineObj)
                    return true;
            }
            return false;
        }

		/// <summary>
		/// Determines whether this instance has points.
		/// </summary>
		/// <returns>
		///   <c>true</c> if this instance has points; otherwise, <c>false</c>.
		/// </returns>
		public virtual bool HasPoints()
        {
            foreach (LayerDefinition layer in _layerDefListWorking)
            {
                if (layer.DisplayProps.HasPointObj)
                    return true;
            }
            return false;
        }

        #region ISaveable Members

		/// <summary>
		/// Nothing happens unless the working copy is dirty, so repeated calls without edits are
		/// harmless.
		/// </summary>
		public virtual void Apply()
        {
            if (_layerDefListWorking.Dirty)
            {
                // The working changes are merged into the original before any snapshot is taken,
                // so the snapshot holds the applied values.
                _layerDefListOriginal.Merge(_layerDefListWorking, true);
                // reset our list of older properties if we had previewed.
                if (!_previewed)
                {
                    _olderPropsList.Clear();
                    foreach(LayerDefinition ldef in _layerDefListOriginal)
                    {
                        _olderPropsList.Add((LcLabelPropsInfo)ldef.LabelProps.Clone());
                    }
                }
                // Clears the dirty state so the next Apply merges only new edits.
                _layerDefListWorking.Reset();
            }
        }

        /// <summary>
		/// Previews the edit state of the current label rule changes
        /// </summary>
		/// <param name="revert">if set to <c>true</c> [revert].</param>
		public virtual void Preview(bool revert)
        {
            // The flag stops Apply from replacing the snapshots while previewing; finally resets
            // it even if Apply throws.
            _previewed = true;
            try
            {
                if (revert && _olderPropsList != null)
                {
                    // Index i of the working list is paired with snapshot i, so both lists must
                    // stay in the same order and length.
                    for (int i = 0; i < _layerDefListWorking.Count; i++)
                    {
                        _layerDefListWorking[i].LabelProps.Merge(_olderPropsList[i]);
                    }
                }
                Apply();
            }
            finally
            {
                _previewed = false;
            }
        }

        #endregion

        #region Private Methods
        private void ClearWorkingCopy()
        {
            if (null != _layerDefListWorking)
            {
                _layerDefListWorking = null;
            }
        }

        private void GenerateWorkingCopy()
        {
            // The original is cloned and then its label props are snapshotted, so revert starts
            // from the state at construction.
            _layerDefListWorking = (LayerDefinitionList)_layerDefListOriginal.Clone();
            foreach (LayerDefinition lDef in _layerDefListOriginal)
            {
                _olderPropsList.Add((LcLabelPropsInfo)lDef.LabelProps.Clone());
            }
           // Reset makes the fresh clone count as clean, so Apply does nothing until a rule
           // changes it.
           _layerDefListWorking.Reset();
        }

        #endregion

        #region Properties

        private bool _previewed;
        private List<LcLabelPropsInfo> _olderPropsList;
        private LayerDefinitionList _layerDefListOriginal;
        private LayerDefinitionList _layerDefListWorking;
        #endregion

    }
}

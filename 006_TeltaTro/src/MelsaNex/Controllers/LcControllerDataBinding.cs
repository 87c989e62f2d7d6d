using TeltaTro.MelsaNex;
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Interop;
using TeltaTro.MelsaNex.ViewModels.Layers;
using System;
using System.Collections.Generic;
using System.Windows;

namespace TeltaTro.MelsaNex.Controllers
{
	/// <summary>
	/// This class manages interaction with views (specifically an instance of ILegendView).
	/// </summary>
	/// <remarks>
	/// This is the data binding version of the controller, if you are not using WPF please use LcController
	/// </remarks>
	public class LcControllerDataBinding : LcController
	{
		/// <summary>
		/// Holds LayerManagerVM
		/// </summary>
		private ILayersVM _layersVm;

		/// <summary>
		/// Personalised list of LC views - There can be multiple views of the Layer Control /Legend Control per map
		/// </summary>
		private List<ILcView> _lcViews;

        /// <summary>
        /// Registers view
        /// </summary>
        /// <param name="lcView">lc view</param>
        public void RegisterView(ILcView lcView)
        {
            // RegisterView does nothing unless the view list exists; nothing shown here creates
            // it, so a view registered before the list is set is silently dropped.
            if (_lcViews != null)
            {
                //call to method to set up all listeners and subscribe to events
                InitLcView(lcView);
                // The view is wired up before it is added, so it is never in the list without its
                // listeners.
                _lcViews.Add(lcView);
            }
                             
		}


        /// <summary>
        /// Un Registers View
        /// </summary>
        /// <param name="lcView">lc view</param>
		public void UnRegisterView(ILcView lcView)
        {
			// Removing a view that was never registered, or removing when the list is null, is a
			// no-op.
			_lcViews?.Remove(lcView);
        }

		/// <summary>
		/// Selection always comes from the layers view model; a caller gets a fresh empty list,
		/// never null, when there is no view model or no selection.
		/// </summary>
		protected override List<ItemId> SelectionCollection
		{
			get { return (_layersVm?.SelectionCollection != null) ? _layersVm.SelectionCollection : new List<ItemId>(); }
		}

		/// <summary>
		/// The view-update overrides below are empty because views here follow the view model
		/// through binding, so the base controller's requests to redraw the list have no effect.
		/// </summary>
		protected override void ViewAddNewMap(MapDefinition mapDef)
		{
            // Not needed in data binding LC flow
		}

		protected override void ViewClearSelection(bool bFireOnLayerSelectionChange)
		{
            // Not needed in data binding LC flow
		}

		protected override void ViewClearSelection()
		{
            // Not needed in data binding LC flow
		}

		protected override void ViewRemoveMapItem(UIntPtr mapId)
		{
            // Not needed in data binding LC flow
		}

		protected override void ViewUpdateList(bool bPreserveManuallyExpandedOrCollapsedMaps)
		{
            // Not needed in data binding LC flow
		}

		protected override void ViewUpdateList(MapDefinition mapDef)
		{
            // Not needed in data binding LC flow
		}

		protected override void ViewUpdateList()
		{
            // Not needed in data binding LC flow
		}

		protected override void ViewUpdateListForLayerAdded(MapDefinition mapDef)
		{
            // Not needed in data binding LC flow
        }

		protected override void ViewUpdateListEx(MapDefinition map, bool refreshThemeItems, bool refreshStyleSample, int itemId)
		{
            // Not needed in data binding LC flow
        }

		protected override void ViewUpdateGroup(MapDefinition mapDef, int groupID)
		{
            // Not needed in data binding LC flow
        }

		protected override void ViewUngroupLayerItem(UIntPtr mapId, int layerId)
		{
            // Not needed in data binding flow
        }

		protected override void ViewRemoveLayerItem(UIntPtr mapId, int layerId, bool bIsGroup)
		{
            // Not needed in data binding LC flow
        }

		protected override void ViewRecordStateBeforeAddingLayer(MapDefinition mapDef, int layerId)
		{
            // Not needed in data binding LC flow
        }

		protected override void ViewOnTableSelectionChanged()
		{
            // Not needed in data binding LC flow
        }
		protected override void ViewUpdateMapTitle(UIntPtr mapId, string mapName)
		{
            // Not needed in data binding LC flow
        }

		protected override void ViewUpdateMapSelectableLabels(UIntPtr mapId, bool bSelectableLabels)
		{
            // Not needed in data binding LC flow
        }

		protected override void ViewUngroup(bool bUngroupAll)
		{
            // Not needed in data binding LC flow
        }

		protected override void ViewFinishPendingNameEdit(bool apply)
		{
            // Not needed in data binding LC flow
        }

		/// <summary>
		/// Returning false reports that no rename happened through the controller.
		/// </summary>
		protected override bool OnRenameMapOrGroup()
		{
			return false;
		}

		protected override void AddGroup()
		{
            // Not needed in data binding LC flow
        }

		protected override void ViewSetRecycleControls()
		{
            // Not needed in data binding LC flow
        }

		protected override void ViewSelectGroupMembers(MapDefinition mapDef, int groupId, int offset, int num)
		{
            // Not needed in data binding LC flow
        }

		protected override void ViewSelectItem(ItemId itemId, LayerDefinition layerDef, bool bClearSelection, bool bringIntoView, bool bAutoExpand, bool bFireOnSelectionChanged)
		{
            // Not needed in data binding LC flow
        }

		protected override void ViewSelectItem(MapDefinition mapDef, int layerNum, int groupNum, bool bClearSelection, bool bringIntoView, bool bAutoExpand)
		{
            // Not needed in data binding LC flow
        }

		protected override void ViewForceAutomaticRedrawOn()
		{
            // Not needed in data binding LC flow
        }

		protected override void ViewSetIsAutomaticRedrawEnabled(bool enabled)
		{
            // Not needed in data binding LC flow
        }

		protected override void ViewSetIsLabelPriorityEnabled(bool enabled)
		{
            // Not needed in data binding LC flow
        }

		protected override void ViewSetIsHotlinkDialogEnabled(bool enabled)
		{
            // Not needed in data binding LC flow
        }

		protected override void ViewSetIsThemeDialogEnabled(bool enabled)
		{
            // Not needed in data binding LC flow
        }

		protected override void ViewSetIsMapOptionsEnabled(bool enabled)
		{
            // Not needed in data binding LC flow
        }

		protected override void ViewSetItemIsExpanded(ItemId item, bool isExpanded)
		{
            // Not needed in data binding LC flow
        }

		protected override void ViewToggleGroupCollapse(MapDefinition mapDef, int groupId)
		{
            // Not needed in data binding LC flow
        }

		protected override void ViewSetActiveWindowID(UIntPtr winId)
		{
            // Not used in this flow
        }

		/// <summary>
		/// There is no tracked active window in this flow, so callers always get a zero handle.
		/// </summary>
		protected override UIntPtr ViewGetActiveWindowID()
		{
			return UIntPtr.Zero;
		}

		/// <summary>
		/// The query overrides below always return false, so the base controller never sees a
		/// navigation key, a collapsing branch, confirmed removals or applied display criteria from
		/// this view.
		/// </summary>
		protected override bool ViewProcessingNavigationKey()
		{
			return false;
		}

		protected override bool ViewIsTreeBranchCollapsing()
		{
			return false;
		}

		protected override void ViewRefreshSelectionControls()
		{
            // Not needed in data binding LC flow
        }

		protected override bool ViewConfirmRemovals()
		{
			return false;
		}

		protected override void ViewSetShowToolTips(LcOptionsInfo info, ref bool bNeedUpdate)
		{
            // Not needed in data binding LC flow
        }

		protected override void ViewSetShowLayerTypeIcons(LcOptionsInfo info, ref bool bNeedUpdate)
		{
            // Not needed in data binding LC flow
        }

		protected override void ViewSetShowRemovalConfirmations(LcOptionsInfo info)
		{
            // Not needed in data binding LC flow
        }

		protected override void ViewSetShowFriendlyNames(LcOptionsInfo info, ref bool bNeedUpdate, ref bool bNeedUpdateDefinitions)
		{
			// Not needed in data binding LC flow
		}

		protected override void ViewSetReadFriendlyNameFromTabFile(LcOptionsInfo info, ref bool bNeedUpdate, ref bool bNeedUpdateDefinitions)
		{
			// Not needed in data binding LC flow
		}

		protected override bool ApplyMapDisplayCriteriaToView(bool bHideInactive, bool bCollapseInactive)
		{
			return false;
		}

		protected override void ViewSetIsMoveUpEnabled(bool enabled)
		{
			// Not needed in data binding LC flow
        }

		protected override void ViewSetIsMoveDownEnabled(bool enabled)
		{
			// Not needed in data binding LC flow
		}
	}
}

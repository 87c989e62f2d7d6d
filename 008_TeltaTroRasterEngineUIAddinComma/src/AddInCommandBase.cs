/*
 * Keeps the add-in's raster panels in step with the host's open tables and windows, and provides a
 * base ICommand for its ribbon commands. A static constructor subscribes static handlers to the
 * host's table open/close, rename, close-all, front-window, object-selection, help and
 * add-in-loaded events. For each event, the handlers walk every user control registered in
 * RasterUserControlList and push the change into that control's view model. They also keep the
 * shared GlobalRasterList and ViewModelBase.RasterItems matching the host's TableList. Instance
 * members let a subclass attach a view model, build docking properties for its window, activate or
 * close its tab and hook up the background task manager. CanExecute always returns true and
 * Execute is empty, so subclasses override them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.Models;
using TeltaTro.RasterEngine.UI.Models.Raster;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;
using TeltaTro.RasterEngine.UI.ViewModels.Processing;
using TeltaTro.Types;
using ComboBox = TeltaTro.RasterEngine.UI.Controls.ComboBox;
using UserControl = System.Windows.Controls.UserControl;
using System.Windows.Input;

namespace TeltaTro.RasterEngine.UI.Addin.Commands
{
  /// <summary>
  /// Base class for ICommand implementations.  This provides
  /// a reference to the AddIn as well as an implementation of the standard
  /// OnCanExecuteChanged method.
  /// </summary>

  public class AddInCommandBase<T> : ICommand where T : ICommandControl
  {
    #region Private Fields

    /// <summary>
    /// Host application object; later members use it to read the main window rectangle, set the
    /// docking manager's active window and add background tasks.
    /// </summary>
    protected readonly ITeltaTroPro TeltaTroApplication;
    /// <summary>
    /// Add-in instance, used to drop entries from the add-in window list when a tab is closed or
    /// its host window no longer exists.
    /// </summary>
    protected RasterAddIn AddIn;
    /// <summary>
    /// Ribbon control that this command is bound to in the constructor; it may be null.
    /// </summary>
    protected readonly T RibbonButton;     
    /// <summary>
    /// Backing field for UserControlDataContext; the property setter does the event wiring, so
    /// assign through the property.
    /// </summary>
    private ViewModelBase _userControlDataContext;
    /// <summary>
    /// Window type this command owns; CloseTab matches it against AddInWindowInfoList to find the
    /// tab to close.
    /// </summary>
    private readonly RasterAddInWindowType _addInWindowType;
    /// <summary>
    /// Backing field for ControlDataContext; assign through the property so its event handlers get
    /// attached.
    /// </summary>
    private BaseVm _controlDataContext;
    /// <summary>
    /// Pass-through to the shared map from window type to its user control; the static event
    /// handlers read each control's DataContext through this map.
    /// </summary>
    protected static IDictionary<RasterAddInWindowType, UserControl> RasterUserControlList { get { return MiProAddInBase.RasterUserControlList; } }

    #endregion

    #region Constructors

    /// <summary>
    /// A generic class runs its static constructor once for each distinct T, so this block can run
    /// several times. The counter checks skip a subscription when the host already reports a
    /// handler for that event.
    /// </summary>
    static AddInCommandBase()
    {
      if (MiUtility.Instance.GetFrontWindowChangedEventCounter == 0)
      {
        MiUtility.Instance.FrontWindowChangedEvent += MiUtility_FrontWindowChanged;
      }
      if (MiUtility.Instance.GetTableAddRemoveEventHandlerCount == 0)
      {
        // Both table handlers are registered under one counter check and in this order: the first
        // refreshes view model lists and RasterItems, the second maintains GlobalRasterList.
        MiUtility.Instance.TableAddRemoveEvent += MiUtility_TableAddedOrRemoved;
        MiUtility.Instance.TableAddRemoveEvent += Raster_TableAddedOrRemoved;
      }
      if (MiUtility.Instance.GetClosedAllTablesEventCounter == 0)
      {
        MiUtility.Instance.ClosedAllTablesEvent += MiUtility_ClosedAllTables;
      }
      if (MiUtility.Instance.GetRenameTableEventCounter == 0)
      {
        MiUtility.Instance.RenameTableEvent += MiUtility_TableRenamed;
      }
      if (MiUtility.Instance.GetMiObjSelectionChangeEventCounter == 0)
      {
        // Map selections are routed to PopulateObjectCoordinates, which fills point or rectangle
        // coordinates into the matching panels.
        MiUtility.Instance.MiObjSelectionChangeEvent +=
          delegate(object sender, MiObjectSelectionChangeEventArgs e) { PopulateObjectCoordinates(e); };
      }
      MiUtility.HelpExecutedEvent +=
        delegate(object sender, HelpEventArgs e) { Helper.InvokeHelp(e.HelpTopicId); };

      if (MiUtility.Instance.GetAddInLoadedEventCounter == 0)
      {
        MiUtility.Instance.AddInLoadedEvent += Instance_AddInLoadedEvent;
      }
    }

    /// <summary>
    /// Seeds GlobalRasterList with one RasterViewModel for every table already open when the add-in
    /// loads; any exception is swallowed, so a failure leaves the list partly filled.
    /// </summary>
    private static void Instance_AddInLoadedEvent(object sender, EventArgs e)
    {
      try
      {
        // Each table is named by its ImageFileName when that is non-empty, otherwise by its
        // TableFileName, and is typed Image or Table from IsRasterImage; the later close handler
        // searches by both names for this reason.
        foreach (var raster in MiUtility.Instance.TableList.Select(n => new TeltaTro.RasterEngine.UI.Models.Raster.Raster(!string.IsNullOrEmpty(n.ImageFileName) ? n.ImageFileName : n.TableFileName)
          {
            RasterImageType = n.IsRasterImage ? RasterItemType.Image : RasterItemType.Table
          }).ToList())
        {
          var rasterViewModel = new RasterViewModel(raster);
          if (rasterViewModel != null)
          {
            TeltaTro.RasterEngine.UI.ViewModels.CommonVM.GlobalRasterContainer.GlobalRasterList.Add(rasterViewModel);
          }
        }
      }
      catch (Exception ex)
      {
        
      }
    }
     
    /// <summary>
    /// Initializes the instance of <see cref="AddInCommandBase{T}"/>
    /// </summary>
    /// <param name="addIn">The add in.</param>
    /// <param name="teltaTroApplication">The teltatro application.</param>
    /// <param name="ribbonButton">The ribbon button.</param>
    /// <param name="addInWindowType">The add in window type.</param>
    protected AddInCommandBase(RasterAddIn addIn , ITeltaTroPro teltaTroApplication , T ribbonButton, RasterAddInWindowType addInWindowType)
    {
      // Created first so OpenedFileNames is never null before InValidateAddInWindowList assigns
      // it.
      _openedFiles = new List<string>();
      AddIn = addIn;
      TeltaTroApplication = teltaTroApplication;
      RibbonButton = ribbonButton;
      if (RibbonButton != null)
      {
        // The ribbon button invokes this command through the adapter wrapper; with no button, the
        // command is not wired to any ribbon control.
        RibbonButton.Command = TeltaTro.Types.CommandAdapters.ViewToContractAdapter(this);
      }


      _addInWindowType = addInWindowType;
            
    }

    #region Property 

    private List<string> _openedFiles;

    /// <summary>
    /// Image file names of processable rasters; InValidateAddInWindowList replaces the list each
    /// time docking properties are built.
    /// </summary>
    public List<string> OpenedFileNames
    {
      get { return _openedFiles; }
      set { _openedFiles = value; }
    }

    /// <summary>
    /// Recomputed from the host's TableList on every read, so the result reflects tables open at
    /// that moment.
    /// </summary>
    public static IEnumerable<string> OpenedRasterFileNames
    {
      get
      {
        IEnumerable<string> gdalArray = GetGdalDisabledExtensionsForProcessing();

        // Keeps raster images whose extension is not in the disabled list. For example, with
        // ".ecw" disabled, "a.ecw" is dropped and "b.tif" kept. The Contains match is
        // case-sensitive and expects the leading dot that Path.GetExtension returns.
        return MiUtility.Instance.TableList.Where(v =>v.IsRasterImage && !gdalArray.Contains(Path.GetExtension(v.ImageFileName))).Select(v => v.ImageFileName).ToList();
      }
    }

    /// <summary>
    /// Deferred query: each enumeration reads TableList again, so callers copy it into an
    /// ObservableCollection to freeze the current set.
    /// </summary>
    public static IEnumerable<string> OpenedVectorFileNames
    {
      get { return MiUtility.Instance.TableList.Where(v => v.IsVectorTable).Select(v => v.TableFileName); }
    }
    #endregion
    //Method to get the List of Valid Vector Tables
    protected ObservableCollection<string> GetValidVectorTables()
    {
      // Snapshot of the vector table file names at call time; later opens or closes do not change
      // the returned collection.
      return new ObservableCollection<string>(OpenedVectorFileNames);
    }




    /// <summary>
    /// Handles the host closing every table: clears per-panel state, then the shared RasterItems
    /// and GlobalRasterList. Exceptions are swallowed.
    /// </summary>
    private static void MiUtility_ClosedAllTables(object sender, EventArgs e)
    {
      try
      {
       
        foreach (RasterAddInWindowType windowType in  MiProAddInBase.RasterUserControlList.Keys)
        {
          ViewModelBase viewModel = MiProAddInBase.RasterUserControlList[windowType].DataContext as ViewModelBase;
          if (viewModel == null)
          {
            // A MergeViewModel is reached only when the context is not a ViewModelBase; its two
            // grid lists are emptied and the rest of the loop body is skipped.
            MergeViewModel mergevm = MiProAddInBase.RasterUserControlList[windowType].DataContext as MergeViewModel;
            if(mergevm != null)
            {
              mergevm.GridFileNames.GridsToMerge.Clear();
              mergevm.GridFileNames.OpenedGrids.Clear();

            }
            continue;
          }
          // Every ViewModelBase clears its opened files first; the type checks below then reset
          // extra state held only by those panel types.
          viewModel.ClearOpenedFiles();
          var shedvalVm = viewModel as ViewShedViewModel;
          if (shedvalVm != null)
          {
            shedvalVm.VectorTables.Clear();
          }
          var cellvalVm = viewModel as CellValueViewModel;
          if (cellvalVm != null)
          {
            cellvalVm.ResetData();
          }
          var gridCreationVm = viewModel as GridCreationViewModel;
          if (gridCreationVm != null)
          {
            gridCreationVm.ResetData();
          }

          var rastervm = viewModel as RasterInformationVM;
          if (rastervm != null)
          {
            rastervm.ResetRasterInfoData();
          }
          var calViewModel = viewModel as CalculatorViewModel;
          if (calViewModel != null)
          {
            // Each calculator input row loses its file choices, raster lists, selected raster and
            // grid path, so no row still points at a closed grid.
            foreach (var item in calViewModel.Inputs)
            {
              item.InputFile.RemoveAll();
              item.RasterFieldWithGridNamesVm.RasterList.Clear();
              item.RasterFieldWithGridNamesVm.InputRasterFiles.Clear();
              item.RasterFieldWithGridNamesVm.SelectedRaster = null;
              item.GridPath = string.Empty;
            }
          }
        }
        // Cleared after the per-panel loop, together with the global list, so the shared
        // collections end empty.
        if (ViewModelBase.RasterItems != null && ViewModelBase.RasterItems.Any())
          ViewModelBase.RasterItems.Clear();

        TeltaTro.RasterEngine.UI.ViewModels.CommonVM.GlobalRasterContainer.GlobalRasterList.Clear();
      }
      catch (Exception ex)
      {
      }
    }
        
    #region Event Handlers
    //Handles the Map Click Event for ViewShed
    private static void PopulateObjectCoordinates(MiObjectSelectionChangeEventArgs args)
    {
      // Copies coordinates from a map selection into open panels. A marker fills the viewshed
      // single point, and a rectangle fills the contour region bounds.
      try
      {
        foreach (RasterAddInWindowType windowType in MiProAddInBase.RasterUserControlList.Keys)
        {
          ViewModelBase viewModel = MiProAddInBase.RasterUserControlList[windowType].DataContext as ViewModelBase;
          if (viewModel != null)
          {
            // Only a marker selection is cast to point arguments, so the cast below matches the
            // reported object type.
            if (viewModel is ViewShedViewModel && args.SelectedObjectType == MapBasicEnums.OBJ_INFO_TYPE.OBJ_INFO_MARKER)
            {
              // X and Y arrive as strings and are parsed with en-US culture, so "12.5" reads as
              // 12.5 whatever the user's locale.
              MiPointObjectSelectionChangeEventArgs pointEventArgs = (MiPointObjectSelectionChangeEventArgs)args;
              ((ViewShedViewModel)viewModel).ViewShedSinglePointXy.XCoordinate = double.Parse(pointEventArgs.PointX, CultureInfo.GetCultureInfo("en-US"));
              ((ViewShedViewModel)viewModel).ViewShedSinglePointXy.YCoordinate = double.Parse(pointEventArgs.PointY, CultureInfo.GetCultureInfo("en-US"));
            }

          }
          else
          {
            BaseVm baseVm = MiProAddInBase.RasterUserControlList[windowType].DataContext as BaseVm;
            if (baseVm != null)
            {
              // Contours live on BaseVm, not ViewModelBase, so they are reached only in this else
              // branch and only for rectangle selections.
              if (baseVm is ContoursViewModel && args.SelectedObjectType == MapBasicEnums.OBJ_INFO_TYPE.OBJ_INFO_RECT)
              {
                var contoursViewModel = MiProAddInBase.RasterUserControlList[windowType].DataContext as ContoursViewModel;
                MiRectangleObjectSelectionChangeEventArgs rectangleEventArgs = (MiRectangleObjectSelectionChangeEventArgs)args;
                if (contoursViewModel != null)
                {
                  // Region bounds are filled only when the region-area option's selected value is
                  // 1; for any other value the selection is ignored.
                  if (contoursViewModel.ContourMoreOption.ContourRegionArea.SelectedValue.Value == 1)
                  {
                    contoursViewModel.ContourMoreOption.ContourRegionDetails.XMin = double.Parse(rectangleEventArgs.MinX, CultureInfo.GetCultureInfo("en-US"));
                    contoursViewModel.ContourMoreOption.ContourRegionDetails.YMin = double.Parse(rectangleEventArgs.MinY, CultureInfo.GetCultureInfo("en-US"));
                    contoursViewModel.ContourMoreOption.ContourRegionDetails.XMax = double.Parse(rectangleEventArgs.MaxX, CultureInfo.GetCultureInfo("en-US"));
                    contoursViewModel.ContourMoreOption.ContourRegionDetails.YMax = double.Parse(rectangleEventArgs.MaxY, CultureInfo.GetCultureInfo("en-US"));
                  }
                }
              }
            }
          }

        }
      }
      catch (Exception ex)
      {
        // Unlike most handlers here, a failure is written to the log rather than silently dropped.
        LogUtil.WriteLog(ex);
      }
    }

    //Handles the FrontWindowChange for updating the ViewModels
    private static void MiUtility_FrontWindowChanged(object sender, IWindowInfo e)
    {
      // Guards against a null window argument; nothing is updated in that case.
      if (e == null)
        return;

      string fileName = "";
      // Finds the host window by id and walks its layers in ascending LayerNumber. The first
      // matching table with a non-blank ImageFileName wins. Example: layer 1 is a vector table
      // with no image, layer 2 a raster, so the raster's image file is picked.
      var foundWindow = MiUtility.Instance.WindowList.FirstOrDefault(x => x.WindowId == e.WindowId);
      if (foundWindow != null)
      {
        foreach (var layer in foundWindow.AssociatedLayers.OrderBy(v => v.LayerNumber))
        {
          var tableInfo = MiUtility.Instance.TableList.FirstOrDefault(v => v.TableAlias.Equals(layer.LayerName));
          if (tableInfo != null)
          {
              fileName = tableInfo.ImageFileName;
          }
          if (!string.IsNullOrWhiteSpace(fileName))
            break;
        }
      }

      // With no raster found in the front window, no panel selection changes, but
      // FrontWindowChanged is still called below.
      if (!string.IsNullOrWhiteSpace(fileName))
      {
        foreach (var windowType in MiProAddInBase.RasterUserControlList.Keys)
        {
          ViewModelBase viewModel = MiProAddInBase.RasterUserControlList[windowType].DataContext as ViewModelBase;
          if (viewModel != null)
          {
            // Combine panels are excluded, so their input choice is not changed by the front
            // window.
            if (!(MiProAddInBase.RasterUserControlList[windowType].DataContext is CombineViewModel))
            {
              viewModel.SelectInputGridItem(fileName);
            }
          }
        }
      }
      // Forwards the same event so BaseVm-based panels are updated too; that method repeats the
      // layer lookup itself.
      FrontWindowChanged(sender, e);
    }

    /// <summary>
    /// Updates BaseVm-based panels from the front window, passing the matching RasterViewModel from
    /// GlobalRasterList. A panel is left unchanged when no entry has that file name.
    /// </summary>
    private static void FrontWindowChanged(object sender, IWindowInfo e)
    {
      if (e == null)
        return;

      string fileName = "";
      var foundWindow = MiUtility.Instance.WindowList.FirstOrDefault(x => x.WindowId == e.WindowId);
      if (foundWindow != null)
      {
        foreach (var layer in foundWindow.AssociatedLayers.OrderBy(v => v.LayerNumber))
        {
          var tableInfo = MiUtility.Instance.TableList.FirstOrDefault(v => v.TableAlias.Equals(layer.LayerName));
          if (tableInfo != null)
          {
            fileName = tableInfo.ImageFileName;          
          }
          if (!string.IsNullOrWhiteSpace(fileName))
            break;
        }
      }

      if (!string.IsNullOrWhiteSpace(fileName))
      {
        foreach (var windowType in MiProAddInBase.RasterUserControlList.Keys)
        {
          BaseVm viewModel = MiProAddInBase.RasterUserControlList[windowType].DataContext as BaseVm;
          if (viewModel != null)
          {
            if (!(MiProAddInBase.RasterUserControlList[windowType].DataContext is CombineViewModel))
            {
              // The match is an exact FileName comparison against the image path found above.
              var rasterViewModel = TeltaTro.RasterEngine.UI.ViewModels.CommonVM.GlobalRasterContainer.GlobalRasterList.FirstOrDefault(v => v.FileName == fileName);
              if (rasterViewModel != null)
              {
                viewModel.FrontWindowChanged(rasterViewModel);
              }
            }
          }
        }
      }
    }
    //Updates the Grid Creation page Input Grid Dropdown
    //Updates the Calculator Page Grid Dropdown
    private static void MiUtility_TableAddedOrRemoved(object sender, TableActionEventAgrs e)
    {

      try
      {

        // Events without a table or alias are ignored.
        if (e == null || e.Table == null || string.IsNullOrEmpty(e.Table.TableAlias))
          return;

        // RasterItems is rebuilt from the whole TableList on each event, not patched, so it always
        // mirrors the host's current tables. Names follow the image-then-table file rule used
        // elsewhere.
        var allOpenedTables = MiUtility.Instance.TableList
                                     .Select(n => new RasterItem(!string.IsNullOrEmpty(n.ImageFileName) ? n.ImageFileName : n.TableFileName, n.TableAlias, "")
                                     {
                                       RasterImageType = n.IsRasterImage ? RasterItemType.Image : RasterItemType.Table
                                     }).ToList();
        ViewModelBase.RasterItems.Clear();
        ViewModelBase.RasterItems.AddRange(allOpenedTables);


        foreach (var windowType in MiProAddInBase.RasterUserControlList.Keys)
        {
          ViewModelBase viewModel = MiProAddInBase.RasterUserControlList[windowType].DataContext as ViewModelBase;

          if (viewModel != null)
          {
            // Non-raster tables only matter to grid creation and viewshed; raster events skip
            // straight to the raster list refresh below.
            if (!e.Table.IsRasterImage)
            {
              var gridCreationViewModel = viewModel as GridCreationViewModel;
              if (gridCreationViewModel != null)
              {
                // On a vector open, grid creation gets a fresh vector list and selects the new
                // table; the continue below keeps it out of the raster list update.
                if (e.ActionType == TableActionType.Open && e.Table.IsVectorTable && !e.Table.IsRasterImage)
                {
                  gridCreationViewModel.OpenedFileNames.Clear();
                  gridCreationViewModel.OpenedFileNames = new ObservableCollection<string>(OpenedVectorFileNames);
                  gridCreationViewModel.SelectInputGridItem(e.Table.TableFileName);
                }
                else if (e.ActionType == TableActionType.Close)
                {
                  if (e.Table != null)
                  {
                    // On close only the closed table is removed, then VectorTables is reset to
                    // mappable vector tables that have a file name.
                    gridCreationViewModel.OpenedFileNames.Remove(e.Table.TableFileName);
                  }
                  gridCreationViewModel._dataModel.VectorTables = MiUtility.Instance.TableList.Where(t => t.IsVectorTable && t.IsMappable && !string.IsNullOrEmpty(t.TableFileName));
                }
                continue;
              }
              // Viewshed refreshes its vector list. A Standard table open stops here; any other
              // event also refreshes its raster list below.
              if (viewModel is ViewShedViewModel)
              {
                (viewModel as ViewShedViewModel).VectorTables = new ObservableCollection<string>(OpenedVectorFileNames);
                if(e.ActionType == TableActionType.Open && e.Table.TableType == TableType.Standard)
                {
                  continue;
                }                
              }
            }

            // Every panel except grid creation gets a new snapshot of processable raster file
            // names.
            if (!(viewModel is GridCreationViewModel))
            {
              viewModel.OpenedFileNames = new ObservableCollection<string>(OpenedRasterFileNames);
              if (e.ActionType == TableActionType.Open && e.Table.TableType == TableType.Raster)
              {
                // A newly opened raster becomes the input unless its base name equals the panel's
                // output file base name, compared case-insensitively. Example: output
                // "C:\out\slope.tif" and opened "D:\slope.TIF" give equal names, so the input is
                // not changed.
                var fileName1 = Path.GetFileNameWithoutExtension(viewModel.OutputFileUpload.OutputFileCompletePath);
                var fileName2 = Path.GetFileNameWithoutExtension(e.Table.ImageFileName);
                if (fileName1 != null && !fileName1.Equals(fileName2, StringComparison.InvariantCultureIgnoreCase))
                  viewModel.SelectInputGridItem(e.Table.ImageFileName);
              }
            }


            // Calculator updates are wrapped separately so a failure here does not stop the cell
            // value step or the remaining panels.
            try
            {
              var calViewModel = viewModel as CalculatorViewModel;
              if (calViewModel != null)
              {
                foreach (var item in calViewModel.Inputs)
                {
                  if (e.ActionType == TableActionType.Close)
                  {
                    // Each input's item source loses the closed image on close; on open the image
                    // is added only if absent, which prevents duplicates.
                    item.InputFile.ItemSource.Remove(e.Table.ImageFileName);
                  }
                  if (e.ActionType == TableActionType.Open)
                  {
                    if (!item.InputFile.ItemSource.Contains(e.Table.ImageFileName))
                      item.InputFile.ItemSource.Add(e.Table.ImageFileName);
                  }
                }
              }
            }
            catch (Exception ex)
            {
            }

            try
            {
              //The below code is added for raster Images closed from the OpenTab but, opened imagesource in dropdown was not removed since, tableclosed event was unread
              //by the CellValue since, it was inScope. So added here as a workaround to handle closing of images, when opened via clicking OpenRaster from the opentab.
              if (e.ActionType == TableActionType.Close)
              {
                (viewModel as CellValueViewModel).RemoveClosedTable(e.Table.ImageFileName);
              }
            }
            catch (Exception ex)
            {

            }

          }
        }

      }
      catch (Exception ex)
      {
      }



    }

    private static void Raster_TableAddedOrRemoved(object sender, TableActionEventAgrs e)
    {
      try
      {

        // Besides the null checks, only raster images and vector tables are tracked in
        // GlobalRasterList.
        if (e == null || e.Table == null || string.IsNullOrEmpty(e.Table.TableAlias))
          return;

        if (!e.Table.IsRasterImage && !e.Table.IsVectorTable)
          return;
        
          // Looks the table up by alias in the current TableList; on open it is present, so a
          // Raster is built with the same naming rule as at add-in load.
          var raster = MiUtility.Instance.TableList.Where(v => v.TableAlias == e.Table.TableAlias)
                                     .Select(n => new TeltaTro.RasterEngine.UI.Models.Raster.Raster(!string.IsNullOrEmpty(n.ImageFileName) ? n.ImageFileName : n.TableFileName)
                                     {
                                       RasterImageType = n.IsRasterImage ? RasterItemType.Image : RasterItemType.Table
                                     }).FirstOrDefault();

          if (raster != null)
          {
            // An empty name returns before the close branch as well, so nothing is added or
            // removed.
            if (string.IsNullOrEmpty(raster.FileName))
              return;

            var rasterViewModel = new RasterViewModel(raster);

            // A RasterViewModel is built for any found table but is added only for an open event.
            if (e.ActionType == TableActionType.Open)
            {
              TeltaTro.RasterEngine.UI.ViewModels.CommonVM.GlobalRasterContainer.GlobalRasterList.Add(rasterViewModel);
            }
          }
          // On close, the entry may still be found by table name even if the raster lookup above
          // found nothing.
          if (e.ActionType == TableActionType.Close)
          {
            // Searches by ImageFileName first, then TableFileName, matching how the entry was
            // named when added; vector tables were named by their table file.
            var rasterViewModel = TeltaTro.RasterEngine.UI.ViewModels.CommonVM.GlobalRasterContainer.GlobalRasterList.FirstOrDefault(v => v.FileName == e.Table.ImageFileName) ?? TeltaTro.RasterEngine.UI.ViewModels.CommonVM.GlobalRasterContainer.GlobalRasterList.FirstOrDefault(v => v.FileName == e.Table.TableFileName);
            if(rasterViewModel != null)
            {
              TeltaTro.RasterEngine.UI.ViewModels.CommonVM.GlobalRasterContainer.GlobalRasterList.Remove(rasterViewModel);
            }
          }
      }
      catch (Exception ex)
      {
      }

    }
    //Updates the controls when the Image name is Renamed 
    private static void MiUtility_TableRenamed(object sender, TableRenameEventArgs e)
    {
      try
      {
        // Works from the entry under the old alias; the global view model is looked up by
        // TableFileName before that field is changed.
        var tableInfo = MiUtility.Instance.TableList.FirstOrDefault(v => v.TableAlias == e.OldTableAlias);
        if (tableInfo != null)
        {
          var rasterViewModel =
              TeltaTro.RasterEngine.UI.ViewModels.CommonVM.GlobalRasterContainer.GlobalRasterList.FirstOrDefault(v => v.FileName == tableInfo.TableFileName);

          // The table info is updated in place, then the old global entry is replaced by a new
          // RasterViewModel that keeps the old RasterImageType.
          tableInfo.TableAlias = e.NewTableAlias;
          tableInfo.TableFileName = null;
          tableInfo.ImageFileName = null;
          if(rasterViewModel != null)
          {
            TeltaTro.RasterEngine.UI.ViewModels.CommonVM.GlobalRasterContainer.GlobalRasterList.Remove(rasterViewModel);
            var newRaster = new TeltaTro.RasterEngine.UI.Models.Raster.Raster(tableInfo.TableFileName);
            newRaster.RasterImageType = rasterViewModel.RasterImageType;
            TeltaTro.RasterEngine.UI.ViewModels.CommonVM.GlobalRasterContainer.GlobalRasterList.Add(new RasterViewModel(newRaster));
          }
        }

        // After a rename, grid creation and viewshed panels get fresh vector lists; other panels
        // are not updated here.
        foreach (var windowType in MiProAddInBase.RasterUserControlList.Keys)
        {
          ViewModelBase viewModel = MiProAddInBase.RasterUserControlList[windowType].DataContext as ViewModelBase;
          if (viewModel != null)
          {
            var viewModel1 = viewModel as GridCreationViewModel;
            if (viewModel1 != null)
            {
              viewModel1.OpenedFileNames.Clear();
              viewModel1.OpenedFileNames = new ObservableCollection<string>(OpenedVectorFileNames);
            }
            else if (viewModel is ViewShedViewModel)
            {
              (viewModel as ViewShedViewModel).VectorTables = new ObservableCollection<string>(OpenedVectorFileNames);
            }
          }
        }
      }
      catch (Exception ex)
      {
      }
    }

    #endregion Event Handlers
        
    /// <summary>
    /// Assigning through ControlDataContext attaches the common handlers; the new-document request
    /// is then added for BaseVm-based panels.
    /// </summary>
    protected void InitVmEventHandler(BaseVm viewModel)
    {
      ControlDataContext = viewModel;
      ControlDataContext.RequestNewDocumentWindow += UserControlDataContext_RequestNewDocumentWindow;
    }

    protected BaseVm ControlDataContext
    {
      get { return _controlDataContext; }

      set
      {
        // Only non-null values get handlers; assigning null just clears the field.
        _controlDataContext = value;

        if (_controlDataContext != null)
        {
          // The remove-then-add pairs keep one subscription each when the same view model is
          // assigned again.
          _controlDataContext.HandleException -= UserControlDataContext_HandleException;
          _controlDataContext.HandleException += UserControlDataContext_HandleException;
          _controlDataContext.ExecuteMapBasicCommand += UserControlDataContext_ExecuteMapBasicCommand;
          _controlDataContext.RequestClose +=
              delegate(object sender, EventArgs args)
              {
                CloseTab();
              };
          _controlDataContext.RequestHelp += delegate(object sender, EventArgs<HelpTopic> args)
              {
                Helper.InvokeHelp((int)args.Parameter);
              };

          // Lets the view model ask the host whether a table is open, through IsTableOpen.
          _controlDataContext.CheckTableOpen -= IsTableOpen;
          _controlDataContext.CheckTableOpen += IsTableOpen;
        }
      }
    }

    /// <summary>
    /// Same wiring as ControlDataContext for ViewModelBase panels, plus input-file selection, which
    /// brings the chosen file's window to the front.
    /// </summary>
    protected ViewModelBase UserControlDataContext
    {
      get { return _userControlDataContext; }

      set
      {
        _userControlDataContext = value;

        if (_userControlDataContext != null)
        {
          _userControlDataContext.HandleException -= UserControlDataContext_HandleException;
          _userControlDataContext.HandleException += UserControlDataContext_HandleException;
          _userControlDataContext.ExecuteMapBasicCommand += UserControlDataContext_ExecuteMapBasicCommand;
          _userControlDataContext.RequestClose +=
              delegate(object sender, EventArgs args)
              {
                CloseTab();
              };
          _userControlDataContext.InputFileSelectionChanged -= UserControlDataContext_InputFileSelectionChanged;
          _userControlDataContext.InputFileSelectionChanged += UserControlDataContext_InputFileSelectionChanged;
          _userControlDataContext.RequestHelp += delegate(object sender, EventArgs<HelpTopic> args)
              {
                Helper.InvokeHelp((int)args.Parameter);
              };
          _userControlDataContext.CheckTableOpen -= IsTableOpen;
          _userControlDataContext.CheckTableOpen += IsTableOpen;
        }
      }
    }


    /// <summary>
    /// Brings to the front the host window whose document name equals the file picked in a panel.
    /// If no such window exists, nothing happens.
    /// </summary>
    protected void UserControlDataContext_InputFileSelectionChanged(object sender, EventArgs<string> e)
    {
      try
      {
        var fileName = e.Parameter;
        // Null windows in the host list are skipped before their document names are compared.
        var foundWindow = MiUtility.Instance.WindowList.ToList().Find(x =>( x != null && x.WindowDocumentName == fileName));
        if (foundWindow == null)
        {
          return;
        }
        
        var currentOpenedWindow = MiUtility.Instance.CurrentActiveWindow as IMiWindow;
        if (currentOpenedWindow != null)
        {
          var tables = MiUtility.Instance.TablesInWindow(currentOpenedWindow);
          if(tables != null)
          {
            // If the active window already shows a table for this image but is another window, the
            // active window is left in front.
            var tableName = tables.FirstOrDefault(t => t.ImageFileName.Equals(fileName, StringComparison.InvariantCultureIgnoreCase));
            if (tableName != null && currentOpenedWindow.WindowId != foundWindow.WindowId)
            {
              return;
            }
          }
        }
        // A window-front command is issued when the active window's document name differs from the
        // file, or when there is no active window.
        if (currentOpenedWindow != null && (!currentOpenedWindow.WindowDocumentName.Equals(fileName)))
        {
          UserControlDataContext_ExecuteMapBasicCommand(string.Format("set window {0} front",
                                                                      foundWindow.WindowId));
        }
        if (currentOpenedWindow == null)
        {
          UserControlDataContext_ExecuteMapBasicCommand(string.Format("set window {0} front",
                                                                      foundWindow.WindowId));
        }

      }
      catch (Exception ex)
      {
      }
    }

    protected void UserControlDataContext_RequestNewDocumentWindow(object sender, EventArgs e)
    {
        try
        {
            // Only NewDocWindowEventArg carries a document name; other event args are ignored.
            // Errors are shown to the user.
            NewDocWindowEventArg newDocWindowEventArg = e as NewDocWindowEventArg;

            if (newDocWindowEventArg != null)
            {
                string windowName = newDocWindowEventArg.DocumentName;
                new MiMapBasicUtility().OpenMapWindow(windowName);
            }
        }
        catch (Exception ex)
        {
            MiApplication.ExceptionUtility.DisplayMessage(ex);
        }
    }


    /// <summary>
    /// ViewModelBase counterpart of InitVmEventHandler: sets UserControlDataContext, then adds the
    /// new-document handler.
    /// </summary>
    protected void AttachCommandForShowOutput(ViewModelBase viewModel)
    {
      UserControlDataContext = viewModel;
      UserControlDataContext.RequestNewDocumentWindow += UserControlDataContext_RequestNewDocumentWindow;
    }

    protected void UserControlDataContext_ExecuteMapBasicCommand(string command)
    {
      try
      {
        // Failures are shown to the user instead of rethrown, so view models raising this event
        // never receive the exception.
        MiMapBasicUtility.ExecuteMapBasicCommand(command);
      }
      catch (Exception ex)
      {
        MiApplication.ExceptionUtility.DisplayMessage(ex);
      }
    }

    protected void UserControlDataContext_HandleException(Exception ex)
    {
      MiApplication.ExceptionUtility.DisplayMessage(ex);

    }

    /// <summary>
    /// Builds the key/value docking settings for a new add-in window. It first drops stale windows,
    /// so the count of registered controls below is current.
    /// </summary>
    protected List<KeyValuePair<string, string>> AddDockingProperties(string windowName, int tabWidth = 500,
                                                                      string docIconPath = "")
    {
      InValidateAddInWindowList();

      // 500 is the default and is replaced by the resource width, so a caller cannot ask for
      // exactly 500 in docked mode.
      if (tabWidth == 500)
        tabWidth = int.Parse(Strings.ResourceManager.GetString("Default_DockPanel_Width").ToString());
      var doc = new List<KeyValuePair<string, string>>()
         {
            new KeyValuePair<string, string>("WindowName", windowName),
            new KeyValuePair<string, string>("CanFloat", "True"),
            new KeyValuePair<string, string>("CanAutoHide", "False"),
            new KeyValuePair<string, string>("Icon", Helper.GetImagePathUri(docIconPath).LocalPath)
         };

      if (PreferenceProvider.WindowMode.ToString().Equals("Docked"))
      {
        // The first add-in window docks to the right at the chosen width; later ones are tabbed
        // onto the last registered control by its ControlName.
        if (!MiProAddInBase.RasterUserControlList.Any())
        {
          doc.Add(new KeyValuePair<string, string>("State", "Docked"));
          doc.Add(new KeyValuePair<string, string>("SideInDockedMode", "Right") );
          doc.Add(new KeyValuePair<string, string>("DesiredWidthInDockedMode", tabWidth.ToString()));

        }
        else
        {
          doc.Add(new KeyValuePair<string, string>("State", "Docked"));
          doc.Add(new KeyValuePair<string, string>("Dock", "Right"));
          doc.Add(new KeyValuePair<string, string>("SideInDockedMode", "Tabbed"));
          doc.Add(new KeyValuePair<string, string>("TargetNameInDockedMode",
                                                   ((BaseControl)MiProAddInBase.RasterUserControlList.Last().Value).
                                                       ControlName));
          doc.Add(new KeyValuePair<string, string>("ActiveWindow", windowName));
        }
      }
      else if (PreferenceProvider.WindowMode.ToString().Equals("Floating"))
      {
        // Floating windows use resource sizes and are centred on the host main window with integer
        // halves.
        var wndRect = TeltaTroApplication.MainHwnd.GetWindowRect();
        var width = 500;
        var height = 500;
        width = int.Parse(Strings.ResourceManager.GetString("Default_FloatingDockPanel_Width"));
        height = int.Parse(Strings.ResourceManager.GetString("Default_FloatingDockPanel_Height"));
        // Example: main Left 100, Right 1300 and width 600 give 100 + (600 − 300) = 400.
        var left = wndRect.Left + (((wndRect.Right - wndRect.Left) / 2) - width / 2);
        var top = wndRect.Top + ((wndRect.Height / 2) - height / 2);
        string rect = string.Format("{0} {1} {2} {3}", left, top, width, height);
        doc.Add(new KeyValuePair<string, string>("State", "Float"));
        doc.Add(new KeyValuePair<string, string>("FloatingWindowRect", rect));
      }
      
      // Preserve-scale is sent only in docked mode and only when the host has an active window.
      if(PreferenceProvider.IsPreserveMapScale)
      {
        if (PreferenceProvider.WindowMode.ToString().Equals("Docked") && MiUtility.Instance.CurrentActiveWindow != null)
          MiMapBasicUtility.ExecuteMapBasicCommand("Set Map Preserve Scale");
      }
      return doc;

    }



    /// <summary>
    /// Prunes window records whose host window no longer exists, then user controls whose name
    /// matches no remaining record, then refreshes OpenedFileNames.
    /// </summary>
    protected void InValidateAddInWindowList()
    {
      // Uses ToList copies, so entries can be removed while iterating.
      MiProAddInBase.AddInWindowInfoList.ToList().Where(w => MiApplication.MiApp.Windows.FromId(w.WindowId) == null).ToList().ForEach(w => AddIn.RemoveFromAddinWindowList(w.WindowId));

      // The ICollection Remove overload removes the pair only when both key and value match.
      foreach (var kv in MiProAddInBase.RasterUserControlList.ToList().Where((KeyValuePair<RasterAddInWindowType, UserControl> kv) => MiProAddInBase.AddInWindowInfoList.All((IMiWindow w) => w.WindowName != ((BaseControl)kv.Value).ControlName)).ToList<KeyValuePair<RasterAddInWindowType, UserControl>>())
      {
        ((ICollection<KeyValuePair<RasterAddInWindowType, UserControl>>)MiProAddInBase.RasterUserControlList).Remove(kv);
      }
      // Only image files whose extension is not disabled for processing are kept, the same filter
      // as OpenedRasterFileNames.
      var gdalArray = GetGdalDisabledExtensionsForProcessing();
      OpenedFileNames = MiUtility.Instance.TableList.Where(x => !string.IsNullOrEmpty(x.ImageFileName) && !gdalArray.Contains(Path.GetExtension(x.ImageFileName))).Select(y => y.ImageFileName).ToList();

    }

    //AddInWindowKey is the identifier used to set an Active Tab
    protected void SetActiveTab(string windowName)
    {
      // Finds the add-in window record by name; an unknown name changes nothing.
      var wnd =
              MiProAddInBase.AddInWindowInfoList.ToList()
                                   .FirstOrDefault(w => w.WindowName == windowName);

      if (wnd != null)
      {
        // The window is made active only if the host can still resolve its id.
        if (MiApplication.MiApp.Windows.FromId(wnd.WindowId) != null)
        {
          TeltaTroApplication.DockingManager.ActiveWindow =
              MiApplication.MiApp.Windows.FromId(wnd.WindowId);

        }
        var win =
    MiProAddInBase.RasterUserControlList.FirstOrDefault(
        v => v.Key == wnd.AddInWindowType);

        // FirstOrDefault on the dictionary yields a default pair with a null Value when no control
        // has that type, hence this check.
        if (win.Value != null)
        {
          ((BaseControl)win.Value).WindowId = wnd.WindowId;
        }
      }
    }

    protected void CloseTab()
    {
      // Closes the first add-in window with this command's window type, then removes it from the
      // add-in list and from the host window list.
      var foundTabProperty = MiProAddInBase.AddInWindowInfoList.FirstOrDefault(x => x.AddInWindowType.Equals(_addInWindowType));
      if (foundTabProperty == null)
        return;

      foundTabProperty.Close(false);
      AddIn.RemoveFromAddinWindowList(foundTabProperty.WindowId);
      MiUtility.Instance.RemoveWindow(foundTabProperty.WindowId);
    }

    protected void InitializeTaskManager(ViewModelBase viewModel, string taskTitle, string taskDesc, string imageName)
    {

      // Callback that a view model calls with a tracker to register a background task; it returns
      // the value from AddTask.
      Func<RasterOperationTracker, int> addTaskToTaskManager = tracker =>
      {
          bool isOpened = false;
        // The task window is opened when none exists in the host list or the existing one is not
        // visible; errors while opening are ignored.
        bool wndExistsTask = MiUtility.Instance.WindowList.Any(x => x != null && x.WindowType == WindowType.Task);
        MiWindow taskWnd = MiUtility.Instance.WindowList.FirstOrDefault(x => x != null && x.WindowType == WindowType.Task);
        try
        {
          if (taskWnd != null)
          {
            var foundWnd = MiApplication.MiApp.Windows.FirstOrDefault(x => x.WindowId == taskWnd.WindowId);
            if (foundWnd != null)
            {
              isOpened = foundWnd.Visible;
            }
          }

          if (!wndExistsTask || !isOpened)
          {
            MiMapBasicUtility.ExecuteMapBasicCommand("Open Window TaskManager");
          }
        }
        catch (Exception ex)
        {

        }

        // The task is added even if opening the task window failed.
        return TeltaTroApplication.BackgroundTasks.AddTask(tracker, true);
      };
      viewModel.AddTaskToTaskManager = addTaskToTaskManager;
      // Title and description are resource keys resolved here; the image name is stored as given.
      viewModel.TaskTile = Strings.ResourceManager.GetString(taskTitle);
      viewModel.TaskDescription = Strings.ResourceManager.GetString(taskDesc);
      viewModel.TaskImageName = imageName;
    }

    /// <summary>
    /// Target of the CheckTableOpen events wired in both data-context setters.
    /// </summary>
    protected bool IsTableOpen(string tableName)
    {
      return MiUtility.Instance.IsTableOpen(tableName);
    }

    #endregion

    #region ICommand Implementation

    /// <summary>
    /// Method implementing ICommand.CanExecute
    /// </summary>
    /// <param name="parameter">parameter</param>
    /// <returns>Boolean value true/false</returns>
    public virtual bool CanExecute(object parameter)
    {
      // Always true; subclasses override it to enable or disable the command.
      return true;
    }

    /// <summary>
    /// Event implementing ICommand.CanExecuteChanged
    /// </summary>
    public event EventHandler CanExecuteChanged;

    /// <summary>
    /// Method for raising the CanExecuteChanged event
    /// </summary>
    protected virtual void OnCanExecuteChanged()
    {
      // With no subscribers the event field is null and nothing is raised.
      if (CanExecuteChanged != null)
        CanExecuteChanged(this, EventArgs.Empty);
    }

    /// <summary>
    /// Method implementing ICommand.Execute
    /// </summary>
    /// <param name="parameter">parameter</param>
    public virtual void Execute(object parameter)
    {
      
    }

    #endregion

    #region Private Methods
    /// <summary>
    /// Lists the extensions of formats whose processing is disabled, each with a leading dot so it
    /// can be compared with Path.GetExtension. Example: "tif" becomes ".tif". Empty extensions are
    /// dropped.
    /// </summary>
    private static IEnumerable<string> GetGdalDisabledExtensionsForProcessing()
    {
        try
        {
          var pref = RasterConfig.GetUserPreferences();
       
        // ToArray fixes the result, so later preference changes do not alter a list already
        // returned.
        return pref.Handler.GdalFormats.SupportedFormats.Where(v => !v.EnableProcessing).Select(v => v.Extension).
                                                                                        Where(v => v != string.Empty).
                                                                                        Select(v => "." + v).ToArray();

      }
      catch (Exception)
      {

      }
      // Reached only when reading the preferences throws.
      return null;
    }
    #endregion
  }
}

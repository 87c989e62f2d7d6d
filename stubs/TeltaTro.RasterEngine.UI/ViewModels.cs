// Stand-in for the raster UI's view models (the raster tools' logic over the raster engine, not in
// the tree): only the members the add-in's commands call; each holds what it is given and does no
// raster work.
namespace TeltaTro.RasterEngine.UI.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using TeltaTro.RasterEngine.Common;
    using TeltaTro.RasterEngine.OM;
    using TeltaTro.RasterEngine.UI.Helpers;
    using TeltaTro.RasterEngine.UI.Models;

    /// <summary>A raster field as the colour menus list it.</summary>
    public class RasterFieldInfo
    {
        public string Name { get; set; }

        public RasterFieldType Type { get; set; }
    }

    /// <summary>A raster band as the colour menus list it.</summary>
    public class RasterBandInfo
    {
        public string Name { get; set; }

        public RasterBandType BandType { get; set; }
    }

    /// <summary>A colour table as the colour menu shows it.</summary>
    public class ColorTableInfo
    {
        public string DisplayName { get; set; }
    }

    /// <summary>A view model that tells its view of changes.</summary>
    public class NotifyingViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>The colour menus of the ribbon (colour table, stretch, display mode, field and band mapping) for the active raster.</summary>
    public class ColorViewModel : NotifyingViewModel
    {
        private RenderStyleType _selectedRenderStyleType;

        public ColorViewModel(ICommand advancedColorOptionsCommand)
        {
            AdvancedColorOptionsCommand = advancedColorOptionsCommand;
            RgbBandMappingVm = new NotifyingViewModel();
            DisplayModeCommand = new RelayCommand(renderStyle => SelectedRenderStyleType = (RenderStyleType)renderStyle);
            FieldMappingCommand = new RelayCommand(index => SelectedFieldInfo = FieldItemSource[(int)index]);
            PseudoBandMappingCommand = new RelayCommand(index => SelectedPseudoBandInfo = BandItemSource[(int)index]);
        }

        /// <summary>Whether the raster file can take the colour setting: a raster must be active.</summary>
        public static bool CanApplyColorSetting(string fileName, ColorChangeOptions option)
        {
            return !string.IsNullOrEmpty(fileName);
        }

        public ICommand AdvancedColorOptionsCommand { get; private set; }

        public Action<HelpTopic> HelpInvoker { get; set; }

        public string ActiveFileName { get; private set; }

        /// <summary>The fields of the active raster; null while no raster's fields are read (the stand-in reads none).</summary>
        public IList<RasterFieldInfo> FieldItemSource { get; private set; }

        public RasterFieldInfo SelectedFieldInfo { get; private set; }

        public IList<RasterBandInfo> BandItemSource { get; private set; }

        public RasterBandInfo SelectedPseudoBandInfo { get; private set; }

        public ColorTableInfo ActiveColorTable { get; private set; }

        public NotifyingViewModel RgbBandMappingVm { get; private set; }

        public ICommand DisplayModeCommand { get; private set; }

        public ICommand FieldMappingCommand { get; private set; }

        public ICommand PseudoBandMappingCommand { get; private set; }

        public RenderStyleType SelectedRenderStyleType
        {
            get { return _selectedRenderStyleType; }
            set { _selectedRenderStyleType = value; OnPropertyChanged("SelectedRenderStyleType"); }
        }

        /// <summary>Takes the raster whose settings the menus show.</summary>
        public void SetActiveRenderSettings(string fileName)
        {
            ActiveFileName = fileName;
        }

        public void ResetColourSettings()
        {
            ActiveFileName = null;
        }

        /// <summary>The engine saves the raster's render settings; the stand-in saves none.</summary>
        public void SaveRenderSettings(ColorChangeType changeType)
        {
        }
    }

    /// <summary>The colour panel's view model, one per render style.</summary>
    public class ColorVMBase : ViewModelBase
    {
        public ColorVMBase(RenderStyleType renderStyle, string fileName, string[] openedFileNames) : base(openedFileNames)
        {
            RenderStyle = renderStyle;
            FileName = fileName;
        }

        public static ColorVMBase CreateViewModelContext(RenderStyleType renderStyle, string fileName, string[] openedFileNames, bool isNew)
        {
            return new ColorVMBase(renderStyle, fileName, openedFileNames);
        }

        /// <summary>The render style of the raster file (the engine reads it; the stand-in answers pseudo-colour).</summary>
        public static RenderStyleType GetRenderStyle(string fileName)
        {
            return RenderStyleType.PseudoColor;
        }

        public RenderStyleType RenderStyle { get; private set; }

        public string FileName { get; private set; }

        public bool IsInitializing { get; set; }

        /// <summary>The panel switched to the view model of another render style.</summary>
        public event EventHandler<ColorVMBase> ViewModelChanged;
    }

    /// <summary>The marker the cross-section panel shows on the map.</summary>
    public class MarkerOptions
    {
        public bool IsShown { get; set; }

        public char SelectedSymbolCharCode { get; set; }

        public decimal Size { get; set; }

        public Color FillColor { get; set; }
    }

    public class CrossSectionOptions
    {
        public MarkerOptions ShowMarkerOnMap { get; } = new MarkerOptions();
    }

    /// <summary>The cross-section panel: a profile of the grids under each selected line.</summary>
    public class CrossSectionViewModel : ViewModelBase
    {
        public CrossSectionViewModel(Action<CrossSectionViewModel, Point?> showMarkerOnMap, Action<CrossSectionViewModel> changeMarkerStyle, Action selectionChanged)
        {
            ShowMarkerOnMap = showMarkerOnMap;
            ChangeMarkerStyle = changeMarkerStyle;
            SelectionChanged = selectionChanged;
            Series = new List<Tuple<string, int, List<Point>>>();
        }

        public Action<CrossSectionViewModel, Point?> ShowMarkerOnMap { get; private set; }

        public Action<CrossSectionViewModel> ChangeMarkerStyle { get; private set; }

        public Action SelectionChanged { get; private set; }

        public CrossSectionOptions Options { get; } = new CrossSectionOptions();

        /// <summary>The lines of the profile: the grid, the selected object, its points.</summary>
        public List<Tuple<string, int, List<Point>>> Series { get; private set; }

        public void ClearCrossSectionSeries()
        {
            Series.Clear();
        }

        public void UpdateCrossSectionSeries(List<Point> points, string rasterFileName, int selectedObjIndex)
        {
            Series.Clear();
            AddCrossSectionSeries(points, rasterFileName, selectedObjIndex, null);
        }

        public void AddCrossSectionSeries(List<Point> points, string rasterFileName, int selectedObjIndex, Color? seriesColor)
        {
            Series.Add(Tuple.Create(rasterFileName, selectedObjIndex, points));
        }

        public void RemoveCrossSectionSeries(List<Point> points)
        {
            Series.RemoveAll(s => s.Item3.SequenceEqual(points));
        }

        public void UpdateSeriesSelection()
        {
        }
    }

    public class StatisticsViewModel : ViewModelBase
    {
        public StatisticsViewModel(string[] openedFileNames) : base(openedFileNames)
        {
        }
    }

    /// <summary>The cell-value panel: the values of the rasters at a map point.</summary>
    public class CellValueViewModel : ViewModelBase
    {
        public CellValueViewModel()
        {
        }

        public CellValueViewModel(string fileName, string[] openedFileNames) : base(openedFileNames)
        {
            SelectInputGridItem(fileName);
        }

        public double MapCoordinateX { get; set; }

        public double MapCoordinateY { get; set; }

        public bool TrackCursor { get; set; }

        /// <summary>The engine reads the cell values at the map point; the stand-in reads none.</summary>
        public void GetCellValues(bool isCursorTracking)
        {
        }

        /// <summary>Cursor tracking is on when the user last left it on; the stand-in keeps it off.</summary>
        public void ReadCursorTrackingInformation()
        {
        }

        public void ResetData()
        {
            MapCoordinateX = 0;
            MapCoordinateY = 0;
        }

        public void ResetDataOnWindowClose()
        {
            ResetData();
            TrackCursor = false;
        }

        public void RemoveClosedTable(string fileName)
        {
            OpenedFileNames.Remove(fileName);
        }
    }

    /// <summary>A raster file as the copy, delete and rename dialogs list it.</summary>
    public class RasterFileDetail
    {
        public RasterFileDetail(RasterItem rasterItem)
        {
            RasterItem = rasterItem;
        }

        public RasterItem RasterItem { get; private set; }
    }

    /// <summary>The copy, delete and rename dialogs: the open rasters, one chosen, and the operation.</summary>
    public class CommonDialogViewModel : ViewModelBase
    {
        public CommonDialogViewModel()
        {
            FileDetails = RasterItems.Where(r => r.RasterImageType == RasterItemType.Raster).Select(r => new RasterFileDetail(r)).ToList();
            // The dialog's operation runs as a background task of the host.
            ExecuteCommand = new RelayCommand(selection => AddTaskToTaskManager(new RasterOperationTracker()));
        }

        public IList<RasterFileDetail> FileDetails { get; private set; }

        public RasterFileDetail ActiveRasterItem { get; set; }

        /// <summary>Whether the output is opened once written (bound to the dialog's check box).</summary>
        public bool DoDisplay { get; set; }

        public ICommand ExecuteCommand { get; private set; }
    }

    public class CopyRasterViewModel : CommonDialogViewModel { }

    public class DeleteRasterViewModel : CommonDialogViewModel { }

    public class RenameRasterViewModel : CommonDialogViewModel { }

    public class RasterInformationVM : ViewModelBase
    {
        public RasterInformationVM(string[] openedFileNames, bool isEditable, bool isInformation) : base(openedFileNames)
        {
        }

        public void ResetRasterInfoData()
        {
            ClearOpenedFiles();
        }
    }

    /// <summary>A calculator input: a raster and its field.</summary>
    public class CalculatorInput
    {
        public FileInput InputFile { get; } = new FileInput();

        public RasterFieldWithGridNames RasterFieldWithGridNamesVm { get; } = new RasterFieldWithGridNames();

        public string GridPath { get; set; }
    }

    public class FileInput
    {
        public ObservableCollection<string> ItemSource { get; } = new ObservableCollection<string>();

        public void RemoveAll()
        {
            ItemSource.Clear();
        }
    }

    public class RasterFieldWithGridNames
    {
        public ObservableCollection<string> RasterList { get; } = new ObservableCollection<string>();

        public ObservableCollection<string> InputRasterFiles { get; } = new ObservableCollection<string>();

        public string SelectedRaster { get; set; }
    }

    public class CalculatorViewModel : ViewModelBase
    {
        public ObservableCollection<CalculatorInput> Inputs { get; } = new ObservableCollection<CalculatorInput>();
    }

    /// <summary>A file box that remembers the files entered.</summary>
    public class RecentFileUpload
    {
        public string EditableText { get; set; }
    }

    public class HillShadeVm : ViewModelBase
    {
        public HillShadeVm()
        {
        }

        public HillShadeVm(string[] openedFileNames) : base(openedFileNames)
        {
        }

        public RecentFileUpload RecentInputFileUpload { get; } = new RecentFileUpload();
    }

    /// <summary>The hill-shade menu of the ribbon: it applies a hill shade to the active raster through MapBasic.</summary>
    public class HillShadeMenuVm
    {
        public HillShadeMenuVm(ICommand hillShadeCommand)
        {
            HillShadeCommand = hillShadeCommand;
        }

        public ICommand HillShadeCommand { get; private set; }

        public Func<string> ActiveFileNameExtractor { get; set; }

        public Action<string> ExecuteMapBasicCommand { get; set; }

        public Action<HelpTopic> HelpInvoker { get; set; }
    }

    /// <summary>The create-raster menu of the ribbon: its items run the gridding command with a method.</summary>
    public class CreateRasterMenuViewModel
    {
        public CreateRasterMenuViewModel(ICommand griddingCommand)
        {
            GriddingCommand = griddingCommand;
        }

        public ICommand GriddingCommand { get; private set; }
    }

    /// <summary>The tables the gridding panel reads its points from.</summary>
    public class GridCreationDataModel
    {
        public IEnumerable<IMiTable> VectorTables { get; set; }
    }

    public class GridCreationViewModel : ViewModelBase
    {
        public GridCreationDataModel _dataModel = new GridCreationDataModel();

        public GridCreationViewModel(ObservableCollection<string> openedVectorFileNames, GridCreationMethodTypes gridCreationMethod)
        {
            OpenedFileNames = openedVectorFileNames;
            GridCreationMethod = gridCreationMethod;
        }

        public GridCreationMethodTypes GridCreationMethod { get; private set; }

        /// <summary>The table (made from the map selection) the points are read from.</summary>
        public string OpenFileName { get; private set; }

        public void SetOpenFileName(string tableName)
        {
            OpenFileName = tableName;
        }

        public void ResetData()
        {
            OpenFileName = null;
        }
    }

    public class ImportViewModel : ViewModelBase
    {
        public ImportViewModel()
        {
        }

        public ImportViewModel(string[] openedFileNames) : base(openedFileNames)
        {
        }
    }
}

namespace TeltaTro.RasterEngine.UI.ViewModels.Analysis
{
    using System.Collections.ObjectModel;
    using TeltaTro.RasterEngine.UI.Helpers;

    public class ClassifiedViewModel : BaseVm { }

    public class ContourRegionArea
    {
        public int? SelectedValue { get; set; }
    }

    public class ContourMoreOption
    {
        public ContourRegionArea ContourRegionArea { get; } = new ContourRegionArea();

        /// <summary>The region to contour, as drawn on the map.</summary>
        public RasterUISellctionHelper ContourRegionDetails { get; } = new RasterUISellctionHelper();
    }

    public class ContoursViewModel : BaseVm
    {
        public ContourMoreOption ContourMoreOption { get; } = new ContourMoreOption();
    }

    public class FilterViewModel : BaseVm { }

    public class LineInspectViewModel : BaseVm { }

    public class PointInspectViewModel : BaseVm { }

    public class RegionInspectViewModel : BaseVm { }

    public class SlopeAspectViewModel : BaseVm { }

    public class ViewShedPoint
    {
        public double XCoordinate { get; set; }

        public double YCoordinate { get; set; }
    }

    public class ViewShedViewModel : ViewModelBase
    {
        public ObservableCollection<string> VectorTables { get; set; } = new ObservableCollection<string>();

        public ViewShedPoint ViewShedSinglePointXy { get; } = new ViewShedPoint();
    }
}

namespace TeltaTro.RasterEngine.UI.ViewModels.Processing
{
    using System;
    using System.Collections.ObjectModel;

    public class ClipViewModel : BaseVm { }

    public class CombineViewModel : BaseVm { }

    public class ConvertViewModel : BaseVm { }

    public class ReSampleViewModel : BaseVm { }

    /// <summary>The grids of the merge panel: those open, and those chosen to merge.</summary>
    public class MergeGridFileNames
    {
        public ObservableCollection<string> OpenedGrids { get; } = new ObservableCollection<string>();

        public ObservableCollection<string> GridsToMerge { get; } = new ObservableCollection<string>();

        /// <summary>The owner of the panel's file dialogs.</summary>
        public IntPtr NativeOwner { get; set; }
    }

    public class MergeViewModel : BaseVm
    {
        public MergeGridFileNames GridFileNames { get; } = new MergeGridFileNames();
    }

    public class RasterizeViewModel : BaseVm { }

    public class ReprojectViewmodel : BaseVm { }
}

namespace TeltaTro.RasterEngine.UI.ViewModels.Utilities
{
    public class ExportViewModel : BaseVm { }
}

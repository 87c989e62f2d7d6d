// Stand-in for the raster UI's view models (the raster tools' logic over the raster engine, not in
// the tree): only the members the add-in's commands call; each holds what it is given and does no
// raster work.
namespace TeltaTro.RasterEngine.UI.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using TeltaTro.RasterEngine.UI.Helpers;
    using TeltaTro.RasterEngine.UI.Models;

    /// <summary>The base of the panels' view models that take input rasters and write an output.</summary>
    public class ViewModelBase
    {
        /// <summary>The open tables, as the commands keep them for every panel.</summary>
        public static List<RasterItem> RasterItems { get; } = new List<RasterItem>();

        public ViewModelBase()
        {
            OpenedFileNames = new ObservableCollection<string>();
            OutputFileUpload = new OutputFileUpload();
        }

        public ViewModelBase(string[] openedFileNames) : this()
        {
            OpenedFileNames = new ObservableCollection<string>(openedFileNames);
        }

        /// <summary>The rasters the panel offers as input.</summary>
        public ObservableCollection<string> OpenedFileNames { get; set; }

        /// <summary>The input chosen.</summary>
        public string SelectedInputFile { get; private set; }

        public OutputFileUpload OutputFileUpload { get; private set; }

        /// <summary>Hands a raster operation to the host's task manager; the result is the task's id.</summary>
        public Func<RasterOperationTracker, int> AddTaskToTaskManager { get; set; }

        public string TaskTile { get; set; }

        public string TaskDescription { get; set; }

        public string TaskImageName { get; set; }

        public virtual void SelectInputGridItem(string fileName)
        {
            SelectedInputFile = fileName;
        }

        public void ClearOpenedFiles()
        {
            OpenedFileNames.Clear();
            SelectedInputFile = null;
        }

        public event Action<Exception> HandleException;

        public event Action<string> ExecuteMapBasicCommand;

        public event EventHandler RequestClose;

        public event EventHandler<EventArgs<string>> InputFileSelectionChanged;

        public event EventHandler<EventArgs<HelpTopic>> RequestHelp;

        public event Func<string, bool> CheckTableOpen;

        public event EventHandler RequestNewDocumentWindow;
    }

    /// <summary>The output a panel writes.</summary>
    public class OutputFileUpload
    {
        public string OutputFileCompletePath { get; set; }
    }

    /// <summary>The base of the processing and analysis panels' view models.</summary>
    public class BaseVm
    {
        /// <summary>The raster of the front map window, as the commands last told it.</summary>
        public RasterViewModel FrontRaster { get; private set; }

        public string TaskTile { get; set; }

        public string TaskDescription { get; set; }

        public string TaskImageName { get; set; }

        public void FrontWindowChanged(RasterViewModel raster)
        {
            FrontRaster = raster;
        }

        public event Action<Exception> HandleException;

        public event Action<string> ExecuteMapBasicCommand;

        public event EventHandler RequestClose;

        public event EventHandler<EventArgs<HelpTopic>> RequestHelp;

        public event Func<string, bool> CheckTableOpen;

        public event EventHandler RequestNewDocumentWindow;
    }
}

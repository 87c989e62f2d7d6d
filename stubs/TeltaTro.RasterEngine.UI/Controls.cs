// Stand-in for the raster UI's panels (WPF user controls of the raster tools, not in the tree):
// only the members the add-in's commands call; each holds what it is given (its view model as its
// DataContext) and shows nothing of a raster tool.
namespace TeltaTro.RasterEngine.UI.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Interop;

    /// <summary>A raster panel, known to the docking system by its name.</summary>
    public class BaseControl : UserControl
    {
        public string ControlName { get; set; }

        public int WindowId { get; set; }
    }

    /// <summary>The raster UI's combo box.</summary>
    public class ComboBox : System.Windows.Controls.ComboBox { }

    public class RasterInfo : BaseControl { }

    public class Statistics : BaseControl { }

    public class Calculator : BaseControl
    {
        /// <summary>The owner of the calculator's dialogs.</summary>
        public IntPtr NativeOwner { get; set; }

        /// <summary>Clears the expression for a new calculation.</summary>
        public void Init()
        {
        }
    }

    public class CellValueControl : BaseControl { }

    public class ColorTool : BaseControl { }

    public class Contours : BaseControl { }

    public class SlopeAspect : BaseControl { }

    public class HillShade : BaseControl { }

    public class CrossSection : BaseControl { }

    public class FilterTool : BaseControl { }

    public class GridCreationControl : BaseControl { }

    public class ImportAscii : BaseControl { }

    /// <summary>The list of raster files the copy, delete and rename dialogs show.</summary>
    public class RasterFileDetails : UserControl
    {
        public Window AssociatedWindow { get; set; }

        public DataGridSelectionMode GridViewSelectionMode { get; set; }

        public bool IsDataGridReadOnly { get; set; } = true;
    }

    /// <summary>The dialog of the copy, delete and rename commands: its content, an option to display the output, and the execute button.</summary>
    public class RasterDialogueWindow : Window
    {
        public static readonly DependencyProperty ExecuteCommandParameterProperty =
            DependencyProperty.Register("ExecuteCommandParameter", typeof(object), typeof(RasterDialogueWindow));

        public static readonly DependencyProperty IsDisplayOutputProperty =
            DependencyProperty.Register("IsDisplayOutput", typeof(bool), typeof(RasterDialogueWindow));

        public ICommand ExecuteCommand { get; set; }

        public string Header
        {
            get { return Title; }
            set { Title = value; }
        }

        public string ExecuteControlCaption { get; set; }

        /// <summary>Whether the option to display the output shows.</summary>
        public Visibility DisplayVisibility { get; set; }

        public object WindowContent
        {
            get { return Content; }
            set { Content = value; }
        }

        /// <summary>Runs when the window closes.</summary>
        public Action WindowClosedHandler { get; set; }

        /// <summary>Makes the window owned by the host's window.</summary>
        public void AddRasterWindowProperties(IntPtr owner)
        {
            new WindowInteropHelper(this).Owner = owner;
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            if (WindowClosedHandler != null)
            {
                WindowClosedHandler();
            }
        }
    }

    /// <summary>A ribbon control whose button opens a popup menu.</summary>
    public class PopupMenuControl : UserControl
    {
        public bool IsPopupOpen { get; private set; }

        protected void TogglePopup()
        {
            IsPopupOpen = !IsPopupOpen;
        }
    }

    public class ColorMenuControl : PopupMenuControl
    {
        public void ToggleColorPopup(bool keepOpen)
        {
            TogglePopup();
        }
    }

    public class ColorStretchMenuControl : PopupMenuControl
    {
        public void ToggleColorStretchPopup()
        {
            TogglePopup();
        }
    }

    public class ColorBandMapping : PopupMenuControl
    {
        public void ToggleColorPopup(bool keepOpen)
        {
            TogglePopup();
        }
    }

    public class HillShadeMenu : PopupMenuControl
    {
        public void ToggleHillShadePopup()
        {
            TogglePopup();
        }
    }

    public class CreateRasterMenuControl : PopupMenuControl
    {
        public void ToggleCreateRasterPopup()
        {
            TogglePopup();
        }
    }
}

namespace TeltaTro.RasterEngine.UI.Controls.Processing
{
    public class Clip : BaseControl { }

    public class Combine : BaseControl { }

    public class Convert : BaseControl { }

    public class ReSample : BaseControl { }

    public class MergeRasters : BaseControl { }

    public class Rasterize : BaseControl { }

    public class Reproject : BaseControl { }
}

namespace TeltaTro.RasterEngine.UI.Controls.Analysis
{
    public class Classified : BaseControl { }

    public class LineInspect : BaseControl { }

    public class PointInspect : BaseControl { }

    public class RegionInspect : BaseControl { }
}

namespace TeltaTro.RasterEngine.UI.Controls.Utilities
{
    public class ExportToAscii : BaseControl { }
}

namespace TeltaTro.RasterEngine.UI.Controls.Preferences
{
    using System;
    using System.Windows;
    using TeltaTro.RasterEngine.UI.Helpers;

    /// <summary>The raster preferences dialog (the preferences are 012's).</summary>
    public class PreferencesDialog : Window
    {
        public PreferencesDialog(Action<HelpTopic> helpInvoker)
        {
            HelpInvoker = helpInvoker;
        }

        public Action<HelpTopic> HelpInvoker { get; private set; }
    }
}

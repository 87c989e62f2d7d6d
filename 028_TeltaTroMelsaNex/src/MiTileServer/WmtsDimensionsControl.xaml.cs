/*
 * Provides a modal dialog for editing WMTS dimension selections on copies of the given dimensions,
 * so grid edits leave the caller's instances unchanged. OK sets DialogResult to true before
 * closing. Cancel closes without setting it. The Help button and F1 both go to the utility
 * controller.
 */
using TeltaTro.MelsaNex.Controllers;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TeltaTro.MelsaNex.Base;

namespace TeltaTro.MelsaNex.MiTileServer
{
  public partial class WmtsDimensionsControl : WpfModalDialog, INotifyPropertyChanged
  {
    private static double? _windowMaxWidth;
    private const double _defaultWindowWidth = 600.0;
    private ObservableCollection<Dimension> _dimensionsData = new ObservableCollection<Dimension>();

    private IWmtsUtilityController _utilityController { get; }

    public WmtsDimensionsControl(ObservableCollection<Dimension> dimensionsData, IWmtsUtilityController utilityController)
    {
      InitializeComponent();
      _utilityController = utilityController;
      // Assigning through the property raises PropertyChanged, though no handler can be attached
      // yet during construction.
      DimensionsData = new ObservableCollection<Dimension>();

      foreach (var item in dimensionsData)
      {
        // The copy constructor carries over UserSelectedValue, so the grid starts from each
        // dimension's current selection.
        DimensionsData.Add(new Dimension(item));
      }

      // Guards against the named grid not having been created by InitializeComponent.
      if (DimensionsGrid != null)
      {
        DimensionsGrid.DataContext = DimensionsData;
      }
    }
    public ObservableCollection<Dimension> DimensionsData
    {
      get { return _dimensionsData; }
      set { if (value != _dimensionsData) { _dimensionsData = value; OnPropertyChanged(nameof(DimensionsData)); } }
    }

    private void CancelButton_OnClick(object sender, RoutedEventArgs e)
    {
      Close();
    }

    private void HelpButton_OnClick(object sender, RoutedEventArgs e)
    {
      // The null-conditional call makes Help do nothing when no controller was supplied.
      _utilityController?.ShowWmtsDimensionsHelp();
    }

    private void OK_BtnOnClick(object sender, RoutedEventArgs e)
    {
      DialogResult = true;
      Close();
    }

    private void WMTSDimensionsControl_OnKeyUp(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.F1)
      {
        // Marking the key handled stops F1 from being processed further by other handlers.
        e.Handled = true;
        _utilityController?.ShowWmtsDimensionsHelp();
      }
    }

    public static double WindowMaxWidth
    {
      get
      {
        // The width is parsed once and cached in a static field shared by all dialogs.
        if (!_windowMaxWidth.HasValue)
        {
          double widthFromResources;
          // A resource of "800" gives 800, while text that fails to parse under the current
          // culture gives the default 600.
          _windowMaxWidth = double.TryParse(TeltaTro.MelsaNex.MiTileServer.Resources.WMTS_MaxWidth, out widthFromResources) ? widthFromResources : _defaultWindowWidth;
        }

        return _windowMaxWidth.Value;
      }
    }

    private void DimensionValues_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {

    }
    public event PropertyChangedEventHandler PropertyChanged;

    private void OnPropertyChanged(string name)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
  }
}

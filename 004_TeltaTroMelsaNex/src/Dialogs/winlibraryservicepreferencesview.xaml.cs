/*
 * Code-behind for the library-service preferences dialog, which shows the service URL, three
 * timeouts and the server's availability, and hands OK, Cancel, Help and URL testing to the
 * preferences controller. On load it copies values from the controller, converting millisecond
 * timeouts to whole seconds, and binds the window to itself. Editing or pasting the URL resets
 * availability to UNKNOWN, and the Test URL button is enabled only while the URL box holds text.
 * Every dependency property change re-runs validation over the logical tree to enable or disable
 * OK, with MinMaxRule supplying range checks for numeric input.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TeltaTro.MelsaNex.Dialogs
{
  /// <summary>
  /// Interaction logic for winLibraryServicePreferencesView.xaml
  /// </summary>
	public partial class winLibraryServicePreferencesView : TeltaTro.MelsaNex.Base.WpfModalDialog
	{
    private static readonly string _mbtExceptionLibService = MiInteropManager.Properties.Resources.LS_MsgBoxTitle_LSException;
    private static readonly string _txtServerAvl = MiInteropManager.Properties.Resources.LS_TxtMsg_ServerStatusAvailable;
    private static readonly string _txtServerUavl = MiInteropManager.Properties.Resources.LS_TxtMsg_ServerStatusUnavailable;
    private static readonly string _txtServerUnknown = MiInteropManager.Properties.Resources.LS_TxtMsg_ServerStatusUnknown;

    /// <summary>
    /// Registered as a dependency property so bindings are notified when availability changes; each
    /// set also passes through OnPropertyChanged below.
    /// </summary>
    public static readonly DependencyProperty LibSvcAvailabilityModeProperty =
        DependencyProperty.Register("LibSvcAvailabilityMode", typeof(TeltaTro.MelsaNex.LibraryServices.AvailabilityMode), typeof(winLibraryServicePreferencesView));

    readonly TeltaTro.MelsaNex.Controllers.ILibraryServicePreferencesController _prefController;

    private string _currentServiceUrl = string.Empty;
    private string _prevServiceUrl = string.Empty;

    public winLibraryServicePreferencesView(TeltaTro.MelsaNex.Controllers.ILibraryServicePreferencesController micontroller)
      : base(micontroller)
    {
      this.InitializeComponent();
      _prefController = micontroller;
      // The view starts at UNKNOWN until Window_Loaded copies the controller's mode.
      LibSvcAvailabilityMode = TeltaTro.MelsaNex.LibraryServices.AvailabilityMode.UNKNOWN;
    }

    private winLibraryServicePreferencesView()
    {
      this.InitializeComponent();
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      ServiceURL = this.PrefController.LibServiceURL;

      // Disable the Test URL button when there is no text for the URL.
      TestURL.IsEnabled = this.ServiceURL != string.Empty;

      // Integer division truncates: 30000 ms becomes 30 and 1500 ms becomes 1; negative values are
      // clamped to 0.
      AuthenticationTimeout = Math.Max(0, PrefController.AuthenticationTimeOut / 1000);
      GetCapabilitiesTimeout = Math.Max(0, PrefController.CapabilityTimeOut / 1000);
      RequestTimeout = Math.Max(0, PrefController.RequestTimeOut / 1000);

      LibSvcAvailabilityMode = PrefController.LibSvcAvailabilityMode;
      // Bindings resolve against this window's own properties, assigned just above.
      this.DataContext = this;

      // hook up the edit changed event to clear out the server status.
      txtBoxURL.TextChanged += new TextChangedEventHandler(txtBoxURL_TextChanged);

      System.Windows.Interop.WindowInteropHelper wih = new System.Windows.Interop.WindowInteropHelper(this);
    }

    private void txtBoxURL_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
    {
      txtBoxURL.TextChanged += new TextChangedEventHandler(txtBoxURL_TextChanged);
    }

    private void txtBoxURL_TextChanged(object sender, TextChangedEventArgs e)
    {
      // The reset happens only while the window is active, so text changes raised while it is
      // inactive keep the current status.
      if (this.IsActive)
        LibSvcAvailabilityMode = TeltaTro.MelsaNex.LibraryServices.AvailabilityMode.UNKNOWN;
      // only enable the test url when there is some text.
      string txt = txtBoxURL.Text;
      TestURL.IsEnabled = txt != string.Empty;
    }

    public Exception Exception { get; set; }

    public TeltaTro.MelsaNex.Controllers.ILibraryServicePreferencesController PrefController
    {
      get { return _prefController; }
    }

    public string ServiceURL
    {
      get { return _currentServiceUrl; }
      set { _currentServiceUrl = value; }
    }

    public string PrevServiceURL
    {
      get { return _prevServiceUrl; }
      set { _prevServiceUrl = value; }
    }

    public int AuthenticationTimeout { get; set; }

    public int GetCapabilitiesTimeout { get; set; }

    public int RequestTimeout { get; set; }

    /// <summary>
    /// Re-evaluates the validation state of the dialog and enables the OK button accordingly
    /// </summary>
    /// <param name="e">Event args</param>
    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
      base.OnPropertyChanged(e);
      // OnPropertyChanged can fire during InitializeComponent, before the button exists or is
      // initialized, hence the guard; validation runs without moving focus.
      if ((this.btnOk != null) && (this.btnOk.IsInitialized))
        this.btnOk.IsEnabled = IsValid(this, false);
    }

    /// <summary>
    /// Gets/Sets LibSvcAvailabilityMode Property
    /// </summary>
    public TeltaTro.MelsaNex.LibraryServices.AvailabilityMode LibSvcAvailabilityMode
    {
      get { return (TeltaTro.MelsaNex.LibraryServices.AvailabilityMode)GetValue(LibSvcAvailabilityModeProperty); }
      set { SetValue(LibSvcAvailabilityModeProperty, value); }
    }

    /// <summary>
    /// Depth-first over the logical tree: returns false at the first node with a validation error,
    /// optionally focusing it, and true only if no node has one.
    /// </summary>
    private static bool IsValid(DependencyObject node, bool setFocus)
    {
      //If the node is not null, process only if its a Control
      if (node != null)
      {
        bool isvalid = !Validation.GetHasError(node);
        if (!isvalid)
        {
          if (node is IInputElement && setFocus)
            Keyboard.Focus((IInputElement)node);
          return false;
        }
      }

      //Process child objects recursively to determine if any of 
      //of them has a validation error
      foreach (object child in LogicalTreeHelper.GetChildren(node))
      {
        if (child is DependencyObject)
        {
          if (!IsValid((DependencyObject)child, setFocus))
            return false;
        }
      }
      return true;
    }

    private void buttonOK_Click(object sender, RoutedEventArgs e)
    {
      // The dialog stays open when the controller rejects the values.
      if (PrefController.OnOK())
        DialogResult = true;
    }

    private void buttonCancel_Click(object sender, RoutedEventArgs e)
    {
      PrefController.OnCancel();
      // Cancel informs the controller before setting the result and closing.
      DialogResult = false;
      Close();
    }

    private void buttonTestURL_Click(object sender, RoutedEventArgs e)
    {
      PrefController.TestURL();
    }

    private void Window_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
    {
      if (e.Key == System.Windows.Input.Key.F1)
      {
        e.Handled = true;
        PrefController.ShowHelp();
      }
    }

    private void btnHelp_Click(object sender, RoutedEventArgs e)
    {
      PrefController.ShowHelp();
    }

    private void PastingHandler(object sender, DataObjectPastingEventArgs e)
    {
      // Pasting also invalidates the last known availability.
      LibSvcAvailabilityMode = TeltaTro.MelsaNex.LibraryServices.AvailabilityMode.UNKNOWN;
    }
	}

  /// <summary>
  /// Validates text as an integer within optional bounds; a bound left at its Int32 extreme counts
  /// as unset and picks a one-sided message.
  /// </summary>
  public class MinMaxRule : ValidationRule
  {
    public int Min
    {
      get { return _min; }
      set { _min = value; }
    }
    public int Max
    {
      get { return _max; }
      set { _max = value; }
    }

    private static readonly string _mbValueBetween = MiInteropManager.Properties.Resources.LS_MsgBox_ValueBetween;
    private static readonly string _mbValueGreater = MiInteropManager.Properties.Resources.LS_MsgBox_ValueGreater;
    private static readonly string _mbValueLesser = MiInteropManager.Properties.Resources.LS_MsgBox_ValueLesser;

    private int _min = Int32.MinValue;
    private int _max = Int32.MaxValue;

    public override System.Windows.Controls.ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
    {
      int iInput = 0;
      try
      {
        // Empty text is treated as 0 and range-checked like any number; non-numeric or overflowing
        // text fails with the parse exception's message.
        if (((string)value).Length > 0)
          iInput = Int32.Parse((string)value);
      }
      catch (Exception e)
      {
        return new ValidationResult(false, e.Message);
      }

      // Example: Min 1, Max 60, input "90" fails the third test with the between message; Min 0
      // and Max unset, input "-5" fails the second with the greater message formatted with 0.
      if ((_min == Int32.MinValue) && (iInput > _max))
        return new ValidationResult(false,
          String.Format(_mbValueLesser, _max));
      else if ((_max == Int32.MaxValue) && (iInput < _min))
        return new ValidationResult(false,
          String.Format(_mbValueGreater, _min));
      else if ((iInput < _min) || (iInput > _max))
        return new ValidationResult(false,
          String.Format(_mbValueBetween, _min, _max));

      return new ValidationResult(true, null);
    }
  }
}

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.Controls;
using TeltaTro.MelsaNex.Controls.Layout;
using TeltaTro.MelsaNex.Controls.Layout.Properties;
using TeltaTro.MelsaNex.Base;

namespace TeltaTro.MelsaNex.Dialogs
{
  /// <summary>
  /// Interaction logic for LayoutFramePropertiesDialog.xaml
  /// </summary>
  [SuppressMessage("Microsoft.Naming", "CA1703:ResourceStringsShouldBeSpelledCorrectly", MessageId = "Map",
  Justification = "Map pertains to English translation of TeltaTro as a proper noun.")]
  public partial class LayoutFramePropertiesDialog : WpfModalDialog, INotifyPropertyChanged
  {
    public ILayoutFramePropertiesController Controller
    {
      get;
      set;
    }

    public IFrame FrameInterface
    {
      get;
      set;
    }

    public LayoutFrameProperties FrameProperties
    {
      get;
      set;
    }

    private SymbolProperties SymbolProperties
    {
      get;
      set;
    }

    private readonly LayoutFrameProperties _oldFrameProperties;
    private const int _styleButtonSize = 35;
    private const int _styleBitmapSize = 34;
    private Bitmap _styleSwatch;
    private double _swatchWidth;
    private double _swatchHeight;
    private double _bitmapWidth;
    private double _bitmapHeight;

    public LayoutFramePropertiesDialog(ILayoutFramePropertiesController controller,
        LayoutFrameProperties layoutFrameProperties, IFrame frame)
      : base(controller)
    {

      Controller = controller;
      FrameInterface = frame;
      FrameProperties = layoutFrameProperties;
      // Snapshot taken before any editing. OK compares it with FrameProperties to decide whether
      // DialogResult is true.
      _oldFrameProperties = new LayoutFrameProperties(FrameProperties);
      // Only symbol frames carry SymbolProperties. Null makes the style button open the style
      // picker and makes OK skip the symbol comparison.
      if (FrameInterface is ISymbolFrameControl)
      {
        ISymbolFrameControl control = (ISymbolFrameControl)FrameInterface;
        SymbolProperties = control.Properties;
      }
      else
      {
        SymbolProperties = null;
      }
      // The button is one unit larger than the sample bitmap, 35 against 34. The bitmap sizes must
      // be set before UpdateStyleSwatch, which passes them to the controller.
      StyleButtonWidth = _styleButtonSize;
      StyleButtonHeight = _styleButtonSize;
      BitmapWidth = _styleBitmapSize;
      BitmapHeight = _styleBitmapSize;

      // Runs before InitializeComponent. It needs only Controller, the properties and the bitmap
      // size set above, not the controls.
      UpdateStyleSwatch();

      InitializeComponent();

      // Invariant culture gives a '.' decimal separator whatever the user's locale.
      TxtbBoundsX1.Text = FrameProperties.X1.ToString(CultureInfo.InvariantCulture);
      TxtbBoundsY1.Text = FrameProperties.Y1.ToString(CultureInfo.InvariantCulture);
      TxtbWidth.Text = FrameProperties.Width.ToString(CultureInfo.InvariantCulture);
      TxtbHeight.Text = FrameProperties.Height.ToString(CultureInfo.InvariantCulture);
      TxtRotate.Text = FrameProperties.RotationAngle.ToString(CultureInfo.InvariantCulture);
      TxtCenterX.Text = FrameProperties.CenterX.ToString(CultureInfo.InvariantCulture);
      TxtCenterY.Text = FrameProperties.CenterY.ToString(CultureInfo.InvariantCulture);

      // A frame that cannot rotate still shows its angle, but the angle cannot be edited.
      if (!frame.CanRotate)
      {
        TxtRotate.IsEnabled = false;
      }

      // Set after InitializeComponent so the XAML bindings to FrameProperties and the swatch sizes
      // resolve against this dialog.
      DataContext = this;

      // OK and Cancel go through commands so their handlers can set DialogResult and close.
      CommandBindings.Add(new CommandBinding(OkCommand, OkCommandExecuted, OkCommandCanExecute));
      BtnOk.Command = OkCommand;

      CommandBindings.Add(new CommandBinding(CancelCommand, CancelCommandExecuted, CancelCommandCanExecute));
      BtnCancel.Command = CancelCommand;
    }

    #region UI event handlers

    private void TxtBox_GotFocus_SelectAll(object sender, RoutedEventArgs e)
    {
      TextBox box = sender as TextBox;
      if (box != null)
      {
        box.SelectAll();
      }
    }

    /// <summary>
    /// Symbol frames edit a working copy through the symbol dialog, passed by ref. Other frames
    /// edit FrameProperties directly in the style picker. The swatch is redrawn only when the
    /// dialog or picker reports a change.
    /// </summary>
    private void BtnStyle_OnClick(object sender, RoutedEventArgs e)
    {
      bool neededupdate = false;

      if (SymbolProperties != null)
      {
        object symbolProperties = SymbolProperties;
        if (symbolProperties != null && Controller.ShowSymbolDialog(ref symbolProperties))
        {
          SymbolProperties = symbolProperties as SymbolProperties;
          neededupdate = true;
        }
      }
      else if (Controller.ShowStylePicker(FrameProperties))
        neededupdate = true;

      if (neededupdate)
        UpdateStyleSwatch();
    }

    public double StyleButtonWidth
    {
      get;
      set;
    }

    public double StyleButtonHeight
    {
      get;
      set;
    }

    /// <summary>
    /// The previous GDI bitmap is disposed before it is replaced. Assigning null first also resets
    /// the swatch size to 0 until the new bitmap is set.
    /// </summary>
    private void UpdateStyleSwatch()
    {
      if (StyleSwatch != null)
      {
        StyleSwatch.Dispose();
        StyleSwatch = null;
      }

      StyleSwatch = Controller.CreateStyleSampleBitmap(FrameProperties, SymbolProperties, (int)BitmapWidth, (int)BitmapHeight);
    }

    /// <summary>
    /// The tooltip shows the validator's message while the entry is invalid, and is cleared once
    /// the error is removed.
    /// </summary>
    private void NumberError(object sender, ValidationErrorEventArgs e)
    {
      ((Control)sender).ToolTip = e.Action == ValidationErrorEventAction.Added ? e.Error.ErrorContent.ToString() : "";
    }
    #endregion

    #region OK functions

    private static void OkCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
      e.Handled = true;
    }

    /// <summary>
    /// Symbol changes reach the frame control only here, so Cancel leaves the control's symbol
    /// untouched. DialogResult is true when either the symbol or the frame properties differ from
    /// the snapshot.
    /// </summary>
    private void OkCommandExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      bool neededupdate = false;

      if (SymbolProperties != null)
      {
        ISymbolFrameControl frameControl = FrameInterface as ISymbolFrameControl;
        if (frameControl != null)
        {
          neededupdate = !frameControl.Properties.Equals(SymbolProperties);
          if (neededupdate)
          {
            frameControl.Properties = SymbolProperties;
          }
        }
      }

      if (neededupdate || _oldFrameProperties != FrameProperties)
      {
        DialogResult = true;
      }
      else
      {
        DialogResult = false;
      }
      Close();
      e.Handled = true;
    }
    #endregion

    #region Cancel functions

    private static void CancelCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
      e.Handled = true;
    }

    private void CancelCommandExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      DialogResult = false;
      Close();
      e.Handled = true;
    }
    #endregion

    #region Help functions

    private void HelpCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
      e.Handled = true;
    }

    private void HelpExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      Controller.ShowDialogHelp();
      e.Handled = true;
    }
    #endregion

    #region Dialog logic

    //Extended properties to have everything within context
    public Bitmap StyleSwatch
    {

      get { return _styleSwatch; }
      // The displayed size is the bitmap's pixel size converted to WPF units using the bitmap's
      // own resolution. A null bitmap gives 0 x 0.
      set
      {
        _styleSwatch = value;
        NotifyPropertyChanged("StyleSwatch");

        double w = 0.0;
        double h = 0.0;

        if (_styleSwatch != null)
        {
          w = StyleSwatch.Width;
          h = StyleSwatch.Height;
        }

        SwatchWidth = WidthPixelsToWpf(w);
        SwatchHeight = HeightPixelsToWpf(h);
      }
    }

    public double SwatchWidth
    {
      get
      {
        return _swatchWidth;
      }
      set
      {
        _swatchWidth = value;
        NotifyPropertyChanged("SwatchWidth");
      }
    }

    public double SwatchHeight
    {
      get
      {
        return _swatchHeight;
      }
      set
      {
        _swatchHeight = value;
        NotifyPropertyChanged("SwatchHeight");
      }
    }

    public double BitmapWidth
    {
      get
      {
        return _bitmapWidth;
      }
      set
      {
        _bitmapWidth = value;
        NotifyPropertyChanged("BitmapWidth");
      }
    }

    public double BitmapHeight
    {
      get
      {
        return _bitmapHeight;
      }
      set
      {
        _bitmapHeight = value;
        NotifyPropertyChanged("BitmapHeight");
      }
    }

    /// <summary>
    /// The helper scales both axes, so a dummy height of 1.0 is passed and ignored. A width of zero
    /// or less is returned unchanged and never touches StyleSwatch, so StyleSwatch must be non-null
    /// only for positive input.
    /// </summary>
    protected double WidthPixelsToWpf(double widthPx)
    {
      double w = widthPx;
      if (widthPx > 0)
      {
        double h = 1.0;
        WpfHelper.ResizeToWpfPixels(ref w, ref h, StyleSwatch.HorizontalResolution, StyleSwatch.VerticalResolution);
      }
      return w;
    }

    protected double HeightPixelsToWpf(double heightPx)
    {
      double h = heightPx;
      if (heightPx > 0)
      {
        double w = 1.0;
        WpfHelper.ResizeToWpfPixels(ref w, ref h, StyleSwatch.HorizontalResolution, StyleSwatch.VerticalResolution);
      }
      return h;
    }

    /// <summary>
    /// This is the inverse of WidthPixelsToWpf, with the same rule for zero and negative input.
    /// </summary>
    protected double WidthWpfToPixels(double widthWpf)
    {
      double w = widthWpf;
      if (w > 0)
      {
        double h = 1.0;
        WpfHelper.ResizeFromWpfPixels(ref w, ref h, StyleSwatch.HorizontalResolution, StyleSwatch.VerticalResolution);
      }
      return w;
    }

    protected double HeightWpfToPixels(double heightWpf)
    {
      double h = heightWpf;
      if (h > 0)
      {
        double w = 1.0;
        WpfHelper.ResizeFromWpfPixels(ref w, ref h, StyleSwatch.HorizontalResolution, StyleSwatch.VerticalResolution);
      }
      return h;
    }

    #endregion

    public event PropertyChangedEventHandler PropertyChanged;

    private void NotifyPropertyChanged(String propName)
    {
      if (PropertyChanged != null)
        PropertyChanged(this, new PropertyChangedEventArgs(propName));
    }

    /// <summary>
    /// These commands are static, so they are shared by every dialog instance. Each instance binds
    /// its own handlers in the constructor.
    /// </summary>
    public static RoutedCommand OkCommand = new RoutedCommand();

    public static RoutedCommand CancelCommand = new RoutedCommand();
  }
}

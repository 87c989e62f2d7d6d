/*
 * Modal dialog that starts its background work once loaded and refuses to close until a caller
 * sets TaskCompleted to true.
 */
using System.ComponentModel;
using System.Windows;

namespace TeltaTro.MelsaNex.Dialogs
{
  /// <summary>
  /// Interaction logic for winProgressBar.xaml
  /// </summary>
  public partial class winProgressBar : TeltaTro.MelsaNex.Base.WpfModalDialog
  {
    readonly IBackgroundWork _iBackgroundWork;

    public bool TaskCompleted { private get; set; }

    public winProgressBar(IBackgroundWork iBackgroundWork)
      : base(iBackgroundWork)
    {
      this.InitializeComponent();
      TaskCompleted = false;
      _iBackgroundWork = iBackgroundWork;
    }

    private void winProgressBar_Loaded(object sender, RoutedEventArgs e)
    {
      _iBackgroundWork.DoWork();
    }

    private void winProgressBar_Closing(object sender, CancelEventArgs e)
    {
      // Every close request is cancelled while TaskCompleted is false, so the owner must set it
      // before closing.
      if (!TaskCompleted)
      {
        e.Cancel = true;
      }
    }
	}
}

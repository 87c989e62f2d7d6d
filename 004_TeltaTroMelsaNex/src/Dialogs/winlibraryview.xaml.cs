using System;
using System.Windows;
using System.Windows.Controls;
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.Dialogs
{
  /// <summary>
  /// Interaction logic for winLibraryView.xaml
  /// </summary>
  public partial class winLibraryView : WpfModalDialog
  {
    private static string ATTEMPT_UPLOADTO_READONLY_FOLDER = MiInteropManager.Properties.Resources.LS_MsgBox_ReadOnlyFolder;
    private static string INSUFFICIENT_USER_RIGHTS = MiInteropManager.Properties.Resources.LS_MsgBox_InsufficentUserRights;
    /// <summary>
    /// Initially the window has no height and width. But once you open it, recalculate and save 
    /// the new height and width. Make it static to ensure same dimentions every time you open 
    /// the diaog. 
    /// </summary>
    private static double st_dHeight = 0.0;
    /// <summary>
    /// Both sizes stay 0 until OK is first clicked, so the XAML size of 400 by 450 applies on the
    /// first open.
    /// </summary>
    private static double st_dWidth = 0.0;

    private ILibraryViewController m_ILibraryViewController;
    ucLibraryView m_ucLibraryView;
    LibraryFolderViewModel m_SelectedLibraryFolderViewModel;

    public bool ViewMetadataOfManagedTable
    {
      get { return cbViewMetadata.IsChecked == true; }
    }

    public bool OpenManagedTable
    {
      get { return this.cbOpenManagedTable.IsChecked == true; }
    }

    public winLibraryView(TeltaTro.MelsaNex.Controllers.ILibraryViewController iLibraryViewController) :
      base(iLibraryViewController)
    {
      this.InitializeComponent();

      // Assign the last saved height and width to the current window.
      // On clicking the OK, we would recalculate the height and width.
      if (st_dHeight > 0.0)
        this.Height = st_dHeight;
      if (st_dWidth > 0.0)
        this.Width = st_dWidth;

      m_ILibraryViewController = iLibraryViewController;
      // These are static members of the view model, so the last dialog constructed sets them for
      // every folder view model.
      TeltaTro.MelsaNex.Dialogs.LibraryFolderViewModel.ILibraryViewController = m_ILibraryViewController;
      TeltaTro.MelsaNex.Dialogs.LibraryFolderViewModel.LastSelectedFolderPath = m_ILibraryViewController.SelectedFolderPath;

      this.cbViewMetadata.IsChecked = m_ILibraryViewController.ViewMetadataOfManagedTable;
      this.cbOpenManagedTable.IsChecked = m_ILibraryViewController.OpenManagedTable;

      base.Title = MiInteropManager.Properties.Resources.LS_SelectLibraryFolder;

      this.m_ucLibraryView = new ucLibraryView(m_ILibraryViewController.LibServiceInfo);
      this.m_ucLibraryView.BorderThickness = new System.Windows.Thickness(0, 0, 0, 1);
      this.m_ucLibraryView.Margin = new System.Windows.Thickness(7, 7, 7, 0);
      //  Add the ucLibraryView as the 1st item into the MainGrid children and set
      //  its row as 0.
      Grid.SetRow(this.m_ucLibraryView, 0);
      // Inserted at index 0 so the tree sits first among the grid's children, ahead of the XAML
      // content.
      this.MainGrid.Children.Insert(0, this.m_ucLibraryView);
      // Hook the selection changed event
      this.m_ucLibraryView.FolderSelectionChanged += new RoutedPropertyChangedEventHandler<Object>(m_ucLibraryView_FolderSelectionChanged);
    }

    private void Window_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
    {
      if (e.Key == System.Windows.Input.Key.F1)
      {
        e.Handled = true;
        m_ILibraryViewController.ShowHelp();
      }
    }

    private void winLibraryView_Loaded(object sender, RoutedEventArgs e)
    {
      // If this is set it means that an exception is already set when LibraryServiceInfo class is constructed.
      if (m_ILibraryViewController.LibServiceInfo.Exception != null)
        btnCancel_Click(sender, null);
    }

    private void m_ucLibraryView_FolderSelectionChanged(object sender, RoutedPropertyChangedEventArgs<Object> e)
    {
      m_SelectedLibraryFolderViewModel = e.NewValue as TeltaTro.MelsaNex.Dialogs.LibraryFolderViewModel;

      // Enable OK button only if a valid folder... i.e. not root... is selected...
      if (m_SelectedLibraryFolderViewModel == null)
        this.btnOK.IsEnabled = false;
      else
        this.btnOK.IsEnabled = true;
    }

    private void btnOK_Click(object sender, RoutedEventArgs e)
    {
      // The size is saved before the folder check, so it is kept even when the upload is refused.
      winLibraryView.st_dHeight = this.Height;
      winLibraryView.st_dWidth = this.Width;
      // A read-only check that fails through a service exception shows that exception's message
      // instead of the read-only message.
      if (!m_ILibraryViewController.LibServiceInfo.IsUploadLocationReadOnly(GetSelectedFolderPath()))
      {
        if (m_ILibraryViewController.OnOK())
          DialogResult = true;
      }
      else
      {
        if (m_ILibraryViewController.LibServiceInfo.Exception != null)
          m_ILibraryViewController.ShowMessage(m_ILibraryViewController.LibServiceInfo.Exception.Message);
        else
          m_ILibraryViewController.ShowMessage(ATTEMPT_UPLOADTO_READONLY_FOLDER);
      }
    }

    public string GetSelectedFolderPath()
    {
      // Returns an empty string when no folder is selected.
      if (this.m_SelectedLibraryFolderViewModel == null)
        return string.Empty;
      return this.m_SelectedLibraryFolderViewModel.GetCompleteFolderPath();
    }

    private void btnCancel_Click(object sender, RoutedEventArgs e)
    {
      m_ILibraryViewController.OnCancel();
      DialogResult = false;
      Close();
    }

    private void btnHelp_Click(object sender, RoutedEventArgs e)
    {
      m_ILibraryViewController.ShowHelp();
    }
  }
}

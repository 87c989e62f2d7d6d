using TeltaTro.MelsaNex.Collections;
using TeltaTro.MelsaNex.Controllers;
using System;
using System.Windows;
using System.Windows.Controls;
using Key = System.Windows.Input.Key;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using MouseButtonEventArgs = System.Windows.Input.MouseButtonEventArgs;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using mibase;
using Cursors = System.Windows.Input.Cursors;
using System.Windows.Media;
using System.Windows.Input;

namespace TeltaTro.MelsaNex.MiBingGeocode
{
    /// <summary>
    /// Interaction logic for BgControl.xaml
    /// </summary>
    ///
    public partial class BgControl : UserControl, IBgView
    {
        private bool _bestView;
        /// <summary>
        /// -1 means not computed yet; the getters compute both factors on first read.
        /// </summary>
        private double _hScaleFactor = -1;
        private double _vScaleFactor = -1;

        private IBgController _controller;

        public BgControl()
        {
            InitializeComponent();
            string uxpostfix = "NewUx";
            if (RunTimeConditionalCodeInfo.NewUx)
            {
                HelpPanel.Visibility = Visibility.Collapsed;
                comboLocation.VerticalAlignment = VerticalAlignment.Center;
            }
            else
            {
                btnFindLocation.Width = 24;
                comboLocation.Height = 25;
                uxpostfix = "OldUx";
            }
            // Clearing first leaves the chosen skin as the only source of the control's local
            // resources, e.g. /MiBingGeocode;component/Skins/OldUx.xaml for the old UX.
            Resources.Clear();
            Resources.MergedDictionaries.Clear();
            ResourceDictionary resourceDictionary = Application.LoadComponent(new Uri("/MiBingGeocode;component/Skins/" + uxpostfix + ".xaml", UriKind.Relative)) as ResourceDictionary;
            Resources.MergedDictionaries.Add(resourceDictionary);
        }

        /// <summary>
        /// The controller must be set before PopulateLocation, which searches for the controller's
        /// current address.
        /// </summary>
        public BgControl(IBgController findLocationController)
            : this()
        {
            //Initialize the controller instance
            _controller = findLocationController;
            comboLocation.Text = _controller.CurrentAddress;
            PopulateLocation();   //Find the location for an input address.
        }

        public double HorizontalScaleFactor
        {
            get
            {
                // Once computed, even as the fallback of 1, the value is kept and not computed
                // again.
                if (_hScaleFactor < 0)
                    CalculateDpiScaleFactors();
                return _hScaleFactor;
            }
        }

        public double VerticalScaleFactor
        {
            get
            {
                if (_vScaleFactor < 0)
                    CalculateDpiScaleFactors();
                return _vScaleFactor;
            }
        }

        public IBgController BgController
        {
            get
            {
                return _controller;
            }
            set
            {
                _controller = value;
            }
        }

        /// <summary>
        /// Setting IsChecked here raises Checked but not Click, so rbPreserveScale_Checked does not
        /// run and the controller's Type is left unchanged.
        /// </summary>
        public bool BestView
        {
            set
            {
                _bestView = value;
                rbBestView.IsChecked = _bestView;
                rbPreserveScale.IsChecked = !_bestView;
            }
        }

        public BgViewInfo ViewInfo
        {
            get
            {
                return _controller.BgView.ViewInfo;
            }
            set
            {
                _controller.BgView.ViewInfo = value;
            }
        }

        /// <summary>
        /// ItemsSource is set after the search so the list shows the collection the controller
        /// holds once OnFindLocation returns.
        /// </summary>
        private void PopulateLocation()
        {
            _controller.OnFindLocation(comboLocation.Text.Trim());

            // Initialize the itemsSource
            lstLocation.ItemsSource = _controller.ViewInfo.LocationCollection;
        }

        private void btnFindLocation_Click(object sender, RoutedEventArgs e)
        {
            FindLocations();
        }

        /// <summary>
        /// Suggestions are only ever added to the combo box, never removed, and a value already
        /// listed is skipped.
        /// </summary>
        private void FindLocations()
        {
            Mouse.OverrideCursor = Cursors.Wait;
            PopulateLocation();    //Refresh the location view everytime someone finds a location   

            // Save the history result
            foreach (var historyVal in _controller.GetHistoryRequests(comboLocation.Text))
            {
                bool bFound = false;
                foreach (var item in comboLocation.Items)
                {
                    if (historyVal.Equals((string)item))
                        bFound = true;
                }
                if (!bFound)
                    comboLocation.Items.Add(historyVal);
            }

            Mouse.OverrideCursor = null;
        }

        private void lstLocation_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            _controller.OnDoubleClick();
        }

        protected void ucBgControl_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            _controller.ShowHelp();
        }

        private void lstLocation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _controller.CurrentLocation = (MiLocation)lstLocation.SelectedItem;
        }

        /// <summary>
        /// Skipped while CurrentAddress is empty. Otherwise any edit after a search calls
        /// OnFindLocation with an empty string and rebinds the list.
        /// </summary>
        private void comboLocation_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!_controller.CurrentAddress.Equals(""))
            {
                _controller.OnFindLocation("");
                lstLocation.ItemsSource = _controller.ViewInfo.LocationCollection;
            }
        }

        /// <summary>
        /// Converts device pixels back to WPF units, e.g. 144 DPI gives M11 = 1.5 and a factor of
        /// 0.667. Outside the visual tree both factors stay 1.
        /// </summary>
        private void CalculateDpiScaleFactors()
        {
            // default values:
            _hScaleFactor = 1;
            _vScaleFactor = 1;

            // get the DPI value for this visual item (if its still connected to the visual tree):
            var source = PresentationSource.FromVisual(this);
            if (source == null)
                return;

            var compositionTarget = source.CompositionTarget;
            if (compositionTarget == null)
                return;

            var matrix = compositionTarget.TransformToDevice;

            //XForm Matrix:
            //| M11, M12, 0 | <Xscale, ?     , 0>
            //| M21, M22, 0 | <?     , Yscale, 0>
            //| Dx , Dy , 1 | <xoffset, yoffset, 1>

            var m11 = matrix.M11;
            var m22 = matrix.M22;
            // A zero or negative scale would give an infinite or negative factor, so those keep
            // the default of 1.
            if (m11 > 0 && m22 > 0)
            {
                _hScaleFactor = 1 / m11;
                _vScaleFactor = 1 / m22;
            }
        }

        private void BgControl_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                _controller.ShowHelp();
                e.Handled = true;
            }
        }

        private void comboLocation_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btnFindLocation.Focus();
                FindLocations();
                e.Handled = true;
            }
        }

        /*
         * Find out the character position the user clicked and put the cursor to the left by the character position. 
         * There are 5 steps as follow:
         * 1. Get the point coordinates of the click relative to the text box of comboLocation
         *    instead of the absolute position on the screen.
         * 2. Get the TextBox control of comboLocation control through FindName.
         * 3. Get the character position via GetCharacterIndexFromPoint function.
         * 4. Change the value of the SelectionStart. 
         * 5. It's important to set the value of the SelectionLength to 0. 
         *    If the value of the SelectionLength is not 0, an indefinite number of characters from a random position is selected.
        */
        private void comboLocation_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Step 2:
            // get the TextBox control of comboLocation control through FindName
            TextBox txtTemp = (TextBox)comboLocation.Template.FindName("PART_EditableTextBox", comboLocation);

            // Step 3:
            // click single only!
            if (txtTemp != null && e.ClickCount == 1)
            {
                e.GetPosition(txtTemp);

                // get the character position via GetCharacterIndexFromPoint
                var index = txtTemp.GetCharacterIndexFromPoint(e.GetPosition(txtTemp), false);
   
                /*
                 * Step 4: Change the value of the SelectionStart
                */
                // If clicking on the empty portion, the character position is returned to -1.
                // In order to avoid this, the SelectionStart property is forced to the length of the Text property. 
                if (index > txtTemp.Text.Length || index < 0)
                {
                    index = txtTemp.Text.Length;
                }

                /*
                 * Step 5: don't select any characters
                */
                txtTemp.SelectionStart = index;
                txtTemp.SelectionLength = 0;
            }
        }

        /// <summary>
        /// Enter acts like a double click on the selected location.
        /// </summary>
        private void lstLocation_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                _controller.OnDoubleClick();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Both radio buttons share this handler, and the type is read from rbPreserveScale alone.
        /// The null checks cover clicks before a controller is attached.
        /// </summary>
        private void rbPreserveScale_Checked(object sender, RoutedEventArgs e)
        {
            if (rbPreserveScale != null && _controller != null)
                _controller.Type = rbPreserveScale.IsChecked == true ? ViewType.PreserveScale : ViewType.BestView;
        }
    }
}

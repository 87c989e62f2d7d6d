using System.Windows;
using System.Windows.Controls;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Interaction logic for AdvancedCollectionTypeEditor.xaml
    /// </summary>
    public partial class AdvancedCollectionTypeEditor : UserControl
    {
        public AdvancedCollectionTypeEditor()
        {
            InitializeComponent();

            //when the data context is changed update advancedCollectionGrid.SelectedObject to the new DataContext  
            this.DataContextChanged += AdvancedCollectionTypeEditor_DataContextChanged;
        }

        /// <summary>
        /// detect when the data context has been changed and update advancedCollectionGrid.SelectedObject 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AdvancedCollectionTypeEditor_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // The nested grid always edits what this editor is bound to, and is reassigned on
            // every DataContext change.
            advancedCollectionGrid.SelectedObject = this.DataContext;
        }

        /// <summary>
        /// Inherited Parent Control Properties
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AdvancedCollectionGrid_OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Copies the description and tooltip settings from the outermost grid so the nested
            // grid matches it. They are read once on load, so later changes to the top grid do not
            // reach this grid.
            PropertyGrid topPropertyGrid = PropertyGrid.FindTopmostPropertyGridInVisualTree(this);
            advancedCollectionGrid.ShowDescription = topPropertyGrid.ShowDescription;
            advancedCollectionGrid.HideToolTip = topPropertyGrid.HideToolTip;
        }
    }
}

/*
 * Lazily creates two commands for the layout control; running the options command turns draw mode
 * off and asks the controller to show the layout options dialog, doing nothing while no controller
 * is set.
 */
using System.Windows.Input;

namespace TeltaTro.MelsaNex.Controls.Layout
{
    public partial class LayoutControl
    {
        private RelayCommand _toggleSmartGuidesCommand;
        private RelayCommand _layoutOptionsCommand;

        public ICommand ToggleSmartGuidesCommand
        {
            // Created on first read and reused afterwards; its can-execute check always returns
            // false.
            get { return _toggleSmartGuidesCommand ?? (_toggleSmartGuidesCommand = new RelayCommand(o => { }, o => false)); }
        }

        public ICommand LayoutOptionsCommand
        {
            get { return _layoutOptionsCommand ?? (_layoutOptionsCommand = new RelayCommand(ExecuteLayoutOptions)); }
        }

        private void ExecuteLayoutOptions(object o)
        {
            if (Controller != null)
            {
                TurnDrawModeOff();
                Controller.ShowLayoutOptionsDialog();
            }
        }
    }
}

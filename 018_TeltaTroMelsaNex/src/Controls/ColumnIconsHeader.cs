/*
 * Tracks one column header's sort direction, filter flag, filter tooltip and hidden state, and
 * turns them into Visibility values for an up arrow, a down arrow and a filter icon. Setting
 * Hidden collapses every icon, whatever the other state. The setters raise PropertyChanged only
 * for the Visibility properties whose result can change.
 */
using System.ComponentModel;
using System.Windows;

namespace TeltaTro.MelsaNex.Controls
{
    public class ColumnIconsHeader : INotifyPropertyChanged
    {
        /// <summary>
        /// Only the sign counts: above zero shows the up arrow, below zero shows the down arrow,
        /// and zero shows neither.
        /// </summary>
        private int _sortDirection;
        private bool _showFilter;
        private string _filterToolTip;
        private readonly string _name;
        private bool _hidden;

        public ColumnIconsHeader(string name, int sortDirection)
        {
            _name = name;
            _sortDirection = sortDirection;
        }

        public Visibility UpArrowVisibility
        {
            get
            {
                return (_sortDirection > 0 && !Hidden) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public Visibility DownArrowVisibility
        {
            get
            {
                return (_sortDirection < 0 && !Hidden) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public Visibility FilterVisibility
        {
            get
            {
                return (_showFilter && !Hidden) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public string FilterToolTip
        {
            get
            {
                return _filterToolTip;
            }
        }

        public void SetSortDirection(int newSortDirection)
        {
            bool upArrowChanged = true;
            bool downArrowChanged = true;
            // From 0 to 1, the down arrow was collapsed and stays collapsed, so only
            // UpArrowVisibility is raised; likewise 0 to -1 raises only DownArrowVisibility. Every
            // other change raises both, even 1 to 1.
            if (_sortDirection == 0 && newSortDirection == 1)
            {
                downArrowChanged = false;
            }
            else if (_sortDirection == 0 && newSortDirection == -1)
            {
                upArrowChanged = false;
            }
            _sortDirection = newSortDirection;
            if (upArrowChanged)
                OnPropertyChanged("UpArrowVisibility");
            if (downArrowChanged)
                OnPropertyChanged("DownArrowVisibility");
        }


        public void SetFilter(bool showFilter, string toolTip)
        {
            // Both checks must run before the fields are overwritten, because they compare against
            // the old values.
            bool filterChanged = (_showFilter != showFilter);
            bool tooltipChanged = (_filterToolTip != toolTip);

            _showFilter = showFilter;
            _filterToolTip = toolTip;
            if (filterChanged)
                OnPropertyChanged("FilterVisibility");
            if (tooltipChanged)
                OnPropertyChanged("FilterToolTip");
        }

        public override string ToString()
        {
            return _name;
        }

        public bool Hidden
        {
            get
            {
                return _hidden;
            }

            set
            {
                if (value != _hidden)
                {
                    _hidden = value;
                    // An icon whose own flag is off stays collapsed whether hidden or not, so only
                    // icons with their flag on are notified.
                    if (_sortDirection > 0)
                        OnPropertyChanged("UpArrowVisibility");
                    if (_sortDirection < 0)
                        OnPropertyChanged("DownArrowVisibility");
                    if (_showFilter)
                        OnPropertyChanged("FilterVisibility");
                }
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            // The event is null when no handler is attached, so raising it is skipped.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }
}

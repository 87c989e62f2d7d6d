using System;

namespace TeltaTro.MelsaNex.Controls
{
    /// <summary>
    /// What the browser view shows now (the top row, the rows and columns in sight) and what changed
    /// since it last told its controller.
    /// </summary>
    public class RowListChangedEventArgs : EventArgs
    {
        public int TopRow { get; set; }
        public int VisibleRowsCount { get; set; }
        public int TotalRowsCount { get; set; }
        public bool TopRowChanged { get; set; }
        public bool VisibleRowsCountChanged { get; set; }
        public bool LeftColumnChanged { get; set; }
        public bool VisibleColumnsCountIncreased { get; set; }
    }
}

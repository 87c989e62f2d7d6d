namespace TeltaTro.RasterEngine.UI.Controls
{
	using System;
	using System.Windows;
	using System.Windows.Controls;


    /// <summary>
    /// Plain holder for a tab's name, displayed object, index and visual; it does no validation and
    /// raises no change notifications.
    /// </summary>
    internal class PropertyGridTab
    {
        private object property;

        private Grid tab;

        private string tabName = "";

        /// <summary>
        /// The index stays -1 until one is assigned.
        /// </summary>
        private int index = -1;


        public PropertyGridTab() { }

        /// <summary>
        /// Construct a new Property Tab
        /// </summary>
        /// <param name="tabname">Name of the tab</param>
        /// <param name="property">The property displayed for this tab</param>
        /// <param name="index">Unique index of the tab</param>
        public PropertyGridTab(string tabname, object property, int index)
        {
            PropertyItem = property;
            TabName = tabname;
            Tab = tab;
            Index = index;
         
        }

        /// <summary>
        /// The tab's index
        /// </summary>
        public int Index
        {
            get
            {
                return index;
            }
            set
            {
                index = value;                
            }
        }

        /// <summary>
        /// The tab's name
        /// </summary>
        public string TabName
        {
            get
            {
                return tabName;
            }
            set
            {
                tabName = value;                
            }
        }

        /// <summary>
        /// The property that will be displayed for this tab (example, could be Properties, Styles or Methods)
        /// </summary>
        public object PropertyItem
        {
            get
            {
                return property;
            }
            set
            {
                property = value;                
            }
        }

        /// <summary>
        /// A reference to the tab image object (the actual tab image object is owned by PG)
        /// </summary>
        public Grid Tab
        {
            get
            {
                return tab;
            }
            set
            {
                tab = value;                
            }
        }



    }
}

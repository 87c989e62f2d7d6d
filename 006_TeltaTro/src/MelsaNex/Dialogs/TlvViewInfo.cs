using System.Collections.ObjectModel;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>The table list's model: the open tables, in the order the core lists them.</summary>
    public class TlvViewInfo
    {
        private readonly ObservableCollection<TlvTableDefinition> _tableCollection = new ObservableCollection<TlvTableDefinition>();

        public ObservableCollection<TlvTableDefinition> TableCollection
        {
            get { return _tableCollection; }
        }
    }
}

// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    using System.Collections.ObjectModel;

    /// <summary>An observable collection; the layout designer's page list (LayoutPages) derives from it.</summary>
    public class FastObservableCollection<T> : ObservableCollection<T>
    {
    }
}

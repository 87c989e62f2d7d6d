namespace TeltaTro.MelsaNex.Interop
{
    /// <summary>
    /// A row's binding state as the browser's row cache reads it: whether the grid shows it, whether
    /// it is out of date, and whether it is being edited.
    /// </summary>
    public interface IBindingState
    {
        bool IsBound { get; set; }
        bool IsStale { get; set; }
        bool IsInEdit { get; }
    }
}

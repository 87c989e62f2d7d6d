namespace TeltaTro.MelsaNex.Interop
{
    /// <summary>
    /// Tells a row cache whether a cached row is still shown, edited or out of date, and re-reads it.
    /// </summary>
    public interface IBindingStateObserver<T>
    {
        bool IsBound(T item);
        bool IsInEdit(T item);
        bool IsStale(T item);
        void UpdateItem(int index, ref T item);
        void SetStale(ref T item, bool isStale);
    }
}

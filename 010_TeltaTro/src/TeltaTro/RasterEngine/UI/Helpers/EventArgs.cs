namespace TeltaTro.RasterEngine.UI.Helpers
{
    using System;

    /// <summary>
    /// Event arguments carrying one value.
    /// </summary>
    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T parameter)
        {
            Parameter = parameter;
        }

        public T Parameter { get; private set; }
    }
}

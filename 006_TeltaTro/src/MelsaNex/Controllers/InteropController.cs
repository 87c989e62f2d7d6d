namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// The core's window types, by the numbers its windows and context menus go by.
    /// </summary>
    public class InteropController
    {
        public static class TeltaTroWindowType
        {
            /// <summary>A browser window (Module1.NewDataGridControl makes its grid).</summary>
            public const int BROWSER = 33;
        }
    }
}

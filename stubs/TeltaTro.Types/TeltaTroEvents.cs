// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Events
{
    using TeltaTro.Types;

    /// <summary>Hands an add-in the events of the host it was given.</summary>
    public static class TeltaTroEvents
    {
        /// <summary>
        /// The host's application object raises the events itself, so this is that object; null
        /// for a host that raises none. The tree passes null for the second argument.
        /// </summary>
        public static ITeltaTroEvents InitializeEvents(ITeltaTroPro application, object context)
        {
            return application as ITeltaTroEvents;
        }
    }
}

// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    using System;

    /// <summary>A window of the host, as its window list and events hand it out.</summary>
    public interface IWindowInfo
    {
        int WindowId { get; }

        WindowType WindowType { get; }

        string Name { get; }

        string Caption { get; }

        string WindowGroup { get; }

        bool IsDocumentWindow { get; }

        bool Visible { get; }

        bool IsReparented { get; }

        bool IsEmbedded { get; }

        bool IsEmbeddedActivatable { get; }

        int EmbeddedParentWindowId { get; }

        bool IsPrismWindow { get; }

        DateTime CreationTime { get; }

        DateTime ActivatedTime { get; }

        void ActivateEmbeddedWindow();

        void Clone();

        void ToggleHide();

        /// <summary>Closes the window; false bypasses the host's dialog and takes its default action.</summary>
        void Close(bool interactive);

        /// <summary>The control the window shows, for windows of the add-ins' own making.</summary>
        object GetDocumentControl();
    }
}

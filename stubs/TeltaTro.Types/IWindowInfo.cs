// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    using System;

    /// <summary>A window of the host (map, layout, browser, docked add-in window ...).</summary>
    public interface IWindowInfo
    {
        /// <summary>The kind of window.</summary>
        WindowType WindowType { get; }

        /// <summary>The MapBasic window id.</summary>
        int WindowId { get; }

        /// <summary>True for a document window (map, layout, browser), false for a tool window.</summary>
        bool IsDocumentWindow { get; }

        /// <summary>The control the document window shows (a layout window's is its ILayoutDesigner).</summary>
        object GetDocumentControl();

        string Name { get; }

        string Caption { get; }

        string WindowGroup { get; }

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
    }
}

namespace TeltaTro.MelsaNex
{
	/// <summary>
	/// The states a docking window can be in.
	/// </summary>
	public enum DockingWindowState
	{
		/// <summary>
		/// The dockable window state - docked
		/// </summary>
		Dock,
		/// <summary>
		/// The floatable window state - floating
		/// </summary>
		Float,
		/// <summary>
		/// The hidden window state.
		/// </summary>
		Hidden,
		/// <summary>
		/// The autohidden window state.
		/// </summary>
		AutoHidden,
		/// <summary>
		/// The document dockable window state.
		/// </summary>
		Document,

		/// <summary>
		/// The default window state.
		/// </summary>
		Default,

		/// <summary>
		/// THe maximized float window state.
		/// </summary>
		MaxFloat,

		/// <summary>
		/// The minimized float window state.
		/// </summary>
		MinFloat,

		/// <summary>
		/// Docked at one side of the main window, or floating.
		/// </summary>
		DockableLeft,
		DockableRight,
		DockableTop,
		DockableBottom,
		Floating,
		FloatingChildWindow,
		ChildWindow,

		/// <summary>
		/// Auto-hidden at one side of the main window.
		/// </summary>
		DockedLeftAutoHide,
		DockedRightAutoHide,
		DockedTopAutoHide,
		DockedBottomAutoHide,

		/// <summary>
		/// The states of the search result window.
		/// </summary>
		SearchResultDockableBottom,
		SearchResultFloating
	}


}

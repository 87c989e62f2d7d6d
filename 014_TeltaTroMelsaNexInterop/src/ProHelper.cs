/*
 * Defines three event-argument types, each carrying one value fixed at construction: a menu item
 * id, status bar text or a window id, as raised by TeltaTroApplication.
 */
namespace TeltaTro.MelsaNex.Interop
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.Remoting.Lifetime;

	public class MenuItemClickEventArgs : EventArgs
	{
		public MenuItemClickEventArgs(uint id)
		{
			Id = id;
		}

		public uint Id { get; private set; }
	}

	public class StatusBarTextChangedEventArgs : EventArgs
	{
		public StatusBarTextChangedEventArgs(string text)
		{
			Text = text;
		}

		public string Text { get; private set; }
	}

	public class WindowContentsChangedEventArgs : EventArgs
	{
		public WindowContentsChangedEventArgs(uint id)
		{
			Id = id;
		}

		public uint Id { get; private set; }
	}
}

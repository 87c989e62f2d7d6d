using System.Windows.Input;

namespace TeltaTro.RasterEngine.UI.SyntaxEditorControl
{
	/// <summary>
	/// Fires off events related to RichTextBox intellisense
	/// </summary>
	internal interface IIntellisenseEventHandler
	{
		/// <summary>
		/// Each takes the same arguments as the matching WPF preview event.
		/// </summary>
		bool PreviewKeyDown(object sender, KeyEventArgs args);
		bool PreviewTextInput(object sender, TextCompositionEventArgs args);
	}
}

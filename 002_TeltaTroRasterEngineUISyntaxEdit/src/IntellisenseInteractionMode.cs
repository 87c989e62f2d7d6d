namespace TeltaTro.RasterEngine.UI.SyntaxEditorControl
{
   /// <summary>
   /// IntellisenseInteractionMode allows for two modes of interaction with the
   /// intelliense window
   /// 
   /// 1. Show on KeyCombination (crtl+space preceeded by 2 or more chars)
   /// 
   /// or 
   /// 
   /// 2. Show on specific Key (input space and 2 or more chars)
   /// 
   /// </summary>
   public enum IntellisenseInteractionMode
   {
		/// <summary>
		/// Ctrl+Space opens the list, as the summary above describes.
		/// </summary>
		CtrlSpace,  
		/// <summary>
		/// A specific interaction key opens the list instead.
		/// </summary>
		InteractionKey 
   }
}

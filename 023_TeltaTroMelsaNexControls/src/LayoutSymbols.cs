using System;
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.Controls.Layout;

namespace TeltaTro.MelsaNex.Controls
{
	/// <summary>
	///   This class has the goal to contain all the TalteTor functions related upon symbols Adornments
	///
	///   USE THESE as GUIDELINES ONLY - thisC# class is a port of the previous VB Symbols module - to respect backward
	///   compatibility the code must remain
	///   that is the reason because we don't use Regions etc.
	///
	///   -- OLD VB Notes: --
	///   This module contains all the functions relating to CRUD (Create Read Update Delete) operations pertaining to
	///   symbols in layout.
	/// </summary>
	public class LayoutSymbols
	{
		/// <summary>
		///   This function will update symbol pattern info in the given symbol frame control
		/// </summary>
		/// <param name="frame"> The symbol frame control to update. </param>
		/// <param name="info"> The new symbol pattern information. </param>
		/// <returns> True if the symbol pattern info has changed as a result of calling this function. </returns>
		public static bool UpdateSymbolPatternInfo(ISymbolFrameControl frame, SymbolPatternInfo info)
		{
			// A null frame or null info counts as "nothing changed" rather than an error, so
			// callers can treat false as "no refresh needed".
			if (frame == null || info == null)
			{
				return false;
			}

			bool hasChanged = false;

			//
			// Handle TrueType symbol frames.
			//
			if ((frame.Properties.Type == SymbolProperties.SymbolType.TrueType) &&
			    (info.Type == SymbolProperties.SymbolType.TrueType))
			{
				// The type tag and the runtime class are checked separately. If either cast fails
				// even though the tags match, the frame is left untouched and this branch reports
				// no change.
				var props = frame.Properties as TTFSymbolProperties;
				var patternInfo = info as TTFSymbolPatternInfo;
				// All three fields are copied together, and only when at least one differs.
				// Calling again with the same info therefore returns false.
				if ((props != null) && (patternInfo != null) &&
				    (patternInfo.Background != props.Background || patternInfo.Bold != props.SymbolInfo.Bold ||
				     patternInfo.DropShadow != props.SymbolInfo.Shadow))
				{
					props.Background = patternInfo.Background;
					props.SymbolInfo.Bold = patternInfo.Bold;
					props.SymbolInfo.Shadow = patternInfo.DropShadow;
					hasChanged = true;
				}
			}

			//
			// Handle EFF frames (user derived symbols)
			//
			if ((frame.Properties.Type == SymbolProperties.SymbolType.Eff) &&
			    (info.Type == SymbolProperties.SymbolType.Eff))
			{
				var props = frame.Properties as EFFSymbolProperties;
				var patternInfo = info as CustomSymbolPatternInfo;
				// DisableApplyColor is stored in the Extended property; the comparison and the
				// copy below must keep that same pairing.
				if ((props != null) && (patternInfo != null) &&
				    (props.ApplyColor != patternInfo.ApplyColor
				     || props.Extended != patternInfo.DisableApplyColor
				     || props.ShowBackground != patternInfo.ShowBackground
				     || props.RenderNativeSize != patternInfo.DisplayAtActualSize))
				{
					props.ApplyColor = patternInfo.ApplyColor;
					props.Extended = patternInfo.DisableApplyColor;
					props.ShowBackground = patternInfo.ShowBackground;
					props.RenderNativeSize = patternInfo.DisplayAtActualSize;
					hasChanged = true;
				}
			}

			// The TrueType and Eff branches need matching tags on both frame and info, so at most
			// one of them can apply in a single call.
			return hasChanged;
		}

		/// <summary>
		///   This function will update symbol properties angle in the frame
		/// </summary>
		/// <param name="frame"> The symbol frame control to update. </param>
		/// <param name="angle"> The new symbol angle information. </param>
		/// <returns> True if the symbol angle has changed as a result of calling this function. </returns>
		public static bool UpdateSymbolPropertiesAngle(ISymbolFrameControl frame, double angle)
		{
			if (frame == null)
			{
				return false;
			}

			bool hasChanged = false;
			//
			// Handle TrueType symbol frames.
			//
			if (frame.Properties.Type == SymbolProperties.SymbolType.TrueType)
			{
				// Only TrueType frames carry an angle here; any other symbol type returns false
				// without reading the angle.
				var props = frame.Properties as TTFSymbolProperties;
				// The angle is compared with WpfHelper.DoublesEqual rather than ==, and only a
				// difference it reports is written back and counted as a change.
				if (props != null && !WpfHelper.DoublesEqual(angle, props.Angle))
				{
					props.Angle = angle;
					hasChanged = true;
				}
			}
			return hasChanged;
		}
	}
}

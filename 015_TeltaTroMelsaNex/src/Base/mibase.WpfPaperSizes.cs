using System.Windows;

namespace TeltaTro.MelsaNex.Base
{
	/// <summary>
	/// Units that paper sizes can be expressed in.
	/// Pixels (i.e., device-independent pixels in WPF).
	/// </summary>
	public enum PaperUnits
	{
		/// <summary>
		/// Pixels are device-independent in WPF but are dependent
		/// in GDI+.
		/// </summary>
		Pixels,
		/// <summary>
		/// Units in inches.
		/// </summary>
		Inches,
		/// <summary>
		/// Units in centimeters.
		/// </summary>
		Centimeters,
		/// <summary>
		/// Units in millimeters.
		/// </summary>
		Millimeters,
		/// <summary>
		/// Units in Microsoft's typographical picas.
		/// </summary>
		Picas,
		/// <summary>
		/// Units in Microsoft's typographical points.
		/// </summary>
		Points
	}
}

namespace TeltaTro.MelsaNex.Base
{
	/// <summary>
	/// WPF objects that can create XPS files need to implement this interface
	/// so that printing and PDF can be implemented generically.
	/// </summary>
	public interface IXpsCreate
	{
		/// <summary>
		/// All WPF objects that implement this interface should be able to create
		/// an XPS fixed document from themselves and output a temporary
		/// file that can be converted to PDF or printed.  The specific object should
		/// take care to handle errors itself and return null as the method result
		/// where necessary to indicate the step failed.
		/// </summary>
		/// <returns>The fully qualified path to the XPS file. This can be 
		/// <see langword="null"/> if the XPS file could not be created.</returns>
		string CreateXpsTmpFile();
	}
}

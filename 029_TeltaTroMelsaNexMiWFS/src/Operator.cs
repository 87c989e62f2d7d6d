/*
 * Immutable holder for an operator name fixed at construction.
 */
namespace TeltaTro.MelsaNex.MiWFS
{
	public class Operator
	{
		public Operator(string name)
		{
			Name = name;
		}

		public string Name { get; }
	}
}

using System.ComponentModel.DataAnnotations;

namespace TeltaTro.MelsaNex.Validation
{
    /// <summary>
    /// Valid when the property equals the named other property of the same object.
    /// </summary>
    public class MatchAttribute : CompareAttribute
    {
        public MatchAttribute(string otherProperty) : base(otherProperty)
        {
        }
    }
}

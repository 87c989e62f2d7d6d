using System;

namespace TeltaTro.MelsaNex.Preferences
{
    /// <summary>
    /// Numbers a preference: a segment of ProPrefs, or a preference within a segment.
    /// PreferenceController finds preferences by these numbers.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class ProPreferenceAttribute : Attribute
    {
        public ProPreferenceAttribute(int attributeId)
        {
            AttributeId = attributeId;
        }

        public int AttributeId { get; private set; }
    }
}

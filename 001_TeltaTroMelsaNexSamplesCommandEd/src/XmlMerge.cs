using System.Xml;

namespace TeltaTro.Commands
{
    /// <summary>
    /// Merges a diff document (the changed commands) into the menu file, whose entries are in another
    /// order: entries are found by their identifying attributes, not by position.
    /// </summary>
    public static class XmlMerge
    {
        // The attributes that identify an entry; every other attribute is a value to update.
        private static readonly string[] KeyAttributes = { "Name", "MenuId" };

        /// <summary>
        /// For each element of <paramref name="sourceNodes"/> that carries an identifying attribute, the
        /// child elements of <paramref name="target"/> with the same name and the same identifying values
        /// take its other attributes, and its children are merged into them. An element with no
        /// identifying attribute (the diff's root) has its children merged into the same target. Entries
        /// the target does not have are not added.
        /// </summary>
        public static void UpdateExistingElementsAndAttribsRecurse(XmlNodeList sourceNodes, XmlNode target)
        {
            foreach (XmlNode source in sourceNodes)
            {
                if (source.NodeType != XmlNodeType.Element)
                    continue;
                if (!IsEntry(source))
                {
                    UpdateExistingElementsAndAttribsRecurse(source.ChildNodes, target);
                    continue;
                }
                foreach (XmlNode existing in target.ChildNodes)
                {
                    if (existing.NodeType != XmlNodeType.Element || existing.Name != source.Name || !SameKeys(source, existing))
                        continue;
                    foreach (XmlAttribute attribute in source.Attributes)
                        ((XmlElement)existing).SetAttribute(attribute.Name, attribute.Value);
                    UpdateExistingElementsAndAttribsRecurse(source.ChildNodes, existing);
                }
            }
        }

        private static bool IsEntry(XmlNode node)
        {
            foreach (var key in KeyAttributes)
            {
                if (node.Attributes[key] != null)
                    return true;
            }
            return false;
        }

        private static bool SameKeys(XmlNode source, XmlNode existing)
        {
            foreach (var key in KeyAttributes)
            {
                var value = source.Attributes[key];
                if (value != null && existing.Attributes[key]?.Value != value.Value)
                    return false;
            }
            return true;
        }
    }
}

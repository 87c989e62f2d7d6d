using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml;
using System.Xml.Linq;

namespace TeltaTro.MelsaNex.MiWFS
{
    /// <summary>
    /// This class sets up namespaces and prefixes for xml documents.
    /// </summary>
    public class WfsNamespaceManager
    {
        public WfsNamespaceManager(XmlReader reader)
        {
            XmlNameTable nt = reader.NameTable;
            if (nt == null)
            {
                // The manager is tied to the reader's name table and cannot be built without one.
                throw new WfsCapabilitiesReader.WfsCapabilitiesReadException("Null nametable.");
            }

            NamespaceManager = new XmlNamespaceManager(nt);
        }

        public XmlNamespaceManager NamespaceManager {get;}

        /// <summary>
        /// Adds a Namespace to the namespace manager.
        /// </summary>
        /// <param name="nsPrefix">The namespace prefix</param>
        /// <param name="node">The xml node</param>
        public void AddNamespace(string nsPrefix, XElement node)
        {
            // An existing prefix is never overwritten by this overload.
            if (!NamespaceManager.HasNamespace(nsPrefix))
            {
                XNamespace ns = node.GetNamespaceOfPrefix(nsPrefix);
                // With no declaration for the prefix, the node's default namespace is used, which
                // may be empty.
                NamespaceManager.AddNamespace(nsPrefix, ns != null ? ns.NamespaceName : node.GetDefaultNamespace().NamespaceName);
            }
        }

        /// <summary>
        /// Adds a Namespace to the namespace maanager.
        /// </summary>
        /// <param name="nsPrefix">The namespace prefix</param>
        /// <param name="nsUri">Te namespace uri.</param>
        public void AddNamespace(string nsPrefix, string nsUri)
        {
            if (!NamespaceManager.HasNamespace(nsPrefix))
            {
                NamespaceManager.AddNamespace(nsPrefix, nsUri);
            }
            else
            {
                //existing prefix
                //remove it so it can be added with the right namespace
                string lookUpNsUri = NamespaceManager.LookupNamespace(nsPrefix);
                // The prefix is replaced only when it maps to a different URI; an identical
                // mapping is left as is.
                if (lookUpNsUri != null && String.Compare(lookUpNsUri, nsUri, StringComparison.InvariantCulture) != 0)
                {
                    NamespaceManager.RemoveNamespace(nsPrefix, lookUpNsUri);

                    //Adding the Namespace now makes the new namespace the namespace for that prefix
                    NamespaceManager.AddNamespace(nsPrefix, nsUri);
                }
            }
        }

        /// <summary>
        /// Reader all attributes in node for namespace declarations
        /// </summary>
        /// <param name="node">XEelement node</param>
        public void GetNamespaces(XElement node)
        {
            if (node.HasAttributes)
            {
                //get a list of attributes with prefixes.
                IEnumerable<XAttribute> nsAttributes = node.Attributes().Where(
                    (XAttribute attribute) => { return attribute.IsNamespaceDeclaration && !String.IsNullOrEmpty(attribute.Name.NamespaceName); }
                    );

                // Only prefixed declarations pass the filter above, since a default declaration
                // has no namespace in its attribute name.
                foreach (XAttribute attribute in nsAttributes)
                {
                    XNamespace ns = node.GetNamespaceOfPrefix(attribute.Name.LocalName);
                    //if the namespace is null, meanin an empty prefix, then all children without namespace belong to this namespace.
                    //so it is defacto like the default namespace so just use dns as the namespace prefix.
                    NamespaceManager.AddNamespace(attribute.Name.LocalName, ns != null ? ns.NamespaceName : node.GetDefaultNamespace().NamespaceName);
                }
            }
        }
    }
}

namespace TeltaTro.MelsaNex.Interop
{
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml.Linq;

    /// <summary>
    /// Builds a domain's configuration from its config file and the binding entries made at run time.
    /// </summary>
    internal static class XMLConfigurationManager
    {
        /// <summary>
        /// Merges <paramref name="xml"/> into the content of <paramref name="configFile"/> (or into an
        /// empty configuration when there is no such file) and returns the result as UTF-8 bytes.
        /// </summary>
        public static byte[] GetMergedConfigBytesFromFile(string configFile, string xml)
        {
            var source = XElement.Parse(xml);
            var target = !string.IsNullOrEmpty(configFile) && File.Exists(configFile)
                ? XDocument.Load(configFile).Root
                : new XElement(source.Name);
            Merge(target, source);
            return Encoding.UTF8.GetBytes(target.ToString(SaveOptions.DisableFormatting));
        }

        /// <summary>
        /// A child that stands once in the source joins the target's child of the same name and
        /// attributes (e.g. runtime, assemblyBinding); children that repeat (the dependentAssembly
        /// list) or have no counterpart are added.
        /// </summary>
        static void Merge(XElement target, XElement source)
        {
            foreach (var child in source.Elements())
            {
                var match = source.Elements(child.Name).Count() == 1
                    ? target.Elements(child.Name).FirstOrDefault(t => SameAttributes(t, child))
                    : null;
                if (match != null)
                    Merge(match, child);
                else
                    target.Add(child);
            }
        }

        static bool SameAttributes(XElement a, XElement b)
        {
            var pa = a.Attributes().Where(x => !x.IsNamespaceDeclaration).Select(x => x.Name + "=" + x.Value).OrderBy(s => s);
            var pb = b.Attributes().Where(x => !x.IsNamespaceDeclaration).Select(x => x.Name + "=" + x.Value).OrderBy(s => s);
            return pa.SequenceEqual(pb);
        }
    }
}

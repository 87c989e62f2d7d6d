/*
 * Feeds a config file and a string of assembly-binding entries to GetMergedConfigBytesFromFile,
 * then parses the returned bytes as UTF-8. The file's other sections must survive. The runtime
 * element must appear once with a single child, and the file's own entries must come before the
 * added ones.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using TeltaTro.MelsaNex.Interop;
using Xunit;

namespace Tests.Interop
{
    public class ConfigTests
    {
        const string Binding = "<configuration> <runtime> <assemblyBinding xmlns=\"urn:schemas-microsoft-com:asm.v1\"> " +
            "<dependentAssembly> <assemblyIdentity name=\"miadm\" /> </dependentAssembly> " +
            "<dependentAssembly> <assemblyIdentity name=\"micm\" /> </dependentAssembly> </assemblyBinding> </runtime> </configuration>";

        /// <summary>
        /// Matching on LocalName is needed because assemblyIdentity sits in the asm.v1 namespace,
        /// so a plain name lookup would find nothing.
        /// </summary>
        static string[] Identities(XElement config) =>
            config.Descendants().Where(e => e.Name.LocalName == "assemblyIdentity").Select(e => (string)e.Attribute("name")).ToArray();

        [Fact]
        public void BindingEntriesAreMergedIntoTheDomainConfigFile()
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, "<configuration><appSettings><add key=\"k\" value=\"v\"/></appSettings><runtime>" +
                "<assemblyBinding xmlns=\"urn:schemas-microsoft-com:asm.v1\"><dependentAssembly><assemblyIdentity name=\"Old\"/>" +
                "</dependentAssembly></assemblyBinding></runtime></configuration>");
            var merged = XElement.Parse(Encoding.UTF8.GetString(XMLConfigurationManager.GetMergedConfigBytesFromFile(file, Binding)));
            // Deleting the file here is what makes the second call below run without one.
            File.Delete(file);

            Assert.Equal("v", (string)merged.Element("appSettings").Element("add").Attribute("value"));
            Assert.Single(merged.Elements("runtime"));
            // One child means both sets of entries ended up in one assemblyBinding element.
            Assert.Single(merged.Element("runtime").Elements());
            Assert.Equal(new[] { "Old", "miadm", "micm" }, Identities(merged));

            // Without a config file the binding entries are the whole configuration.
            var alone = XElement.Parse(Encoding.UTF8.GetString(XMLConfigurationManager.GetMergedConfigBytesFromFile(file, Binding)));
            Assert.Equal(new[] { "miadm", "micm" }, Identities(alone));
        }
    }
}

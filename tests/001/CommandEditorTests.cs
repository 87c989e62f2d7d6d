/*
 * Checks the command editor's update path without its window. Commands come from the fixture
 * commands.xml, and a list of changed commands is serialized into an XmlDocument. XmlMerge then
 * folds that document's top-level nodes into the menu file's TeltaTroPro node. The assertions pin
 * down three things: matching entries gain or change only the attributes the diff carries,
 * everything else keeps its file value, and a diff entry with no match adds nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using TeltaTro.Commands;
using TeltaTro.MelsaNex.Samples.CommandEditor;
using Xunit;

namespace Tests.CommandEditorSample
{
    // The dialog (a WPF Window) holds the diff and the update, and Mono cannot load it: these tests take
    // its steps with the same types: commands.xml read as InitDialog reads it, the diff nodes as GetDiffNode
    // makes them and serialized as GetDiffXml does, the menu file loaded, merged and saved as OnUpdateCommand does.
    public class CommandEditorTests
    {
        static readonly string Data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "001");

        static List<TeltaTroProCommand> ReadCommands()
        {
            // The null resolver keeps the reader from fetching any external DTD or entity.
            // XmlSerializer on List<TeltaTroProCommand> expects its default
            // ArrayOfTeltaTroProCommand root element.
            using (var reader = new XmlTextReader(Path.Combine(Data, "commands.xml")) { XmlResolver = null })
                return (List<TeltaTroProCommand>)new XmlSerializer(typeof(List<TeltaTroProCommand>)).Deserialize(reader);
        }

        static XmlDocument DiffXml(List<TeltaTroProCommand> diffNodes)
        {
            using (var stream = new MemoryStream())
            {
                new XmlSerializer(typeof(List<TeltaTroProCommand>)).Serialize(stream, diffNodes);
                // Serialize leaves the stream at its end; without rewinding, Load would find no
                // root element and throw.
                stream.Position = 0;
                var doc = new XmlDocument();
                doc.Load(XmlReader.Create(stream));
                return doc;
            }
        }

        [Fact]
        public void UpdateMergesTheChangedCommandsIntoTheMenuFileAndLeavesOutOneItDoesNotHave()
        {
            var commands = ReadCommands();
            var save = commands.Single(c => c.Name == "SaveTable");
            var close = commands.Single(c => c.Name == "CloseTable");
            // SaveTable and CloseTable have entries in the menu file. PrintTable (MenuId 4) has
            // none, so the merge must not add it.
            var diff = new List<TeltaTroProCommand>
            {
                new TeltaTroProCommand { Name = save.Name, MenuId = save.MenuId, KeyGesture = "Ctrl+Shift+S" },
                new TeltaTroProCommand { Name = close.Name, MenuId = close.MenuId, KeyGesture = "Ctrl+W", ToolTipText = "Close" },
                new TeltaTroProCommand { Name = "PrintTable", MenuId = 4, KeyGesture = "Ctrl+P" },
            };

            // A uniquely named temporary copy keeps the fixture unchanged, and the finally block
            // deletes it even when an assertion fails.
            var mnu = Path.Combine(Path.GetTempPath(), "cmded-" + Guid.NewGuid() + ".MNU");
            File.Copy(Path.Combine(Data, "TELTATROPRO.MNU"), mnu);
            try
            {
                var doc = new XmlDocument { XmlResolver = null };
                doc.Load(mnu);
                // Single throws unless exactly one top-level node is named TeltaTroPro.
                var teltaTroNode = doc.ChildNodes.Cast<XmlNode>().Single(n => n.Name == "TeltaTroPro");
                XmlMerge.UpdateExistingElementsAndAttribsRecurse(DiffXml(diff).ChildNodes, teltaTroNode);
                doc.Save(mnu);

                // Reloaded from disk so the assertions see what Save wrote. ToDictionary also
                // throws if a Name occurs twice.
                var saved = new XmlDocument();
                saved.Load(mnu);
                var entries = saved.DocumentElement.ChildNodes.OfType<XmlElement>().ToDictionary(e => e.GetAttribute("Name"));
                Assert.Equal(new[] { "CloseTable", "OpenTable", "SaveTable" }, entries.Keys.OrderBy(k => k));
                Assert.Equal("Ctrl+Shift+S", entries["SaveTable"].GetAttribute("KeyGesture"));
                // Attributes the diff does not carry keep their file values, such as MenuItemText
                // here and ToolTipDescription below. OpenTable, absent from the diff, keeps
                // Ctrl+O.
                Assert.Equal("Save Table", entries["SaveTable"].GetAttribute("MenuItemText"));
                Assert.Equal("Ctrl+W", entries["CloseTable"].GetAttribute("KeyGesture"));
                Assert.Equal("Close", entries["CloseTable"].GetAttribute("ToolTipText"));
                Assert.Equal("Closes a table.", entries["CloseTable"].GetAttribute("ToolTipDescription"));
                Assert.Equal("Ctrl+O", entries["OpenTable"].GetAttribute("KeyGesture"));
            }
            finally
            {
                File.Delete(mnu);
            }
        }

        [Fact]
        public void MergeMatchesAnEntryByNameAndMenuIdTogether()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<TeltaTroPro><TeltaTroProCommand Name=\"A\" MenuId=\"1\" KeyGesture=\"Ctrl+A\" /><TeltaTroProCommand Name=\"A\" MenuId=\"2\" /></TeltaTroPro>");
            var diff = new List<TeltaTroProCommand> { new TeltaTroProCommand { Name = "A", MenuId = 2, KeyGesture = "Ctrl+B" } };

            XmlMerge.UpdateExistingElementsAndAttribsRecurse(DiffXml(diff).ChildNodes, doc.DocumentElement);

            // Only the second A, the one with MenuId 2, gains KeyGesture, appended after its
            // existing attributes; the first keeps Ctrl+A. Comparing OuterXml also fails on any
            // extra or reordered attribute.
            Assert.Equal("<TeltaTroPro><TeltaTroProCommand Name=\"A\" MenuId=\"1\" KeyGesture=\"Ctrl+A\" /><TeltaTroProCommand Name=\"A\" MenuId=\"2\" KeyGesture=\"Ctrl+B\" /></TeltaTroPro>", doc.OuterXml);
        }

        [Fact]
        public void MbResStringIsEmptyForANumberTheResourcesDoNotHold()
        {
            // The expected value is an empty string, so the lookup for an unknown number must give
            // neither null nor an exception.
            Assert.Equal(string.Empty, CommandEditor.GetMbResString(1));
        }
    }
}

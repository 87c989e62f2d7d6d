/*
 * Checks Module1's .mws path inside CoreDomain. The test writes a one-map MXP workspace to a fresh
 * temp folder, reads it with MwsController, and compares the Do statements recorded by
 * CoreDomain's host. It also reads the workspace through a relative path, and reads a missing
 * file, whose failure is reported through the host's LastErrorCode and
 * InteropUtility.LastErrorText. The current directory is checked and restored around each part.
 */
using System;
using System.IO;
using System.Linq;
using TeltaTro.MelsaNex.Interop;
using TeltaTro.MelsaNex.Mws;
using Xunit;

namespace Tests.App006
{
    // Module1.RunMwsWorkspace: a .mws file read by 026 through 006's MwsController, its MapBasic run in the core.
    public class MwsControllerTests
    {
        /// <summary>
        /// This goes through CoreDomain because the reader's MapBasic reaches the host held by that
        /// domain's manager.
        /// </summary>
        [Fact] public void AWorkspaceRunsItsMapBasicInTheCore() => CoreDomain.Run(typeof(MwsJobs), nameof(MwsJobs.AWorkspaceRunsItsMapBasicInTheCore));
    }

    public class MwsJobs
    {
        /// <summary>
        /// The workspace has one TAB data source, Cities, and one 960 by 480 pixel map that holds a
        /// single feature layer referring to it.
        /// </summary>
        const string Workspace = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
            "<WorkSpace xmlns=\"http://www.teltatro.com/mxp\" xmlns:gml=\"http://www.opengis.net/gml\" version=\"MXP_WorkSpace_1_5\">" +
            "<DataSourceDefinitionSet><TABFileDataSourceDefinition id=\"ds1\"><DataSourceName>Cities</DataSourceName><FileName>Cities.tab</FileName></TABFileDataSourceDefinition></DataSourceDefinitionSet>" +
            "<MapDefinitionSet><MapDefinition id=\"m1\" name=\"Cities\"><DisplayConditions>" +
            "<MapSize uom=\"teltatro:imagesize pixel\"><ImageWidth>960</ImageWidth><ImageHeight>480</ImageHeight></MapSize></DisplayConditions>" +
            "<LayerList><FeatureLayer id=\"fl1\" name=\"Cities\"><DataSourceRef ref=\"ds1\"/></FeatureLayer></LayerList></MapDefinition></MapDefinitionSet></WorkSpace>";

        public void AWorkspaceRunsItsMapBasicInTheCore()
        {
            // A unique folder keeps runs from colliding and is removed whole in finally.
            string folder = Path.Combine(Path.GetTempPath(), "mws" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "Cities.mws");
            File.WriteAllText(file, Workspace);
            string before = Directory.GetCurrentDirectory();
            try
            {
                Assert.True(new MwsController(file).readMwsFileName());
                // Trim removes surrounding whitespace from the recorded statements before they are
                // compared.
                var done = CoreDomain.Host.Calls.Select(c => c.Trim()).ToList();
                Assert.Equal("Do Open Table \"Cities.tab\" as Cities Interactive", done[0]);
                // 960 x 480 pixels of a 96 dpi display
                Assert.Equal("Do Map From Cities Height 5 Units \"in\" Width 10 Units \"in\"", done[1]);
                // Reading the workspace leaves the current directory as it was.
                Assert.Equal(before, Directory.GetCurrentDirectory());

                // A workspace named by a path relative to the current folder is read as well.
                CoreDomain.Host.Calls.Clear();
                // The relative path below resolves against the folder's parent, which is made
                // current here.
                Directory.SetCurrentDirectory(Path.GetDirectoryName(folder));
                Assert.True(new MwsController(Path.Combine(Path.GetFileName(folder), "Cities.mws")).readMwsFileName());
                Assert.Equal("Do Open Table \"Cities.tab\" as Cities Interactive", CoreDomain.Host.Calls.First().Trim());
                Directory.SetCurrentDirectory(before);

                // A workspace that cannot be read is reported to MapBasic as error 1368, with the reader's message.
                CoreDomain.Host.Calls.Clear();
                // Even for a missing file readMwsFileName returns true, and no MapBasic is run.
                Assert.True(new MwsController(Path.Combine(folder, "missing.mws")).readMwsFileName());
                Assert.Empty(CoreDomain.Host.Calls);
                Assert.Equal(1368, CoreDomain.Host.LastErrorCode);
                Assert.StartsWith("Cannot open the workspace file", InteropUtility.LastErrorText);
            }
            finally
            {
                // Restored here as well, in case an assertion failed while the parent folder was
                // current.
                Directory.SetCurrentDirectory(before);
                Directory.Delete(folder, true);
            }
        }
    }
}

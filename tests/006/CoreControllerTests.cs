using System;
using System.Linq;
using System.Reflection;
using TeltaTro.MelsaNex.Interop;
using Xunit;

namespace Tests.App006
{
    // The core controller the start hands MelmeMex (CoreControllerImpl), over a core that has map
    // window 21 open with the layers States and Cities. Its DBMS lists go through the DBMS dialog's
    // controller and its factories make WPF views, which Mono cannot load.
    public class CoreControllerTests : IDisposable
    {
        const long Map = 21;
        readonly RecordingHost _host = new RecordingHost();
        readonly CoreControllerImpl _core = new CoreControllerImpl();

        static ProAppDomainManager Manager
        {
            get
            {
                if (AppDomain.CurrentDomain.DomainManager == null)
                    typeof(AppDomain).GetField("_domain_manager", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(AppDomain.CurrentDomain, new ProAppDomainManager());
                return (ProAppDomainManager)AppDomain.CurrentDomain.DomainManager;
            }
        }

        public CoreControllerTests()
        {
            Manager.TeltaTroApplicationInstance = _host;
            Module1.Windows[Map] = new Module1.CoreWindow { Type = 1, Caption = "Map of States" };
            _host.Answers["MapperInfo(21, 9)"] = "2";
            _host.Answers["LayerInfo(21, 1, 1)"] = "States";
            _host.Answers["LayerInfo(21, 2, 1)"] = "Cities";
        }

        public void Dispose()
        {
            Module1.Windows.Remove(Map);
            Manager.TeltaTroApplicationInstance = null;
        }

        // The core licenses no command: a command the shell enables stays disabled.
        [Fact]
        public void ACommandTheShellEnablesStaysDisabledWhileItsLicenceIsRefused()
        {
            _core.EnableCommand(2916, true);
            Assert.False(_core.IsCommandLicensed(2916));
            Assert.False(_core.IsCommandEnabled(2916));
        }

        // The layers of a map are the core's, read through MapBasic; a window that is no map has none.
        [Fact]
        public void TheLayersOfAMapAreTheCoresAndAWindowThatIsNoMapHasNone()
        {
            var layers = _core.GetLayersCollection((int)Map);
            Assert.Equal(new[] { "", "States", "Cities" }, layers.Select(l => l.TableName.Value));
            Assert.Contains("Eval MapperInfo(21, 9)", _host.Calls);
            Assert.Null(_core.GetLayersCollection(22));
        }

        // A table is in use when the core says its lock is on.
        [Fact]
        public void ATableIsInUseWhenTheCoresTableInfoLockIsOn()
        {
            _host.Answers["TableInfo(\"States\", 46)"] = "T";
            Assert.True(_core.IsTableInUse("States"));
            Assert.False(_core.IsTableInUse("Cities"));
            Assert.Throws<System.Runtime.InteropServices.ExternalException>(() => _core.IsTableInUse(""));
        }
    }
}

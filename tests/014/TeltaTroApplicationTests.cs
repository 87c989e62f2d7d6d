/*
 * Hands a managed fake of the host's application object to the interop layer as a raw IUnknown
 * pointer and checks that calls and error state pass through the wrapper. The fake logs each
 * forwarded call in Calls so the order can be compared. Its single dock window lets a test set an
 * error code before a property write and see which exception the wrapper raises.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using TeltaTro.MelsaNex.Interop;
using Xunit;

namespace Tests.Interop
{
    public class TeltaTroApplicationTests
    {
        // The host's COM application object, as the native host hands it over.
        class FakeTeltaTro : ITeltaTro3
        {
            public readonly List<string> Calls = new List<string>();
            /// <summary>
            /// RegisterDockWindow always hands back this one object, so UnregisterDockWindow can
            /// test whether the same object came back through the wrapper.
            /// </summary>
            public FakeDockWindow Dock = new FakeDockWindow();
            public object Application => this;
            public object Parent => this;
            public string Name => "fake";
            public string FullName => "fake";
            public string Version => "1";
            public bool Visible { get; set; }
            public int LastErrorCode { get; set; }
            public string LastErrorMessage { get; set; }
            public object MBApplications => null;
            public int ProductLevel => 0;
            public object MIMapGen => null;
            public void Do(string command) => Calls.Add("Do " + command);
            /// <summary>
            /// The fixed answer is what the test expects Eval to return.
            /// </summary>
            public string Eval(string expression) { Calls.Add("Eval " + expression); return "2"; }
            public void RunCommand(string command) { }
            public void RunMenuCommand(int id) { }
            public object DataObject(int windowId) => null;
            public void SetCallback(object callbackobject) { }
            public void RegisterCallback(IntPtr callbackobject) { }
            public void SetCallbackEvents(IntPtr callbackobject, int eventFlags) { }
            public void UnregisterCallback(IntPtr callbackobject) { }
            public object RegisterDockWindow(int hwnd, int domainid) { Calls.Add("RegisterDockWindow " + hwnd); return Dock; }
            public void UnregisterDockWindow(object dockWindow) => Calls.Add("UnregisterDockWindow " + (dockWindow == Dock));
        }

        class FakeDockWindow : IDockWindow
        {
            public bool Active => true;
            /// <summary>
            /// The test expects an invalid-window exception to carry this id.
            /// </summary>
            public int id => 9;
            public bool Closed => false;
            public DockPosition DockPosition => DockPosition.PositionLeft;
            public int DockSizeCX => 0;
            public int DockSizeCY => 0;
            public bool Floating => false;
            public bool Pinned => false;
            public string Title { get; set; }
            public int LastErrorCode { get; set; }
            public string LastErrorMessage => "";
            public void Activate() { }
            public void Close() { }
            public void Dock(DockPosition dockPosition, int cx, int cy) { }
            public void Float(int left, int top, int right, int bottom) { }
            public void FloatSize(out int left, out int top, out int right, out int bottom) { left = top = right = bottom = 0; }
            public void Pin() { }
        }

        /// <summary>
        /// There is a new fake for each test, since xunit makes a new instance of the class for
        /// each.
        /// </summary>
        readonly FakeTeltaTro _host = new FakeTeltaTro();

        TeltaTroApplication Connect() =>
            new TeltaTroApplication(new TeltaTroApplicationProxy(Marshal.GetIUnknownForObject(_host)));

        [Fact]
        public void DoEvalAndErrorsReachTheHostObject()
        {
            var app = Connect();
            app.Do("Print 1");
            Assert.Equal("2", app.Eval("1+1"));
            // These are set after connecting and read through the wrapper, so the wrapper must
            // read the host's values when asked rather than at connect time.
            _host.LastErrorCode = 1310;
            _host.LastErrorMessage = "Syntax error";
            Assert.Equal(1310, app.LastErrorCode);
            Assert.Equal("Syntax error", app.LastErrorMessage);
            var dock = app.RegisterDockWindow(new IntPtr(77));
            app.UnregisterDockWindow(dock);
            // The "True" in the last entry means the dock object handed back reached the host as
            // the same object.
            Assert.Equal(new[] { "Do Print 1", "Eval 1+1", "RegisterDockWindow 77", "UnregisterDockWindow True" }, _host.Calls);
        }

        [Theory]
        [InlineData(0, null)]
        [InlineData(1721, typeof(MiDockSystemInvalidWindowException))]
        [InlineData(1722, typeof(MiDockSystemNotInitializedException))]
        [InlineData(1723, typeof(MiDockSystemInitializationException))]
        [InlineData(1724, typeof(MiDockSystemCreateWindowException))]
        [InlineData(1725, typeof(MiDockSystemUnknownException))]
        public void DockWindowTurnsHostErrorCodesIntoExceptions(int code, Type expected)
        {
            var dock = Connect().RegisterDockWindow(new IntPtr(77));
            // The code is set before the property write, and each case expects the write to map it
            // to its exception, with 0 giving none.
            _host.Dock.LastErrorCode = code;
            var error = Record.Exception(() => dock.Title = "Legend");
            Assert.Equal(expected, error?.GetType());
            // The title still reaches the host when an exception follows, so the error is read
            // after the write.
            Assert.Equal("Legend", _host.Dock.Title);
            if (error is MiDockSystemInvalidWindowException invalid)
                Assert.Equal(9, invalid.Id);
        }
    }
}

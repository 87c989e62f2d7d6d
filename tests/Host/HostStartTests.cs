using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using TeltaTro.MelsaNex.Interop;
using TeltaTro.Types;
using Xunit;

namespace Tests.Start
{
    // A MapBasic add-in as the host loads it: constructed, then Initialize(app, mbxname).
    public class SampleAddIn
    {
        public void Initialize(ITeltaTroPro app, string mbxname)
        {
            Console.WriteLine("SampleAddIn.Initialize {0} {1}", mbxname, app.GetMapBasicApplication(mbxname) != null);
            InteropServices.TeltaTroApplication.Do("Note \"started\"");
        }
    }

    public class HostStartTests
    {
        // One run of the host with the sample add-in: its exit code and output lines.
        static readonly Lazy<Tuple<int, string[]>> Run = new Lazy<Tuple<int, string[]>>(() =>
            Host($"\"{Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Tests.dll")}\" {typeof(SampleAddIn).FullName}"));

        // A run of the host with these arguments: its exit code and output lines (errors last).
        static Tuple<int, string[]> Host(string args)
        {
            var host = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Host.exe");
            var mono = Type.GetType("Mono.Runtime") != null;
            var start = new ProcessStartInfo(mono ? "mono" : host, mono ? $"\"{host}\" {args}" : args)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            using (var process = Process.Start(start))
            {
                var error = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEnd() + error.Result;
                process.WaitForExit();
                return Tuple.Create(process.ExitCode, output.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
            }
        }

        [Fact]
        public void HostCreatesTheAddInAndCallsInitializeWithTheHostObject()
        {
            var addIn = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Tests.dll");
            Assert.Equal(0, Run.Value.Item1);
            var output = Run.Value.Item2;
            Assert.Contains($"SampleAddIn.Initialize {Path.ChangeExtension(addIn, ".mbx")} True", output);
            Assert.Contains("host: Do Note \"started\"", output);
        }

        // The native executable's part of the managed half (006), in its order around the add-ins;
        // a step Mono cannot run (it needs WPF, or a COM host object) is reported as not run and
        // the start goes on, the others run.
        [Fact]
        public void TheStartRunsTheManagedHalfsStepsInTheNativeExecutablesOrder()
        {
            string[] steps =
            {
                "MelmeMex.SetMainWindowHandle", "MelmeMex.CoreController", "CreateCursorTypeManager", "CreateAdornmentManager",
                "InitializeLibServiceInterop", "InitPDFLibrary", "preferences", "RaiseApplicationStarting",
                "Tests.Start.SampleAddIn from Tests.dll initialized", "RaiseApplicationClosing", "RaiseApplicationQuit",
                "DeleteAdornmentManager", "DeleteCursorTypemanager", "TermPDFLibrary", "CleanUpAppDomainManager", "MelmeMex.Shutdown",
            };
            var output = Run.Value.Item2.ToList();
            var at = steps.Select(step => output.FindIndex(line => line.StartsWith("host: " + step))).ToList();
            Assert.DoesNotContain(-1, at);
            Assert.Equal(at.OrderBy(i => i), at);
            foreach (var step in new[] { "CreateCursorTypeManager", "CreateAdornmentManager", "RaiseApplicationStarting", "RaiseApplicationClosing",
                "RaiseApplicationQuit", "DeleteAdornmentManager", "DeleteCursorTypemanager", "TermPDFLibrary" })
                Assert.Contains("host: " + step, output);
        }

        // The native executable starts the managed half with no add-ins too; an add-in without its class is a wrong argument list.
        [Fact]
        public void WithNoAddInsTheHostRunsTheStartAndShutdownAndAnOddArgumentListGetsTheUsage()
        {
            var none = Host("");
            Assert.Equal(0, none.Item1);
            Assert.Contains("host: RaiseApplicationStarting", none.Item2);
            Assert.Contains("host: RaiseApplicationQuit", none.Item2);
            var odd = Host("Tests.dll");
            Assert.Equal(2, odd.Item1);
            Assert.Contains(odd.Item2, line => line.StartsWith("usage: Host.exe"));
        }
    }
}

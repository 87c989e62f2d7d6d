using System;
using System.Diagnostics;
using System.IO;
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
        [Fact]
        public void HostCreatesTheAddInAndCallsInitializeWithTheHostObject()
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            var addIn = Path.Combine(dir, "Tests.dll");
            var host = Path.Combine(dir, "Host.exe");
            var args = $"\"{addIn}\" {typeof(SampleAddIn).FullName}";
            var mono = Type.GetType("Mono.Runtime") != null;
            var start = new ProcessStartInfo(mono ? "mono" : host, mono ? $"\"{host}\" {args}" : args)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            using (var process = Process.Start(start))
            {
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
                Assert.Contains($"SampleAddIn.Initialize {Path.ChangeExtension(addIn, ".mbx")} True", output);
                Assert.Contains("host: Do Note \"started\"", output);
                // The start's init hooks of the application's managed half (006) ran before the add-in,
                // which 006's AddInManager loaded.
                Assert.Contains("host: preferences loaded from", output);
            }
        }
    }
}

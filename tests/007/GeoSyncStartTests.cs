using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests.GIS4Mobile
{
    public class GeoSyncStartTests
    {
        [Fact]
        public void TheHostLoadsTheAddInAndItsRibbonButtonOpensTheSyncWindow()
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            var host = Path.Combine(dir, "Host.exe");
            var args = $"--click GIS4Mobile/GeoSync/GeoSync \"{Path.Combine(dir, "MIGIS4Mobile.dll")}\" MIGIS4Mobile.G4MObj";
            var mono = Type.GetType("Mono.Runtime") != null;
            var start = new ProcessStartInfo(mono ? "mono" : host, mono ? $"\"{host}\" {args}" : args)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            var output = new List<string>();
            using (var process = Process.Start(start))
            {
                // The host runs until the window is closed: read up to the window's line, then stop it.
                string line;
                while ((line = process.StandardOutput.ReadLine()) != null)
                {
                    output.Add(line);
                    if (line.StartsWith("host: window") || line.StartsWith("host: no button"))
                        break;
                }
                if (!process.HasExited)
                    process.Kill();
                process.WaitForExit();
            }
            Assert.Contains("host: ribbon Button GIS4Mobile/GeoSync/GeoSync \"Start GeoSync\"", output);
            Assert.Contains("host: click GIS4Mobile/GeoSync/GeoSync", output);
            Assert.StartsWith("host: window \"GIS4Mobile GeoSync for TeltaTro ", output[output.Count - 1]);
        }
    }
}

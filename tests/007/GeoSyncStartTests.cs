/*
 * End-to-end tests that start Host.exe as a separate process with the add-in assembly, make it
 * click the GeoSync ribbon button, and read the host's standard output line by line. In the second
 * test the host also loads TablePicker as an add-in; it drives the GeoSync window from inside the
 * host process and prints what it sees, which the test then matches. The settings file beside the
 * tests points the add-in at a temporary folder of .tab files for that run and is restored
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using global::GIS4Mobile;
using TeltaTro.Types;
using Xunit;

namespace Tests.GIS4Mobile
{
    // Loaded by the host beside the add-in: once the GeoSync window is open, picks the first of its
    // GIS tables by name as a user would, prints the tables listed, the table file the add-in
    // answered (the control's log) and the fields, and closes the window.
    public class TablePicker
    {
        public void Initialize(ITeltaTroPro app, string mbxname)
        {
            // A WinForms timer polls every 50 ms on the UI thread because the GeoSync window may
            // not exist yet when Initialize runs.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var control = Application.OpenForms.Cast<Form>().SelectMany(f => f.Controls.OfType<G4Mctrl>()).FirstOrDefault();
                if (control == null)
                    return;
                // The timer stops before anything else so a later tick cannot act on the window a
                // second time.
                timer.Stop();
                // The control's fields are private and are read by reflection by name; if a name
                // does not match, GetField returns null and this call throws.
                Func<string, object> field = name => typeof(G4Mctrl).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(control);
                var tables = (ComboBox)field("_tables");
                // Sorting makes names[0] the first table by name, whatever order the combo box
                // lists them in.
                var names = tables.Items.Cast<string>().OrderBy(t => t).ToList();
                Console.WriteLine("picker: tables " + string.Join("|", names));
                // The stand-in host answers "" to NumTables(): the add-in says so in a message box.
                using (new MessageBoxes())
                    tables.SelectedItem = names[0];
                // The last log line shows the table file the add-in answered for the pick.
                Console.WriteLine("picker: log " + ((ListBox)field("_log")).Items.Cast<string>().Last());
                Console.WriteLine("picker: fields " + string.Join("|", ((ComboBox)field("_fields")).Items.Cast<string>()));
                // Closing the window ends the host run, which lets the test's read loop finish.
                control.FindForm().Close();
            };
            timer.Start();
        }
    }

    public class GeoSyncStartTests
    {
        // Runs the host with the add-in (and more add-ins), clicks its button, and reads the host's
        // output up to the line that starts with last; the host runs until the window is closed.
        static List<string> ClickGeoSync(string last, string more = "")
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            var host = Path.Combine(dir, "Host.exe");
            var args = $"--click GIS4Mobile/GeoSync/GeoSync \"{Path.Combine(dir, "MIGIS4Mobile.dll")}\" MIGIS4Mobile.G4MObj" + more;
            // Under Mono the host is started through the mono command with the host path as its
            // first argument; elsewhere Host.exe runs directly.
            var mono = Type.GetType("Mono.Runtime") != null;
            var start = new ProcessStartInfo(mono ? "mono" : host, mono ? $"\"{host}\" {args}" : args)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            var output = new List<string>();
            using (var process = Process.Start(start))
            {
                string line;
                while ((line = process.StandardOutput.ReadLine()) != null)
                {
                    output.Add(line);
                    // Reading also stops when the host reports it found no button, so a missing
                    // button does not leave the test waiting.
                    if (line.StartsWith(last) || line.StartsWith("host: no button"))
                        break;
                }
                // The host may still be running after the loop breaks early, so it is killed
                // before waiting for its exit.
                if (!process.HasExited)
                    process.Kill();
                process.WaitForExit();
            }
            return output;
        }

        [Fact]
        public void TheHostLoadsTheAddInAndItsRibbonButtonOpensTheSyncWindow()
        {
            var output = ClickGeoSync("host: window");
            Assert.Contains("host: ribbon Button GIS4Mobile/GeoSync/GeoSync \"Start GeoSync\"", output);
            Assert.Contains("host: click GIS4Mobile/GeoSync/GeoSync", output);
            Assert.StartsWith("host: window \"GIS4Mobile GeoSync for TeltaTro ", output[output.Count - 1]);
        }

        [Fact]
        public void TheWindowListsTheTabFilesAndAPickedTableIsLookedUpInTheHost()
        {
            var settings = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GIS4Mobile.settings");
            // The shared settings file is read first so finally can restore it after it is pointed
            // at a fresh temp folder.
            var kept = File.ReadAllText(settings);
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "g4m-" + Guid.NewGuid().ToString("N"))).FullName;
            var roads = Path.Combine(folder, "roads.tab");
            var trees = Path.Combine(folder, "trees.tab");
            File.WriteAllText(roads, "!table");
            File.WriteAllText(trees, "!table");
            // trees.dat sits beside the two .tab files but is not expected in the list, which
            // holds only the tab files' full paths.
            File.WriteAllText(Path.Combine(folder, "trees.dat"), "");
            try
            {
                File.WriteAllText(settings, "tabFolder=" + folder);
                // The picker assembly and class name are passed as a second add-in, and reading
                // goes on until the picker prints its fields.
                var output = ClickGeoSync("picker: fields", $" \"{typeof(TablePicker).Assembly.Location}\" {typeof(TablePicker).FullName}");

                Assert.Contains("picker: tables " + roads + "|" + trees, output);
                Assert.Contains("picker: log " + roads + ": " + roads, output);
                Assert.Contains("host: Eval NumTables()", output);
                Assert.Contains("host: Eval TableInfo(roads,4)", output);
                // The picked table gets an empty field list, so the last line ends right after its
                // label.
                Assert.Equal("picker: fields ", output.Last());
            }
            finally
            {
                File.WriteAllText(settings, kept);
                Directory.Delete(folder, true);
            }
        }
    }
}

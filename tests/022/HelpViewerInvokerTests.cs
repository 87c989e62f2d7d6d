/*
 * Checks HelpViewerInvoker against a shell script placed in the directory as the viewer
 * executable. If the executable is missing, InvokeHelp fails and sets errMessage. Otherwise it
 * starts the viewer with the collection file and remote control enabled, then writes an
 * activateKeyword command to the viewer's input. A later call from a new invoker reaches the same
 * running viewer, and CloseHelp ends it at the close.
 */
using System;
using System.IO;
using System.Threading;
using Teltatro.MelsaNex.Help;
using Xunit;

namespace Tests.Help
{
    public class HelpViewerInvokerTests
    {
        [Fact]
        public void StartsTheViewerWithTheCollectionAndSendsTheKeyword()
        {
            // The trailing separator lets the file names below be appended by plain concatenation.
            var dir = Path.Combine(Path.GetTempPath(), "help-" + Guid.NewGuid()) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            try
            {
                var missing = new HelpViewerInvoker(dir + "none" + Path.DirectorySeparatorChar);
                Assert.False(missing.InvokeHelp("x.qhc", null, "k"));
                Assert.NotNull(missing.errMessage);

                // a script plays the viewer: it records its arguments and what it reads on its input
                File.WriteAllText(dir + "assistant.exe",
                    "#!/bin/sh\necho \"$@\" > \"" + dir + "args\"\nexec cat > \"" + dir + "input\"\n");
                System.Diagnostics.Process.Start("chmod", "+x \"" + dir + "assistant.exe\"").WaitForExit();

                Assert.True(new HelpViewerInvoker(dir).InvokeHelp("/help/my help.qhc", "ignored.html", "map;window\r\n"));
                var input = dir + "input";
                // The viewer runs on its own, so the test polls up to 100 times at 50 ms, about
                // five seconds, for its input to arrive.
                for (int i = 0; i < 100 && !(File.Exists(input) && File.ReadAllText(input).Length > 0); i++) Thread.Sleep(50);
                Assert.Equal("-collectionfile /help/my help.qhc -enableRemoteControl", File.ReadAllText(dir + "args").Trim());
                // The semicolon and the CR LF inside the keyword are dropped, and the command ends
                // with a semicolon of its own.
                Assert.Equal("activateKeyword mapwindow;", File.ReadAllText(input).Trim());

                // a second call while the viewer is open brings it forward and sends the next keyword to it
                Assert.True(new HelpViewerInvoker(dir).InvokeHelp("/help/my help.qhc", null, "layout"), "second call");
                for (int i = 0; i < 100 && !File.ReadAllText(input).Contains("layout"); i++) Thread.Sleep(50);
                Assert.Equal("activateKeyword mapwindow;\nactivateKeyword layout;", File.ReadAllText(input).Trim());
            }
            finally
            {
                HelpViewerInvoker.CloseHelp();
                Directory.Delete(dir, true);
            }
        }
    }
}

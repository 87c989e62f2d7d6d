/*
 * Plays the user at the modal WinForms dialogs that a test's action opens. A WinForms timer ticks
 * on the message loop that a modal dialog pumps while the action is blocked. Each tick hands the
 * newest dialog to the next step, in order.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests.App006
{
    // A user at the WinForms dialogs 006 shows modally: each step runs on the next dialog that
    // comes up, in order.
    static class DialogUser
    {
        public static void AsUser(Action action, params Action<Form>[] steps)
        {
            int next = 0;
            Form done = null;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                // The last visible form is taken to be the dialog on top. Remembering it in done
                // keeps one dialog from getting two steps while it closes. Once every step has
                // run, later ticks do nothing.
                var form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                if (form == null || form == done || next >= steps.Length)
                    return;
                done = form;
                steps[next++](form);
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Dispose();
            }
            // This fails when a dialog never came up, so a step that was never reached cannot pass
            // unnoticed.
            Assert.Equal(steps.Length, next);
        }

        public static T Field<T>(Form form, string name) where T : Control
        {
            // Find also searches nested containers. Single throws when no control or more than one
            // control has the name.
            return (T)form.Controls.Find(name, true).Single();
        }

        public static void Click(Form form, string button)
        {
            Field<Button>(form, button).PerformClick();
        }
    }
}

/*
 * Exercises UndoStack with a test action, Toggle, whose single Undo method serves both directions.
 * Each call flips its state and logs "undo" or "redo", so the log shows the order in which the
 * stack calls its actions. The tests cover moving through the history, dropping redo entries on a
 * new push and reporting them to the constructor's callback, and grouping several pushes into one
 * entry.
 */
using System.Collections.Generic;
using TeltaTro.MelsaNex.UndoRedo;
using Xunit;

namespace Tests.UndoRedo
{
    public class UndoStackTests
    {
        // An action that toggles a shared value between two states and logs each call.
        class Toggle : IUndoRedoAction
        {
            readonly List<string> _log;
            /// <summary>
            /// _done starts true, so the first call logs "undo" and the next logs "redo". A Redo by
            /// the stack therefore shows up as a second call to Undo.
            /// </summary>
            bool _done = true;
            public Toggle(string name, List<string> log) { Name = name; _log = log; }
            public string Name { get; }
            public void Undo() { _done = !_done; _log.Add((_done ? "redo " : "undo ") + Name); }
        }

        [Fact]
        public void PushUndoRedoMovesThroughTheHistory()
        {
            var log = new List<string>();
            var stack = new UndoStack();
            stack.Push(new Toggle("a", log));
            stack.Push(new Toggle("b", log));

            stack.Undo();
            Assert.Equal("b", stack.CurrentRedoAction.Name);
            Assert.Equal("a", stack.CurrentUndoAction.Name);
            stack.Undo();
            Assert.False(stack.CanUndo);
            stack.Undo(); // nothing left: no call
            stack.Redo();
            // Redo called a's Undo again, logged as "redo a", and Position 0 then points at a, the
            // oldest entry.
            Assert.Equal(new[] { "undo b", "undo a", "redo a" }, log);
            Assert.Equal(0, stack.Position);
        }

        [Fact]
        public void PushAfterUndoDropsTheRedoEntriesAndReportsThem()
        {
            var removed = new List<string>();
            var stack = new UndoStack((s, items) => items.ForEach(i => removed.Add(i.Name)));
            var log = new List<string>();
            foreach (var n in new[] { "a", "b", "c" }) stack.Push(new Toggle(n, log));
            stack.Undo();
            stack.Undo();
            stack.Push(new Toggle("d", log));
            // Pushing d while b and c are undone discards them, reported oldest first, which
            // leaves a and d.
            Assert.Equal(new[] { "b", "c" }, removed);
            Assert.Equal(2, stack.Count);
            Assert.False(stack.CanRedo);

            // everything undone: the next push discards the whole history
            stack.Undo();
            stack.Undo();
            removed.Clear();
            stack.Push(new Toggle("e", log));
            // With everything undone no entry is left to keep, so e replaces a and d, and both are
            // reported.
            Assert.Equal(new[] { "a", "d" }, removed);
            Assert.Equal(1, stack.Count);

            removed.Clear();
            stack.Clear();
            // Clear also reports the entries it drops.
            Assert.Equal(new[] { "e" }, removed);
            Assert.True(stack.IsEmpty);
            Assert.Equal(UndoStack.StackBottom, stack.Position);
        }

        [Fact]
        public void ActionGroupsUndoAsOneAndCancelledOrEmptyGroupsLeaveNothing()
        {
            var log = new List<string>();
            var stack = new UndoStack();
            stack.BeginActionGroup(null);
            stack.Push(new Toggle("a", log));
            stack.Push(new Toggle("b", log));
            // While a group is open, its pushes stay off the stack.
            Assert.True(stack.IsEmpty);
            stack.EndActionGroup();
            Assert.Equal(1, stack.Count);
            Assert.Equal("a", stack.CurrentUndoAction.Name); // named after its first action
            stack.Undo();
            // The group's entry undoes its actions in reverse order, last pushed first.
            Assert.Equal(new[] { "undo b", "undo a" }, log);

            stack.BeginActionGroup("g");
            stack.EndActionGroup();
            stack.BeginActionGroup("h");
            stack.Push(new Toggle("c", log));
            stack.CancelActionGroup();
            // Count stays 1 because neither the empty group nor the cancelled one pushed an entry;
            // a push would have dropped the undone group as a redo entry.
            Assert.Equal(1, stack.Count);

            stack.IsEnabled = false;
            stack.Push(new Toggle("d", log));
            Assert.Equal(1, stack.Count);
        }
    }
}

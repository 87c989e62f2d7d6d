using TeltaTro.RasterEngine.UI.SyntaxEditorControl;
using Xunit;

namespace Tests.SyntaxEditor
{
    public class UndoManagerTests
    {
        // The editor records the text before each key and locks a unit at a word or line break
        // (RichSyntaxEditor's PreviewKeyDown); Undo and Redo walk those units and trim the line end.
        [Fact]
        public void LockedUnitsAreUndoneAndRedoneInOrder()
        {
            var undo = new UndoManager();
            undo.AddUndoUnit("one");
            undo.LockUndoUnit();
            undo.AddUndoUnit("one two\r\n");
            undo.LockUndoUnit();

            Assert.Equal("one two", undo.Undo());
            Assert.Equal("one", undo.Undo());
            Assert.True(undo.CanRedo());
            Assert.Equal("one two", undo.Redo());
        }

        // While the editor writes restored text it turns recording off; a cleared stack has
        // nothing to undo and hands back the current text.
        [Fact]
        public void DisabledRecordingAndAnEmptyStackKeepTheCurrentText()
        {
            var undo = new UndoManager();
            undo.AddUndoUnit("kept");
            undo.IsEnabled = false;
            undo.AddUndoUnit("ignored");
            undo.IsEnabled = true;
            undo.ClearUndoStack();

            Assert.False(undo.CanUndo());
            Assert.False(undo.CanRedo());
            Assert.Equal("kept", undo.Undo());
            Assert.Equal("kept", undo.Redo());
        }
    }
}

namespace TeltaTro.MelsaNex.UndoRedo
{
    /// <summary>
    /// Undo is called for both undo and redo, and each call reverses the previous one.
    /// </summary>
    public interface IUndoRedoAction
    {
        string Name { get; }     // a descriptive name for the action
        void Undo();             // reverse the action
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace TeltaTro.RasterEngine.UI.SyntaxEditorControl
{
    /// <summary>
    /// Manages the undo and redo stack.
    /// </summary>
    internal class UndoManager
    {
        /// <summary>
        /// Stores the current text.
        /// </summary>
        private string _currentText = string.Empty;

        /// <summary>
        /// Stores trailing new line characters to be trimmed.
        /// </summary>
        private readonly char[] _trailingNewLineChars = new char[] { '\r', '\n' };

        /// <summary>
        /// Stores the Undo stack.
        /// </summary>
        readonly Stack<string> _undoStack = new Stack<string>();

        /// <summary>
        /// Stores the Redo stack
        /// </summary>
        readonly Stack<string> _redoStack = new Stack<string>();

        /// <summary>
        /// Initializes an instance of <see cref="UndoManager"/>.
        /// </summary>
        public UndoManager()
        {
            // The stack starts with one empty entry, so CanUndo is true before any edit, and an
            // Undo before any LockUndoUnit returns an empty string.
            this._undoStack.Push(string.Empty);
            this.IsEnabled = true;
        }

        /// <summary>
        /// Gets or sets whether to keep track of the undo stack.
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Locks the current undo unit on the stack.
        /// </summary>
        public void LockUndoUnit()
        {
            // Pushes whether or not IsEnabled is set, then starts the next unit from an empty
            // string.
            this._undoStack.Push(this._currentText);
            this._currentText = string.Empty;
        }

        /// <summary>
        /// Adds the new text to undo unit.
        /// </summary>
        /// <param name="text"></param>
        public void AddUndoUnit(string text)
        {
            // While disabled, new text leaves the pending unit unchanged.
            if (!IsEnabled) return;
            this._currentText = text;
        }

        /// <summary>
        /// Clears both the undo and redo stack.
        /// </summary>
        public void ClearUndoStack()
        {
            // This also removes the initial empty entry, so CanUndo stays false until the next
            // LockUndoUnit.
            this._undoStack.Clear();
            this._redoStack.Clear();
        }

        /// <summary>
        /// Defines whether the Undo operation be performed.
        /// </summary>
        /// <returns></returns>
        public bool CanUndo()
        {
            return this._undoStack.Count > 0;
        }

        /// <summary>
        /// Defines whether the Redo operation be performed.
        /// </summary>
        /// <returns></returns>
        public bool CanRedo()
        {
            return this._redoStack.Count > 0;
        }

        /// <summary>
        /// Performs an undo operation.
        /// </summary>
        /// <returns></returns>
        public string Undo()
        {
            var item = this._currentText;

            try
            {
                // Pop runs first. On an empty stack it throws, the catch swallows it, and the
                // stacks and current text stay unchanged, so the current text is returned.
                item = this._undoStack.Pop();

                this._redoStack.Push(this._currentText);
                this._currentText = item;
            }
            catch (Exception)
            {
                // Oops..!
            }

            Debugger.Log(0, "Undo", item);

            // Only the returned copy loses trailing \r and \n; the stored text keeps them.
            return item.TrimEnd(this._trailingNewLineChars);
        }

        /// <summary>
        /// Performs an redo operation.
        /// </summary>
        /// <returns></returns>
        public string Redo()
        {
            var item = this._currentText;

            try
            {
                // Same order as in Undo: a failed Pop leaves both stacks and the current text
                // unchanged.
                item = this._redoStack.Pop();

                this._undoStack.Push(this._currentText);
                this._currentText = item;
            }
            catch (Exception)
            {
            } // Nothing to do here..!

            Debugger.Log(0, "Redo", item);

            return item.TrimEnd(this._trailingNewLineChars);
        }
    }
}

/*
 * Keeps a linear action history with a cursor, Position, that marks the next entry to undo; the
 * entry above it is the next to redo. Push appends above the cursor after discarding any redo
 * entries there. Those entries go first to the optional callback, which Clear and Dispose also
 * call with the whole list. Between BeginActionGroup and EndActionGroup, pushed actions collect
 * into one UndoRedoActionGroup that is pushed as a single entry. Both Undo and Redo call the
 * entry's Undo, so each action must switch direction on every call.
 */
using System;
using System.Collections.Generic;

namespace TeltaTro.MelsaNex.UndoRedo
{
    public class UndoStack : IDisposable
    {
        public const int StackBottom = -1;  // for Position

        public bool IsEmpty { get { return _stack.Count == 0; } }
        public bool IsEnabled { get; set; }

        public int StackTop
        {
            get { return _stack.Count - 1; }
        }

        /// <summary>
        /// Example: with three entries at Position 1, both are true. At Position -1 only CanRedo is
        /// true, and at Position 2 (StackTop) only CanUndo is true.
        /// </summary>
        public bool CanUndo { get { return !IsEmpty && Position > UndoStack.StackBottom && Position <= StackTop; } }
        public bool CanRedo { get { return !IsEmpty && Position >= UndoStack.StackBottom && Position < StackTop; } }
        public int Position { get; private set; }

        private readonly List<IUndoRedoAction> _stack = new List<IUndoRedoAction>();
        private readonly Action<UndoStack,List<IUndoRedoAction>> _onPreRemoveItemsAction;
        private bool _disposed;

        public UndoStack(Action<UndoStack,List<IUndoRedoAction>> onPreRemoveItemsAction = null)
        {
            Position = StackBottom;   // -1 if no actions on stack. Position is the stack item representing the next undo operation
            IsEnabled = true;
            _onPreRemoveItemsAction = onPreRemoveItemsAction;
        }

        ~UndoStack()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // Only an explicit Dispose hands the entries to the callback; the finalizer
                    // path skips it, and the list is not cleared here.
                    if (_onPreRemoveItemsAction != null) _onPreRemoveItemsAction(this,_stack);
                }

                _disposed = true;
            }
        }
        public void Clear()
        {
            if (_onPreRemoveItemsAction != null) _onPreRemoveItemsAction(this,_stack);
            _stack.Clear();
            Position = StackBottom;
            IsActionGroupPending = false;
            PendingGroupName = null;
            _pendingActionGroup = null;
        }

        public int Count
        {
            get { return _stack.Count; }
        }

        public IUndoRedoAction CurrentUndoAction
        {
            get { return CanUndo ? _stack[Position] : null; }
        }

        public IUndoRedoAction CurrentRedoAction
        {
            get { return CanRedo ? _stack[Position + 1] : null; }
        }

        public void Push(IUndoRedoAction action)
        {
            if (!IsEnabled) return;

            // While a group is open, the action goes into the pending group instead, leaving the
            // cursor and the redo entries untouched.
            if (IsActionGroupPending)
            {
                if (_pendingActionGroup == null)
                {
                    // When BeginActionGroup was given no name, the group takes the first action's
                    // name, or stays unnamed if that action is null.
                    if (PendingGroupName == null)
                        PendingGroupName = action != null ? action.Name : null;

                    _pendingActionGroup = new UndoRedoActionGroup(PendingGroupName);
                }
                _pendingActionGroup.Add(action);
                return;
            }

            // Entries remain but all were undone, so every one is discarded and the new action
            // becomes the only entry.
            if (!IsEmpty && Position == StackBottom)
            {
                if (_onPreRemoveItemsAction != null) _onPreRemoveItemsAction(this,_stack);
                _stack.Clear();
            }
            else if (_stack.Count > 1 && Position < StackTop)
            {
                // Example: five entries at Position 2 give start 3 and count 2, dropping the redo
                // entries at indices 3 and 4.
                var start = Position + 1;
                var count = _stack.Count - (Position + 1);  
                if (_onPreRemoveItemsAction != null)
                {
                    var range = _stack.GetRange(start,count);
                    _onPreRemoveItemsAction(this, range);

                }
                _stack.RemoveRange(start, count);
            }

            _stack.Add(action);
            // Position now indexes the newly added last entry, for example moving from -1 to 0
            // after the stack was emptied.
            Position += 1;

        }

        public void Redo()
        {
            if (!CanRedo)
                return;

            var action = _stack[Position + 1];
            if (action != null)
            {
                // The cursor moves first so it rests on the redone entry, which becomes the next
                // one to undo.
                Position += 1;   // redo action must already have been created
                action.Undo();
            }  
        }

        public void Undo()
        {
            if (!CanUndo)
                return;

            var action = _stack[Position];
            if (action != null)
            {
                action.Undo();
                Position -= 1;
            }
        }

        public override string ToString()
        {
            var uname = CurrentUndoAction != null ? CurrentUndoAction.Name : "";
            var rname = CurrentRedoAction != null ? CurrentRedoAction.Name : "";
            return String.Format("-> {0}[U:{1} R:{2}] ({3})", this.Position, uname, rname, this.Count);
        }

        public void BeginActionGroup(string name)
        {
            // Opening a group while one is open closes and pushes the earlier group first, so
            // groups do not nest.
            if (IsActionGroupPending)
                EndActionGroup();

            IsActionGroupPending = true;
            PendingGroupName = name;
        }

        public void EndActionGroup()
        {
            // Cleared before Push so the finished group lands on the stack rather than being added
            // into itself.
            IsActionGroupPending = false;
            if (_pendingActionGroup != null)
            {
               this.Push(_pendingActionGroup);
               _pendingActionGroup = null;
            }
            PendingGroupName = null;
        }

        public void CancelActionGroup()
        {
            IsActionGroupPending = false;
            if (_pendingActionGroup != null)
            {
                // The collected actions are dropped without being undone.
                _pendingActionGroup.Clear();
                _pendingActionGroup = null;
            }
            PendingGroupName = null;
        }

        public bool IsActionGroupPending { get; private set; }
        public string PendingGroupName { get; private set; }

        private UndoRedoActionGroup _pendingActionGroup;
    }
}

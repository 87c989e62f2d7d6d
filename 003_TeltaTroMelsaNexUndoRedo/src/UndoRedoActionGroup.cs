/*
 * Bundles several actions into one entry so they undo or redo as a unit. Each Undo call runs the
 * members in reverse order, then in forward order on the next call, and keeps alternating. This
 * lets the stack, which calls Undo for both directions, unwind a group and replay it in the right
 * order.
 */
using System.Collections.Generic;

namespace TeltaTro.MelsaNex.UndoRedo
{
    public class UndoRedoActionGroup : IUndoRedoAction
    {
        public string Name { get; private set; }

        public List<IUndoRedoAction> Actions
        {
            get { return _actions; }
        }

        private bool ActionIsUndo { get; set; }

        private readonly List<IUndoRedoAction> _actions =new List<IUndoRedoAction>();

        public UndoRedoActionGroup(string name, params IUndoRedoAction[] actions)
        {
            Name = name;
            if (actions != null && actions.Length > 0)
                _actions.AddRange(actions);

            ActionIsUndo = true;
        }

        public void Add(IUndoRedoAction action)
        {
            if (action != null) _actions.Add(action);
        }

        public void Undo()
        {
            if (ActionIsUndo == true)
            {
                for (int i = _actions.Count - 1; i >= 0; i--)   // undo in reverse order
                {
                    _actions[i].Undo();
                }
            }
            else
                _actions.ForEach(c => c.Undo());

            // Flips after every call, so the first call undoes in reverse and the second call
            // redoes forward.
            ActionIsUndo = !ActionIsUndo;

        }

        public void Clear()
        {
            _actions.Clear();
        }
    }
}

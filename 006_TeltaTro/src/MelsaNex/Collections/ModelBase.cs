using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.MelsaNex.Collections
{
    /// <summary>
    /// A dialog model (a layer, a map, the settings of a dialog): its parts are the fields that
    /// hold values, models and collections. It is dirty while its own State or any part is
    /// dirty, reports each change of a part with DirtyChanged (once for a whole Merge), copies
    /// its parts when cloned and takes over another model's values with Merge. Handles of the
    /// core's style settings (ToolSettingsWrapper) are copied and merged with it.
    /// </summary>
    public abstract class ModelBase : ModelState, IDisposable
    {
        private static readonly Dictionary<Type, FieldInfo[]> _partFields = new Dictionary<Type, FieldInfo[]>();
        private ModelState _state;
        private int _merging;
        private bool _changedWhileMerging;

        protected ModelBase()
        {
            _state = new ModelState();
            Attach();
        }

        /// <summary>The model's own changed flag, apart from its parts.</summary>
        public ModelState State
        {
            get { return _state; }
        }

        public override bool Dirty
        {
            get { return _state.Dirty || Parts.Any(part => part.Dirty); }
            set { _state.Dirty = value; }
        }

        public override void Reset()
        {
            _state.Reset();
            foreach (IModelPart part in Parts)
                part.Reset();
        }

        public override object Clone()
        {
            var copy = (ModelBase)base.Clone();
            copy._state = (ModelState)_state.Clone();
            foreach (FieldInfo field in PartFields(GetType()))
            {
                var value = field.GetValue(this) as ICloneable;
                if (value != null)
                    field.SetValue(copy, value.Clone());
            }
            copy.Attach();
            return copy;
        }

        /// <summary>
        /// Takes over the values of another model of the same kind; a value that differs marks
        /// this model dirty.
        /// </summary>
        public void Merge(ModelBase other)
        {
            MergePart(other, true);
        }

        /// <summary>The changes of a merge are reported once, when it is done.</summary>
        public override void MergePart(object other, bool cascade)
        {
            _merging++;
            try
            {
                MergeFields(other, cascade);
            }
            finally
            {
                _merging--;
            }
            if (_merging == 0 && _changedWhileMerging)
            {
                _changedWhileMerging = false;
                OnDirtyChanged();
            }
        }

        private void MergeFields(object other, bool cascade)
        {
            foreach (FieldInfo field in PartFields(GetType()))
            {
                object mine = field.GetValue(this);
                object theirs = field.GetValue(other);
                var part = mine as IModelPart;
                var tools = mine as ToolSettingsWrapper;
                if (part != null && theirs != null)
                    part.MergePart(theirs, cascade);
                else if (tools != null && theirs != null)
                    tools.Merge((ToolSettingsWrapper)theirs);
                else
                    field.SetValue(this, theirs is ICloneable ? ((ICloneable)theirs).Clone() : theirs);
            }
        }

        public virtual void Dispose()
        {
        }

        private IEnumerable<IModelPart> Parts
        {
            get { return PartFields(GetType()).Select(f => f.GetValue(this)).OfType<IModelPart>(); }
        }

        /// <summary>
        /// Listens to the parts; a constructor that sets parts of its own calls it again.
        /// </summary>
        protected void Attach()
        {
            _state.DirtyChanged -= Part_DirtyChanged;
            _state.DirtyChanged += Part_DirtyChanged;
            foreach (IModelPart part in Parts)
            {
                part.DirtyChanged -= Part_DirtyChanged;
                part.DirtyChanged += Part_DirtyChanged;
            }
        }

        private void Part_DirtyChanged(object sender, EventArgs e)
        {
            if (_merging > 0)
                _changedWhileMerging = true;
            else
                OnDirtyChanged();
        }

        private static FieldInfo[] PartFields(Type type)
        {
            lock (_partFields)
            {
                FieldInfo[] fields;
                if (!_partFields.TryGetValue(type, out fields))
                {
                    var found = new List<FieldInfo>();
                    for (Type t = type; t != typeof(ModelBase); t = t.BaseType)
                        found.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                            .Where(f => typeof(IModelPart).IsAssignableFrom(f.FieldType) || typeof(FHandleWrapper).IsAssignableFrom(f.FieldType)));
                    _partFields[type] = fields = found.ToArray();
                }
                return fields;
            }
        }
    }
}

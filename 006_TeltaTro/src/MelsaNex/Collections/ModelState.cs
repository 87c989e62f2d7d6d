using System;
using System.Collections.Generic;

namespace TeltaTro.MelsaNex.Collections
{
    /// <summary>
    /// A part of a dialog model (a value, a model, a collection): it knows whether it was changed
    /// since it was last reset (and reports each change with DirtyChanged), copies itself and
    /// takes over another one's values.
    /// </summary>
    public interface IModelPart : ICloneable
    {
        bool Dirty { get; }
        void Reset();
        /// <summary>Takes over the values of another part of the same kind.</summary>
        void MergePart(object other, bool cascade);
        event EventHandler DirtyChanged;
    }

    /// <summary>
    /// Whether a model was changed since it was last reset; becoming dirty is reported with
    /// DirtyChanged (a reset is not: whoever resets knows).
    /// </summary>
    public class ModelState : IModelPart
    {
        private bool _dirty;

        public event EventHandler DirtyChanged;

        public virtual bool Dirty
        {
            get { return _dirty; }
            set
            {
                if (_dirty != value)
                {
                    _dirty = value;
                    if (value)
                        OnDirtyChanged();
                }
            }
        }

        public virtual void Reset()
        {
            Dirty = false;
        }

        public virtual object Clone()
        {
            var copy = (ModelState)MemberwiseClone();
            copy.DirtyChanged = null;
            return copy;
        }

        public virtual void MergePart(object other, bool cascade)
        {
        }

        protected void OnDirtyChanged()
        {
            EventHandler handler = DirtyChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// A value of a dialog model: setting a different value marks it dirty.
    /// </summary>
    public sealed class ModelValue<T> : ModelState
    {
        private T _value;

        public ModelValue()
        {
        }

        public ModelValue(T value)
        {
            _value = value;
        }

        public T Value
        {
            get { return _value; }
            set
            {
                if (!EqualityComparer<T>.Default.Equals(_value, value))
                {
                    _value = value;
                    Dirty = true;
                }
            }
        }

        public override void MergePart(object other, bool cascade)
        {
            Value = ((ModelValue<T>)other).Value;
        }

        public override string ToString()
        {
            return _value == null ? string.Empty : _value.ToString();
        }
    }
}

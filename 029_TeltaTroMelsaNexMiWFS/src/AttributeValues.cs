using System;
using System.Collections;
using System.Collections.Generic;

namespace TeltaTro.MelsaNex.MiWFS
{
    /// <summary>
    /// Represents a collection of attributes.
    /// </summary>
    public class AttributeValues : IAttributeValues, IEnumerable<IAttributeValue>
    {
        /// <summary>
        /// There is one value per column, in column order, fixed when the collection is built;
        /// adding columns afterwards does not resize it.
        /// </summary>
        readonly AttributeValue[] _values;

        /// <summary>
        /// Initialises a new instance of the <c>AttributeValues</c> class.
        /// </summary>
        /// <param name="columns">The collection of columns.</param>
        public AttributeValues(IColumns columns)
        {
            // A null columns argument throws NullReferenceException here rather than
            // ArgumentNullException.
            _values = new AttributeValue[columns.Count];

            for (int column = 0; column < columns.Count; column++)
            {
                _values[column] = new AttributeValue(columns[column]);
            }
        }

        /// <summary>
        /// Gets the number of attributes in this collection.
        /// </summary>
        public int Count
        {
            get { return _values.Length; }
        }

        /// <summary>
        /// Gets the attribute value at the specified index.
        /// </summary>
        /// <param name="index">Index of attribute value to return.</param>
        /// <returns>The attribute value at the specified index.</returns>
        public AttributeValue this[int index]
        {
            get { return _values[index]; }
        }

        #region IAttributeValues Members

        /// <summary>
        /// Gets the attribute value at the specified index.
        /// </summary>
        /// <param name="index">Index of the attribute to return.</param>
        /// <returns>The attribute value at the specified index.</returns>
        IAttributeValue IAttributeValues.this[int index]
        {
            get { return _values[index]; }
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Returns an enumerator that iterates through the attribute values.
        /// </summary>
        /// <returns>An <c>IEnumerator</c> for the collection of columns.</returns>
        public IEnumerator GetEnumerator()
        {
            return _values.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>An <c>IEnumerator</c> that can be used to iterate through the collection.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _values.GetEnumerator();
        }

        #endregion

        #region IEnumerable<IAttributeValue> Members

        /// <summary>
        /// This wraps the untyped array enumerator so the values can be given out through the
        /// generic interface.
        /// </summary>
        class AttributeValueEnumeratorImpl : IEnumerator<IAttributeValue>
        {
            readonly IEnumerator _enumerator;

            public AttributeValueEnumeratorImpl(IEnumerator enumerator)
            {
                _enumerator = enumerator;
            }

            public IAttributeValue Current
            {
                // Every element is an AttributeValue, so this cast cannot fail.
                get { return (IAttributeValue)_enumerator.Current; }
            }

            #region IDisposable Members

            /// <summary>
            /// There is no resource to release; suppressing finalization is the only effect.
            /// </summary>
            public void Dispose()
            {
                GC.SuppressFinalize(this);
            }

            #endregion

            #region IEnumerator Members

            object IEnumerator.Current
            {
                get { return _enumerator.Current; }
            }

            public bool MoveNext()
            {
                return _enumerator.MoveNext();
            }

            public void Reset()
            {
                _enumerator.Reset();
            }

            #endregion
        }

        IEnumerator<IAttributeValue> IEnumerable<IAttributeValue>.GetEnumerator()
        {
            return new AttributeValueEnumeratorImpl(GetEnumerator());
        }

        #endregion
    }
}

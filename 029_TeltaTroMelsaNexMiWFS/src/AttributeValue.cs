using System;
using System.Text;
using TeltaTro.MelsaNex.MiGeometry;

namespace TeltaTro.MelsaNex.MiWFS
{
    /// <summary>
    /// Represents a value for a specified attribute.
    /// </summary>
    public class AttributeValue : IAttributeValue
    {
        /// <summary>
        /// DbaseDecimal columns accept SetDouble as well as Double columns.
        /// </summary>
        static readonly MiDbType[] _doubleGroup = new[] { MiDbType.DbaseDecimal, MiDbType.Double };
        
        /// <summary>
        /// The column sets the allowed type for this value's whole lifetime; it can never be
        /// replaced.
        /// </summary>
        readonly IColumn _definition;
        readonly AllType _allType;

        /// <summary>
        /// Initialises a new instance of the <c>AttributeValue</c> class.
        /// </summary>
        /// <param name="definition">Definition of the column.</param>
        public AttributeValue(IColumn definition)
        {
            if (definition == null)
            {
                throw new ArgumentNullException("definition");
            }

            _definition = definition;
            _allType = new AllType();
        }

        /// <summary>
        /// The setter must match the column type exactly; no widening is allowed here.
        /// </summary>
        private void CheckType(MiDbType type)
        {
            if (type != _definition.DataType) { throw new Exception("IncorrectAttributeType"); }
        }

        private void CheckType(params MiDbType[] types)
        {
            if (!Array.Exists(types, type => type == _definition.DataType))
            {
                throw new Exception("IncorrectAttributeType");
            }
        }

        /// <summary>
        /// Returns the column definition that this value represents. Columns may not be changed.
        /// </summary>
        public IColumn Column
        {
            get { return _definition; }
        }

        /// <summary>
        /// Returns the current data type of the attribute value.
        /// </summary>
        public MiDbType DataType
        {
            get { return _definition.DataType; }
        }

        /// <summary>
        /// Returns the <c>AllType</c> property of the <c>AttributeValue</c> object.
        /// </summary>
        public AllType AllType
        {
            get { return _allType; }
        }

        /// <summary>
        /// Creates a string representation of the contents of this <c>AttributeValue</c>.
        /// </summary>
        /// <returns>A string representation of the object.</returns>
        public override string ToString()
        {
            return _allType.ToString();
        }

        /// <summary>
        /// Returns whether the attribute value is currently <c>null</c>.
        /// </summary>
        /// <value>
        /// <c>true</c> if the attribute value is <c>null</c>, <c>false</c> otherwise.
        /// </value>
        public bool IsNull
        {
            get { return _allType.IsNull; }
        }

        /// <summary>
        /// Sets the value to <c>null</c>. If the value is currently <c>null</c> then this does nothing.
        /// </summary>
        public void SetNull()
        {
            // Does nothing when the value is already null.
            if (IsNull) { return; }
            _allType.SetNull();
        }

        /// <summary>
        /// Retrieves an attribute value as a boolean.
        /// </summary>
        /// <returns>The value of the attribute.</returns>
        public bool GetBoolean()
        {
            return _allType.GetBoolean();
        }

        /// <summary>
        /// Sets the value of an attribute.
        /// </summary>
        /// <param name="value">The boolean value to set the attribute to.</param>
        public void SetBoolean(bool value)
        {
            // On a non-Boolean column, true and false are stored as 1 and 0 through SetInt, so
            // they only succeed on an Int column.
            if (_definition.DataType == MiDbType.Boolean)
            {
                // The store is only written when the value changes, so an unchanged set keeps the
                // existing state.
                if (_allType.IsNull || value != _allType.GetBoolean())
                {
                    _allType.SetBoolean(value);
                }
            }
            else
            {
                SetInt(value ? 1 : 0);
            }
        }

        /// <summary>
        /// Retrieves an attribute value as a short.
        /// </summary>
        /// <returns>The value of the attribute.</returns>
        public short GetShort()
        {
            return _allType.GetShort();
        }

        /// <summary>
        /// Sets the value of the attribute to a short.
        /// </summary>
        /// <param name="value">The short value to set the attribute to.</param>
        public void SetShort(short value)
        {
            // On a non-SmallInt column the short is widened and sent to SetInt, which accepts only
            // an Int column.
            if (_definition.DataType == MiDbType.SmallInt)
            {
                if (_allType.IsNull || value != _allType.GetShort())
                {
                    _allType.SetShort(value);
                }
            }
            else
            {
                SetInt(value);
            }
        }

        /// <summary>
        /// Retrieves an attribute value as a int.
        /// </summary>
        /// <returns>Value of the attribute.</returns>
        public int GetInt()
        {
            return _allType.GetInt();
        }

        /// <summary>
        /// Sets the value of an attribute to an int.
        /// </summary>
        /// <param name="value">The int value to set the attribute to.</param>
        public void SetInt(int value)
        {
            CheckType(MiDbType.Int);
            if (_allType.IsNull || value != _allType.GetInt())
            {
                _allType.SetInt(value);
            }
        }

        /// <summary>
        /// Retrieves an attribute value as a double.
        /// </summary>
        /// <returns>Value of the attribute.</returns>
        public double GetDouble()
        {
            return _allType.GetDouble();
        }

        /// <summary>
        /// Sets the value of an attribute to a double.
        /// </summary>
        /// <param name="value">The double value to set the attribute to.</param>
        public void SetDouble(double value)
        {
            CheckType(_doubleGroup);
            // Equals is used rather than ==, so setting NaN over an existing NaN counts as no
            // change.
            if (_allType.IsNull || !value.Equals(_allType.GetDouble()))
            {
                _allType.SetDouble(value);
            }
        }

        /// <summary>
        /// Retrieves an attribute value as a string.
        /// </summary>
        /// <returns>Value of the attribute.</returns>
        public string GetString()
        {
            return _allType.GetString();
        }

        /// <summary>
        /// Sets the value of an attribute to a string.
        /// </summary>
        /// <param name="value">The string value to set the attribute to.</param>
        public void SetString(string value)
        {
            CheckType(MiDbType.String);
            // A null value reaches AllType.SetString and throws ArgumentNullException there; the
            // Equals call is fine with a null argument.
            if (_allType.IsNull || !_allType.GetString().Equals(value))
            {
                _allType.SetString(value);
            }
        }

        /// <summary>
        /// Retrieves an attribute value as a .NET <c>DateTime</c>.
        /// </summary>
        /// <returns>Value of the attribute.</returns>
        public DateTime GetDateTime()
        {
            return _allType.GetDateTime();
        }

        /// <summary>
        /// Sets the value of an attribute to a .NET <c>DateTime</c>.
        /// </summary>
        /// <param name="value">The <c>DateTime</c> value to set the attribute to.</param>
        public void SetDateTime(DateTime value)
        {
            CheckType(MiDbType.DateTime);
            if (_allType.IsNull || !value.Equals(_allType.GetDateTime()))
            {
                _allType.SetDateTime(value);
            }
        }

        /// <summary>
        /// Retrieves an attribute value as a <c>TeltaTro.Data.Date</c>. Not converted to a .NET <c>DateTime</c>.
        /// </summary>
        /// <returns>Value of the attribute.</returns>
        public Date GetDate()
        {
            return _allType.GetDate();
        }

        /// <summary>
        /// Sets the value of an attribute to <c>TeltaTro.Data.Date</c>. Not converted to a .NET <c>DateTime</c>.
        /// </summary>
        /// <param name="value">The <c>TeltaTro.Data.Date</c> value to set the attribute to.</param>
        public void SetDate(Date value)
        {
            CheckType(MiDbType.Date);
            if (_allType.IsNull || !value.Equals(_allType.GetDate()))
            {
                _allType.SetDate(value);
            }
        }

        /// <summary>
        /// Retrieves an attribute value as a <c>TeltaTro.Data.Time</c>. Not converted to a .NET <c>DateTime</c>.
        /// </summary>
        /// <returns>Value of the attribute.</returns>
        public Time GetTime()
        {
            return _allType.GetTime();
        }

        /// <summary>
        /// Sets the value of an attribute to a <c>TeltaTro.Data.Time</c>. Not converted to a .NET <c>DateTime</c>.
        /// </summary>
        /// <param name="value">The <c>TeltaTro.Data.Time</c> value to set the attribute to.</param>
        public void SetTime(Time value)
        {
            CheckType(MiDbType.Time);
            if (_allType.IsNull || !value.Equals(_allType.GetTime()))
            {
                _allType.SetTime(value);
            }
        }

        /// <summary>
        /// Retrieves an attribute value as a <c>TeltaTro.Data.FeatureGeometry</c>.
        /// </summary>
        /// <returns>Value of the attribute.</returns>
        public FeatureGeometry GetFeatureGeometry()
        {
            return _allType.GetFeatureGeometry();
        }

        /// <summary>
        /// Sets the value of an attribute to a <c>FeatureGeometry</c>.
        /// </summary>
        /// <param name="value">The <c>FeatureGeometry</c> value to set the attribute to.</param>
        public void SetFeatureGeometry(FeatureGeometry value)
        {
            CheckType(MiDbType.FeatureGeometry);
            if (value == null) { throw new ArgumentNullException("value"); }
            // The comparison is by reference, so an equal but separate geometry instance is still
            // stored.
            if (!_allType.IsNull && _allType.GetFeatureGeometry() != null && _allType.GetFeatureGeometry() == value)
            {
                return;
            }
            _allType.SetFeatureGeometry(value);
        }
    }
}

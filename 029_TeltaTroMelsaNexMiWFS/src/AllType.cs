using System;
using System.Globalization;
using TeltaTro.MelsaNex.MiGeometry;

namespace TeltaTro.MelsaNex.MiWFS
{
    /// <summary>
    /// Represents value for specified attribute.
    /// </summary>
    public class AllType : IAttributeValue
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public AllType()
        {
            // A new value starts as null with no data type set, so every getter throws until a
            // setter runs.
            SetNull();
        }

        /// <summary>
        /// Only one of the value fields below is meaningful at a time, chosen by the data type;
        /// SetNull leaves the old type and payload in place, so null is checked before any of them
        /// is read.
        /// </summary>
        bool _isNull;
        MiDbType _type;
        int _intValue;
        bool _booleanValue;
        double _doubleValue;
        object _objectValue;


        /// <summary>
        /// Returns the current data type of the attribute value.
        /// </summary>
        /// <returns>Data type.</returns>
        public MiDbType DataType
        {
            get { return _type; }
        }

        /// <summary>
        /// Every setter comes through here, so setting any typed value also clears the null flag.
        /// </summary>
        private void SetDataType(MiDbType type)
        {
            _isNull = false;
            _type = type;
        }

        private void ThrowIfNull()
        {
            if (_isNull)
            {
                throw new Exception("AttributeValueIsNull");
            }
        }

        /// <summary>
        /// Returns whether the attribute value is currently <c>null</c>.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the attribute value is <c>null</c>, <c>false</c> otherwise.
        /// </returns>
        public bool IsNull
        {
            get { return _isNull; }
        }

        /// <summary>
        /// Sets the value to <c>null</c>.
        /// </summary>
        public void SetNull()
        {
            _isNull = true;
        }

        /// <summary>
        /// Retrieves an attribute value as a boolean.
        /// </summary>
        /// <returns>Value of the attribute.</returns>
        public bool GetBoolean()
        {
            ThrowIfNull();

            // Non-boolean values fall back to the integer reading: an Int or SmallInt of 0 gives
            // false and any other number gives true, while other types throw.
            if (_type == MiDbType.Boolean)
            {
                return _booleanValue;
            }
            else { return GetInt() != 0; }
        }

        /// <summary>
        /// Sets the value of an attribute.
        /// </summary>
        /// <param name="z">The boolean value to set the attribute to.</param>
        public void SetBoolean(bool z)
        {
            SetDataType(MiDbType.Boolean);
            _booleanValue = z;
        }

        /// <summary>
        /// Retrieves an attribute value as a short.
        /// </summary>
        /// <returns>Value of the attribute.</returns>
        public short GetShort()
        {
            ThrowIfNull();

            // Only a SmallInt reads back as a short; an Int is not narrowed, even if it would fit.
            if (_type == MiDbType.SmallInt)
            {
                return (short)_intValue;
            }
            else { throw new Exception("UnconvertableType"); }
        }

        /// <summary>
        /// Sets the value of the attribute to a short.
        /// </summary>
        /// <param name="s">The short value to set the attribute to.</param>
        public void SetShort(short s)
        {
            SetDataType(MiDbType.SmallInt);
            _intValue = s;
        }

        /// <summary>
        /// Retrieves an attribute value as a int.
        /// </summary>
        /// <returns>Value of the attribute.</returns>
        public int GetInt()
        {
            ThrowIfNull();

            // A SmallInt widens to int here, but a Boolean or Double does not.
            if (_type == MiDbType.Int || _type == MiDbType.SmallInt)
            {
                return _intValue;
            }
            else { throw new Exception("UnconvertableType"); }
        }

        /// <summary>
        /// Sets the value of an attribute to an int.
        /// </summary>
        /// <param name="i">The int value to set the attribute to.</param>
        public void SetInt(int i)
        {
            SetDataType(MiDbType.Int);
            _intValue = i;
        }

        /// <summary>
        /// Retrieves an attribute value as a double.
        /// </summary>
        /// <returns>Value of the attribute.</returns>
        public double GetDouble()
        {
            ThrowIfNull();

            // Integer values widen to double. DbaseDecimal is not listed, so it throws here even
            // though ToString formats it from the double field.
            switch (_type)
            {
                case MiDbType.Double: return _doubleValue;
                case MiDbType.Int: 
                case MiDbType.SmallInt: return _intValue;
                default: throw new Exception("UnconvertableType");
            }
        }

        /// <summary>
        /// Sets the value of an attribute to a double.
        /// </summary>
        /// <param name="d">The double value to set the attribute to.</param>
        public void SetDouble(double d)
        {
            SetDataType(MiDbType.Double);
            _doubleValue = d;
        }

        /// <summary>
        /// Retrieves an attribute value as a string.
        /// </summary>
        /// <returns>Value of the attribute.</returns>
        public string GetString()
        {
            ThrowIfNull();

            if (_type == MiDbType.String)
            {
                return (string)_objectValue;
            }
            else { throw new Exception("UnconvertableType"); }
        }

        /// <summary>
        /// Sets the value of an attribute to a string.
        /// </summary>
        /// <param name="s">The string value to set the attribute to.</param>
        public void SetString(string s)
        {
            // A null string is rejected; null is kept only through SetNull, so GetString never
            // returns null for a string value.
            if (s == null) { throw new ArgumentNullException("s"); }

            SetDataType(MiDbType.String);
            _objectValue = s;
        }

        /// <summary>
        /// Retrieves an attribute value as a <c>TeltaTro.Data.Date</c>. Not converted to a .NET <c>DateTime</c>.
        /// </summary>
        /// <returns>Value of the attribute.</returns>
        public Date GetDate()
        {
            ThrowIfNull();

            if (_type == MiDbType.Date)
            {
                return (Date)_objectValue;
            }
            else { throw new Exception("UnconvertableType"); }
        }

        /// <summary>
        /// Sets the value of an attribute to a <c>TeltaTro.Data.Date</c>. Not converted to a .NET <c>DateTime</c>.
        /// </summary>
        /// <param name="d">The <c>TeltaTro.Data.Date</c> value to set the attribute to.</param>
        public void SetDate(Date d)
        {
            SetDataType(MiDbType.Date);
            _objectValue = d;
        }

        /// <summary>
        /// Retrieves an attribute value as a .NET <c>DateTime</c>.
        /// </summary>
        /// <returns>Value of the attribute.</returns>
        public DateTime GetDateTime()
        {
            ThrowIfNull();

            if (_type == MiDbType.DateTime)
            {
                return (DateTime)_objectValue;
            }
            else { throw new Exception("UnconvertableType"); }
        }

        /// <summary>
        /// Sets the value of an attribute to a .NET <c>DateTime</c>.
        /// </summary>
        /// <param name="dt">The .NET <c>DateTime</c> value to set the attribute to.</param>
        public void SetDateTime(DateTime dt)
        {
            SetDataType(MiDbType.DateTime);
            _objectValue = dt;
        }

        /// <summary>
        /// Retrieves an attribute value as a <c>TeltaTro.Data.Time</c>. Not converted to a .NET <c>DateTime</c>.
        /// </summary>
        /// <returns>Value of the attribute.</returns>
        public Time GetTime()
        {
            ThrowIfNull();

            if (_type == MiDbType.Time)
            {
                return (Time)_objectValue;
            }
            else { throw new Exception("UnconvertableType"); }
        }

        /// <summary>
        /// Sets the value of an attribute to a <c>TeltaTro.Data.Time</c>. Not converted to a .NET <c>DateTime</c>.
        /// </summary>
        /// <param name="t">The <c>TeltaTro.Data.Time</c> value to set the attribute to.</param>
        public void SetTime(Time t)
        {
            SetDataType(MiDbType.Time);
            _objectValue = t;
        }

        /// <summary>
        /// Retrieves an attribute value as a <c>TeltaTro.Data.FeatureGeometry</c>.
        /// </summary>
        /// <returns>Value of the attribute.</returns>
        public FeatureGeometry GetFeatureGeometry()
        {
            ThrowIfNull();

            if (_type == MiDbType.FeatureGeometry)
            {
                return (FeatureGeometry)_objectValue;
            }
            else { throw new Exception("UnconvertableType"); }
        }

        /// <summary>
        /// Sets the value of an attribute to a <c>FeatureGeometry</c>.
        /// </summary>
        /// <param name="g">The <c>FeatureGeometry</c> value to set the attribute to.</param>
        public void SetFeatureGeometry(FeatureGeometry g)
        {
            // As with strings, null geometry is refused and must be stored through SetNull.
            if (g == null) { throw new ArgumentNullException("g"); }

            SetDataType(MiDbType.FeatureGeometry);
            _objectValue = g;
        }

        /// <summary>
        /// Creates a string representation of the contents of this object.
        /// </summary>
        /// <returns>A <c>string</c> representation of the object.</returns>
        public override string ToString()
        {
            // The invariant culture keeps numbers the same everywhere, so 1.5 always prints as
            // "1.5" and never as "1,5".
            if (IsNull) { return "null"; }

            switch (_type)
            {
                case MiDbType.Boolean: return _booleanValue.ToString();
                case MiDbType.Int:
                case MiDbType.SmallInt: return _intValue.ToString(CultureInfo.InvariantCulture);
                case MiDbType.Double: 
                case MiDbType.DbaseDecimal: return _doubleValue.ToString(CultureInfo.InvariantCulture);
                // Date, Time, DateTime, String and geometry values all use their own ToString
                // here.
                default: return _objectValue.ToString();
            }
        }
    }
}

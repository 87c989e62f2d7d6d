/*
 * Converts between plain CLR objects and attribute values in both directions: null and
 * DBNull.Value both map to a null attribute, and a null attribute comes back as DBNull.Value. The
 * attribute's DataType, not the object's runtime type, decides the conversion, so a value read by
 * AttributeAsObject can be written back by AttributeFromObject.
 */
using System;
using System.Globalization;
using System.Text;
using TeltaTro.MelsaNex.MiGeometry;

namespace TeltaTro.MelsaNex.MiWFS
{
    /// <summary>
    /// Utility to convert CLR object to an <c>IAttributeValue</c>.
    /// </summary>
    public static class AttributeUtils
    {
        /// <summary>
        /// Sets an attribute value from a CLR object.
        /// </summary>
        /// <param name="value">The <c>IAttributeValue</c> to set.</param>
        /// <param name="obj">The value to assign to it.</param>
        public static void AttributeFromObject(IAttributeValue value, object obj)
        {   
            // A null reference and DBNull.Value both clear the value instead of being converted.
            if (obj == null || obj == System.DBNull.Value)
            {
                value.SetNull();
                return;
            }

            // The target's existing DataType picks the conversion, so the target must already
            // carry the intended type.
            switch (value.DataType)
            {
                // Convert.ToInt16 throws OverflowException outside the short range, for example
                // for 40000, and rounds fractional input, so 2.5 becomes 2.
                case MiDbType.SmallInt: value.SetShort(Convert.ToInt16(obj, CultureInfo.InvariantCulture)); break;
                case MiDbType.Int: value.SetInt(Convert.ToInt32(obj, CultureInfo.InvariantCulture)); break;
                case MiDbType.Boolean: value.SetBoolean(Convert.ToBoolean(obj, CultureInfo.InvariantCulture)); break;
                // With the invariant culture, the string "3.5" always parses with a dot as the
                // decimal separator, whatever the machine's locale.
                case MiDbType.Double: value.SetDouble(Convert.ToDouble(obj, CultureInfo.InvariantCulture)); break;
                // Decimal columns are stored as doubles, so they share SetDouble.
                case MiDbType.DbaseDecimal: value.SetDouble(Convert.ToDouble(obj, CultureInfo.InvariantCulture)); break;
                case MiDbType.String: value.SetString(Convert.ToString(obj, CultureInfo.InvariantCulture)); break;
                case MiDbType.Date:
                    // A DateTime is wrapped in a Date; any other object must already be a Date, or
                    // the cast throws InvalidCastException.
                    if (obj is DateTime) { value.SetDate(new Date((DateTime)obj)); }
                    else { value.SetDate((Date)obj); }
                    break;
                case MiDbType.Time:
                    if (obj is DateTime) { value.SetTime(new Time((DateTime)obj)); }
                    else { value.SetTime((Time)obj); }
                    break;
                case MiDbType.DateTime: value.SetDateTime((DateTime)obj); break;
                case MiDbType.FeatureGeometry: value.SetFeatureGeometry((FeatureGeometry)obj); break;
                default: throw new Exception("TypeNotHandled");
            }
        }

        /// <summary>
        /// Converts an attribute value to a CLR object.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>The CLR object.</returns>
        public static object AttributeAsObject(IAttributeValue value)
        {
            if (value.IsNull) { return DBNull.Value; }

            switch (value.DataType)
            {
                case MiDbType.SmallInt: return value.GetShort();
                case MiDbType.Int: return value.GetInt();
                case MiDbType.Boolean: return value.GetBoolean();
                // Decimal values come back as double, the form they are stored in.
                case MiDbType.DbaseDecimal: return value.GetDouble();
                case MiDbType.Double: return value.GetDouble();
                case MiDbType.String: return value.GetString();
                case MiDbType.Date: return value.GetDate();
                case MiDbType.Time: return value.GetTime();
                case MiDbType.DateTime: return value.GetDateTime();
                case MiDbType.FeatureGeometry: return value.GetFeatureGeometry();
                default: throw new Exception("TypeNotHandled");
            }
        }
    }
}

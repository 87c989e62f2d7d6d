/*
 * A single static Hashtable maps unit abbreviations to DistanceUnit values and maps each unit back
 * to its abbreviation. String keys and enum keys never compare equal, so both directions share one
 * table without collisions.
 */
using System.Collections;

namespace TeltaTro.MelsaNex.MiWFS
{
    internal class DistanceUnitMap
    {
        private static readonly Hashtable _unitsMap;

        static DistanceUnitMap()
        {
            // The aliases "survey ft" and "degree" exist only in the forward direction, so
            // converting back yields "sft" and "deg".
            _unitsMap = new Hashtable(30)			//30 by experimentation
            {
                {"in",         DistanceUnit.Inch},
                {"ft",         DistanceUnit.Foot},
                {"yd",         DistanceUnit.Yard},
                {"mi",         DistanceUnit.Mile},

                {"mm",         DistanceUnit.Millimeter},
                {"cm",         DistanceUnit.Centimeter},
                {"m",          DistanceUnit.Meter},
                {"km",         DistanceUnit.Kilometer},

                {"sft",        DistanceUnit.SurveyFoot},
                {"survey ft",  DistanceUnit.SurveyFoot},
                {"nmi",        DistanceUnit.NauticalMile},
                {"li",         DistanceUnit.Link},
                {"ch",         DistanceUnit.Chain},
                {"rd",         DistanceUnit.Rod},
                {"deg",        DistanceUnit.Degree},
                {"degree",     DistanceUnit.Degree},

                {DistanceUnit.Inch,         "in"},
                {DistanceUnit.Foot,         "ft"},
                {DistanceUnit.Yard,         "yd"},
                {DistanceUnit.Mile,         "mi"},
                
                {DistanceUnit.Millimeter,   "mm"},
                {DistanceUnit.Centimeter,   "cm"},
                {DistanceUnit.Meter,        "m"},
                {DistanceUnit.Kilometer,    "km"},

                {DistanceUnit.SurveyFoot,   "sft"},
                {DistanceUnit.NauticalMile, "nmi"},
                {DistanceUnit.Link,         "li"},
                {DistanceUnit.Chain,        "ch"},
                {DistanceUnit.Rod,          "rd"},
                {DistanceUnit.Degree,       "deg"}
            };
        }

        internal static DistanceUnit GetDistanceUnit(string unitCode)
        {
            // Lookup is case-sensitive, so "KM" is not found. An unknown code returns null from
            // the table, and the unboxing cast to DistanceUnit then throws NullReferenceException.
            return (DistanceUnit) _unitsMap[unitCode];
        }

        internal static string GetDistanceUnitCode(DistanceUnit du)
        {
            // A unit without an entry returns null instead of throwing.
            return (string) _unitsMap[du];
        }
    }
}

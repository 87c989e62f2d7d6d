using System;

namespace TeltaTro.MelsaNex.MiWFS
{
    ///<summary>MiDbType</summary>
    public enum MiDbType
    {
        /// <summary>
        /// Integer.
        /// </summary>
        Int = 0,

        /// <summary>
        /// 16-bit signed integer (Int16).
        /// </summary>
        SmallInt = 1,

        /// <summary>
        /// 64-bit Floating point number (Double).
        /// </summary>
        Double = 2,

        /// <summary>
        /// Dbase decimal value.
        /// </summary>
        DbaseDecimal = 3,

        /// <summary>
        /// Boolean.
        /// </summary>
        Boolean = 4,

        /// <summary>
        /// Unicode characters.
        /// </summary>
        String = 5,

        /// <summary>
        /// Date value.
        /// </summary>
        Date = 6,

        /// <summary>
        /// DateTime value.
        /// </summary>
        DateTime = 7,

        /// <summary>
        /// Time value.
        /// </summary>
        Time = 8,

        /// <summary>
        /// FeatureGeometry value.
        /// </summary>
        FeatureGeometry = 9,

        /// <summary>
        /// Coordsys value.
        /// </summary>
        CoordSys = 10
    }
}

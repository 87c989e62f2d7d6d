/*
 * Treats two doubles as equal when they differ by at most 2^-23, the single-precision machine
 * epsilon.
 */
using System;

namespace TeltaTro.MelsaNex.Interop
{
    public partial class AdornmentModelOps
    {
        #region Public Members
        public static bool AreSameValues(double firstValue, double secondValue)
        {
            return Math.Abs(firstValue - secondValue) <= 1.1920928955078125e-07;
        }
        #endregion
    }
}

/*
 * Tests two doubles for near-equality, allowing a difference up to 0.001 percent of the first
 * value's magnitude.
 */
using System;

namespace MiProAddInHelpers
{
    public class CompareDoubles
    {
        public static bool Compare(double val1,double val2)
        {
            var tolerance = Math.Abs(val1*.00001);

            if(Math.Abs(val1 - val2) <= tolerance)
                return true;
            else
                return false;
        }
    }
}

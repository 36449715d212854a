/*
 * Converts angles with the factor π/180 and its inverse; the int overloads multiply by the double
 * π, so 90.ToRadians() returns π/2 rather than an integer result.
 */
using System;

namespace Telviren.SDK.GIS
{
    /// <summary>
    /// Degree/radian conversion; for example 180.0.ToRadians() gives System.Math.PI.
    /// </summary>
    public static class ExtensionMethods
    {
        public static double ToRadians(this double val)
        {
            return val*System.Math.PI/180;
        }

        public static double ToDegrees(this double val)
        {
            return val*180/System.Math.PI;
        }

        public static double ToRadians(this int val)
        {
            return val*System.Math.PI/180;
        }

        public static double ToDegrees(this int val)
        {
            return val*180/System.Math.PI;
        }
    }
}

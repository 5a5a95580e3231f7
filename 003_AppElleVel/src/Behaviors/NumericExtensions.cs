/*
 * Converts a float angle in degrees to radians, returned as a double.
 */
using System;

namespace App_ElleVel.Behaviors
{
    public static class NumericExtensions
    {
        public static double ToRadians(this float val)
        {
            return (Math.PI / 180) * val;
        }
    }
}

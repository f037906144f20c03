/*
 * Integer percentage of value within total, rounded up; for example, 1 of 3 gives 34.
 */
using System;

namespace Cydetec.Patch.InstallerApp.Extensions
{
    public static class NumberExtensions
    {
        public static int GetPercentageOf(this int total, int value) {
            if (total == 0 || value == 0) return 0;
            return (int)(Math.Ceiling(value * 100.0 / total));
        }
    }
}

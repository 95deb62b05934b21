using System;

namespace CraftNative.Core.Models
{
    public static class ValidationManager
    {
        // The value brought within min and max.
        public static double ValidateRange(double value, double max, double min)
        {
            return Math.Max(min, Math.Min(max, value));
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;

namespace CraftNative.Core.Services
{
    public static class EnumExtension
    {
        // Each value once, in declaration order; aliases are not repeated.
        public static IEnumerable<T> GetValues<T>() where T : struct, Enum
        {
            return Enum.GetValues(typeof(T)).Cast<T>().Distinct();
        }
    }
}

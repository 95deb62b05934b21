// Replacement for MvvmCross 5's binding reflection helpers (not served): finds properties and converts plain values.
using System;
using System.Globalization;
using System.Reflection;

namespace MvvmCross.Binding
{
    public static class MvxBindingReflection
    {
        // The most derived public property of that name (a 'new' property hides its base's).
        public static PropertyInfo FindProperty(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                var property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null)
                {
                    return property;
                }
            }
            return null;
        }

        // Plain conversions between bool, numbers, strings and enums; other values pass as they are.
        public static object ConvertTo(object value, Type type)
        {
            var plain = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null)
            {
                return type.IsValueType && plain == type ? Activator.CreateInstance(type) : null;
            }
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            if (plain.IsEnum)
            {
                return value is string text ? Enum.Parse(plain, text) : Enum.ToObject(plain, Convert.ToInt64(value));
            }
            if (value is Enum)
            {
                value = Convert.ToInt64(value);
            }
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(plain))
            {
                return Convert.ChangeType(value, plain, CultureInfo.CurrentCulture);
            }
            return value;
        }
    }
}

// Stand-in for the Objective-C runtime (macOS host): selectors, classes by registered name, objects by handle, and sending a selector to an object.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Foundation;

namespace ObjCRuntime
{
    public class Selector
    {
        public Selector(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public override bool Equals(object obj) => obj is Selector other && other.Name == Name;
        public override int GetHashCode() => Name.GetHashCode();
        public static bool operator ==(Selector a, Selector b) => Equals(a, b);
        public static bool operator !=(Selector a, Selector b) => !Equals(a, b);
        public override string ToString() => Name;
    }

    public class Class
    {
        public Class(string name)
        {
            Name = name;
            Type = Registrar.FindType(name);
        }

        public string Name { get; }
        internal Type Type { get; }
    }

    public static class Runtime
    {
        public static NSObject GetNSObject(IntPtr ptr) => NSObject.Lookup(ptr);
    }

    // The registrar: [Register] names, [Export]/[Action] selectors and key-value coding by reflection.
    static class Registrar
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static Dictionary<string, Type> registered;
        static readonly ConcurrentDictionary<(Type, string), MethodInfo> methods = new ConcurrentDictionary<(Type, string), MethodInfo>();
        static readonly ConcurrentDictionary<(Type, string), PropertyInfo> keys = new ConcurrentDictionary<(Type, string), PropertyInfo>();

        internal static Type FindType(string name)
        {
            // The registry is built once, on the first lookup, from the assemblies loaded at that
            // moment, and of two types with one registered name the first is kept. A type in an
            // assembly loaded afterwards is never found, whereas the Objective-C runtime also
            // finds classes registered later.
            if (registered == null)
            {
                var found = new Dictionary<string, Type>();
                var types = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(LoadableTypes)
                    .Where(t => typeof(NSObject).IsAssignableFrom(t));
                foreach (var type in types)
                {
                    found.TryAdd(RegisteredName(type), type);
                }
                registered = found;
            }
            return registered.TryGetValue(name, out var result) ? result : null;
        }

        static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        internal static string RegisteredName(Type type) => type.GetCustomAttribute<RegisterAttribute>(false)?.Name ?? type.Name;

        internal static MethodInfo FindMethod(Type type, string selector) => methods.GetOrAdd((type, selector), key =>
        {
            for (var t = key.Item1; t != null; t = t.BaseType)
            {
                var method = t.GetMethods(Members | BindingFlags.Static).FirstOrDefault(m =>
                    m.GetCustomAttribute<ExportAttribute>()?.Selector == key.Item2 || m.GetCustomAttribute<ActionAttribute>()?.Selector == key.Item2);
                if (method != null)
                {
                    return method;
                }
            }
            return null;
        });
        internal static bool Responds(object target, string selector) => target != null && FindMethod(target.GetType(), selector) != null;

        // Sends a selector the way the runtime does: the method gets the sender when it takes an argument; a Type target gets a static method.
        internal static object Send(object target, string selector, params object[] args)
        {
            var type = target as Type ?? target.GetType();
            // A selector with no matching method throws InvalidOperationException here, where
            // Objective-C raises NSInvalidArgumentException for an unrecognized selector.
            var method = FindMethod(type, selector) ?? throw new InvalidOperationException($"{type.Name} does not respond to {selector}");
            var parameters = method.GetParameters();
            var values = parameters.Select((p, i) => i < args.Length ? ToType(args[i], p.ParameterType) : null).ToArray();
            try
            {
                return method.Invoke(method.IsStatic ? null : target, values);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        // A key is an [Outlet] or [Export] name, a property name, or a property name with its first letter raised.
        internal static PropertyInfo FindKey(Type type, string key, bool writable) => keys.GetOrAdd((type, key + (writable ? "=" : "")), k =>
        {
            // Only properties are searched; Cocoa key-value coding also tries is-prefixed getters
            // and instance variables such as _key.
            var upper = key.Length > 0 ? char.ToUpperInvariant(key[0]) + key.Substring(1) : key;
            for (var t = type; t != null; t = t.BaseType)
            {
                var property = t.GetProperties(Members).FirstOrDefault(p => (!writable || p.CanWrite) && p.GetIndexParameters().Length == 0 &&
                    (p.GetCustomAttribute<OutletAttribute>()?.Name == key || p.GetCustomAttribute<ExportAttribute>()?.Selector == key || p.Name == key || p.Name == upper));
                if (property != null)
                {
                    return property;
                }
            }
            return null;
        });

        internal static object GetValue(object target, string keyPath)
        {
            foreach (var key in keyPath.Split('.'))
            {
                if (target == null || key == "self" || key == "")
                {
                    continue;
                }
                // A missing key throws InvalidOperationException, where Cocoa's default
                // valueForUndefinedKey: raises NSUnknownKeyException.
                var property = FindKey(target.GetType(), key, false) ?? throw new InvalidOperationException($"{target.GetType().Name} has no key {key}");
                target = property.GetValue(target);
            }
            return target;
        }

        internal static void SetValue(object target, string keyPath, object value)
        {
            var path = keyPath.Split('.').Where(k => k != "self").ToArray();
            var owner = GetValue(target, string.Join(".", path.Take(path.Length - 1)));
            var property = owner == null ? null : FindKey(owner.GetType(), path.Last(), true)
                ?? throw new InvalidOperationException($"{owner.GetType().Name} has no settable key {path.Last()}");
            property?.SetValue(owner, ToType(value, property.PropertyType));
        }

        // Converts between the values a xib, a binding or a sender carries and the member's type.
        internal static object ToType(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                // A null for a value-type member becomes that type's default, such as 0 or false,
                // whereas Cocoa's default setNilValueForKey: raises NSInvalidArgumentException for
                // a scalar.
                return value == null && type.IsValueType ? Activator.CreateInstance(type) : value;
            }
            value = value is NSNumber number ? number.DoubleValue : value;
            var invariant = CultureInfo.InvariantCulture;
            return type == typeof(string) ? Convert.ToString(value, invariant)
                : type == typeof(NSString) ? new NSString(Convert.ToString(value, invariant))
                : type == typeof(bool) && value is string yes ? yes == "YES" || yes == "true" || yes == "1"
                : type.IsEnum && value is string name && !double.TryParse(name, out _) ? Enum.Parse(type, name, true)
                : type.IsEnum ? Enum.ToObject(type, Convert.ToInt64(value, invariant))
                : type == typeof(nfloat) ? new nfloat(Convert.ToDouble(value, invariant))
                : type == typeof(NSNumber) ? new NSNumber(Convert.ToDouble(value, invariant))
                : type == typeof(nint) ? (nint)Convert.ToInt64(value, invariant)
                : value is IConvertible && typeof(IConvertible).IsAssignableFrom(type) ? Convert.ChangeType(value, type, invariant) : (object)null;
        }
    }
}

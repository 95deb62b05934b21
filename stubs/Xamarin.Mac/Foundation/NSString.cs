// Stand-in for Foundation's NSString, NSMutableString and NSNumber (macOS host): boxed text and numbers compared by value.
using System;
using System.Globalization;

namespace Foundation
{
    public class NSString : NSObject
    {
        public NSString(string str)
        {
            Value = str ?? throw new ArgumentNullException(nameof(str));
        }

        internal string Value { get; set; }
        public static implicit operator string(NSString str) => str?.Value;
        public static explicit operator NSString(string str) => str == null ? null : new NSString(str);
        public static bool operator ==(NSString a, NSString b) => a?.Value == b?.Value;
        public static bool operator !=(NSString a, NSString b) => a?.Value != b?.Value;
        public override bool Equals(object obj) => obj is NSString other && other.Value == Value;
        public override int GetHashCode() => Value.GetHashCode();
        public override string ToString() => Value;
    }

    public class NSMutableString : NSString
    {
        public NSMutableString() : base("")
        {
        }

        public void Append(NSString aString) => Value += aString.Value;
    }

    public class NSNumber : NSObject
    {
        internal NSNumber(double value)
        {
            DoubleValue = value;
        }

        /// <summary>
        /// Only a double is kept, so integers beyond 2^53 lose precision, where Foundation's
        /// NSNumber keeps the integer type it was made with.
        /// </summary>
        internal double DoubleValue { get; }
        public override bool Equals(object obj) => obj is NSNumber other && other.DoubleValue.Equals(DoubleValue);
        public override int GetHashCode() => DoubleValue.GetHashCode();
        public override string ToString() => DoubleValue.ToString(CultureInfo.InvariantCulture);
    }
}

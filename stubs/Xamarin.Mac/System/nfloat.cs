// Stand-in for Xamarin's System.nfloat (macOS host): a double that converts both ways, so arithmetic and comparison are double's.
using System.Globalization;

namespace System
{
    public readonly struct nfloat : IEquatable<nfloat>, IComparable<nfloat>, IFormattable
    {
        readonly double value;

        public nfloat(double value)
        {
            this.value = value;
        }

        public static implicit operator nfloat(double value) => new nfloat(value);
        /// <summary>
        /// Sums and products come out as double here; Xamarin's nfloat defines operators that
        /// return nfloat.
        /// </summary>
        public static implicit operator double(nfloat value) => value.value;
        public bool Equals(nfloat other) => value.Equals(other.value);
        public override bool Equals(object obj) => obj is nfloat other && Equals(other);
        public override int GetHashCode() => value.GetHashCode();
        public int CompareTo(nfloat other) => value.CompareTo(other.value);
        public override string ToString() => value.ToString(CultureInfo.CurrentCulture);
        public string ToString(string format, IFormatProvider provider) => value.ToString(format, provider);
    }
}

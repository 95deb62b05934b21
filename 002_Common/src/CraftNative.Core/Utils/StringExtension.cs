namespace CraftNative.Core.Utils
{
    public static class StringExtension
    {
        // The first maxLength characters of the text.
        public static string Truncate(this string value, int maxLength)
        {
            return value.Length <= maxLength ? value : value.Substring(0, maxLength);
        }
    }
}

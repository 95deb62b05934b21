using CraftNative.Core.Models;

namespace CraftNative.Core.Services
{
    // The outcome of a file operation: true or false, with the error to show when it failed.
    public class ReturnValue
    {
        public ReturnValue(bool success, ErrorCode? errorCode = null)
        {
            Success = success;
            ErrorCode = errorCode;
        }

        public bool Success { get; }

        public ErrorCode? ErrorCode { get; }

        public static implicit operator bool(ReturnValue value)
        {
            return value?.Success ?? false;
        }

        public static explicit operator ReturnValue(bool success)
        {
            return new ReturnValue(success);
        }
    }
}

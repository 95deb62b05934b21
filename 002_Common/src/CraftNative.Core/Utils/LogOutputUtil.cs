/*
 * Sends one log event to the resolved ILogOutputService, with every record-type bit set and the
 * detail as the only argument.
 */
using System.Threading.Tasks;
using BXL;
using CraftNative.Core.Models;
using CraftNative.Core.Services;

namespace CraftNative.Core.Utils
{
    public static class LogOutputUtil
    {
        // Every record type is written.
        const uint AllTypes = uint.MaxValue;

        public static Task WriteAsync(LogOutput.Event logEvent, string message, string detail)
        {
            return CDI.Resolve<ILogOutputService>().WriteAsync(logEvent, message, AllTypes, new object[] { detail });
        }
    }
}

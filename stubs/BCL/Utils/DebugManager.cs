// Stand-in for the maker's BCL.Core.Utils.DebugManager: debug trace lines, written to standard error.
using System;

namespace BCL.Core.Utils.DebugManager
{
    public class DebugManager
    {
        public static DebugManager Instance { get; } = new DebugManager();

        public void WriteLine(string message)
        {
            Console.Error.WriteLine($"[debug] {DateTime.Now:HH:mm:ss.fff} {message}");
        }
    }
}

// Stand-in for the maker's BXL.LogOutput: appends log records to a dated file in the log folder.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace BXL
{
    public class LogOutput
    {
        public enum Event
        {
            Exception,
            UnhandledException
        }

        protected static LogOutput logOutput;

        private static readonly SemaphoreSlim fileLock = new SemaphoreSlim(1, 1);
        private readonly string logFolderPath;

        /// <summary>
        /// Bits of the record types that are written; a record is written when one of its type bits is set here.
        /// </summary>
        public uint OutputFlag { get; set; } = uint.MaxValue;

        public LogOutput(string logFolderPath)
        {
            this.logFolderPath = logFolderPath;
        }

        public static LogOutput GetInstance()
        {
            return logOutput ??= new LogOutput(null);
        }

        /// <summary>
        /// The folder the log files go to; nothing is written while it is not set.
        /// </summary>
        protected virtual Task<string> GetLogFolderPath()
        {
            return Task.FromResult(logFolderPath);
        }

        public async Task WriteAsync(Event logEvent, string message, uint type, object[] objects = null, string category = "", string action = "", string label = "", int mainValue = 0, int subValue = 0, [CallerFilePath] string callerFilePath = "", [CallerMemberName] string callerMethod = "", [CallerLineNumber] int callerLineNumber = 0)
        {
            if ((type & OutputFlag) == 0)
            {
                return;
            }
            var now = DateTime.Now;
            var record = string.Join("\t",
                now.ToString("yyyy-MM-dd HH:mm:ss.fff"),
                logEvent,
                type,
                message,
                string.Join(", ", objects ?? Array.Empty<object>()),
                category,
                action,
                label,
                mainValue,
                subValue,
                $"{Path.GetFileName(callerFilePath)}:{callerLineNumber} {callerMethod}");

            // Run off the caller's context: callers may block on the returned task.
            await Task.Run(async () =>
            {
                var folder = await GetLogFolderPath().ConfigureAwait(false);
                if (string.IsNullOrEmpty(folder))
                {
                    return;
                }
                Directory.CreateDirectory(folder);
                await fileLock.WaitAsync().ConfigureAwait(false);
                try
                {
                    await File.AppendAllTextAsync(Path.Combine(folder, $"{now:yyyyMMdd}.log"), record + Environment.NewLine).ConfigureAwait(false);
                }
                finally
                {
                    fileLock.Release();
                }
            }).ConfigureAwait(false);
        }
    }
}

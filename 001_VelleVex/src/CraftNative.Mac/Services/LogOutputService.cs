/*
 * Connects the app's logging interface to the BXL LogOutput singleton. Initialize installs a
 * CustomLogOutput as that singleton and then sets its output flag; WriteAsync forwards each call
 * to whatever GetInstance returns. The subclass overrides only GetLogFolderPath, placing logs in a
 * Logs folder under the settings path.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using BXL;
using CraftNative.Core.Models;
using CraftNative.Core.Services;

namespace CraftNative.Mac.Services
{
    // only core feature
    public class LogOutputService : ILogOutputService
    {
        public void Initialize(uint outputFlag)
        {
            // Runs before the flag is set, so the OutputFlag assignment lands on the custom
            // instance.
            CustomLogOutput.Initialize();
            LogOutput.GetInstance().OutputFlag = outputFlag;
        }

        /// <summary>
        /// The caller attributes are filled in at the call site of this method and passed on
        /// explicitly, so the log records this service's caller rather than this file.
        /// </summary>
        public async Task WriteAsync(LogOutput.Event logEvent, string message, uint type, object[] objects = null, string category = "", string action = "", string label = "", int mainValue = 0, int subValue = 0, [CallerFilePath] string callerFilePath = "", [CallerMemberName] string callerMethod = "", [CallerLineNumber] int callerLineNumber = 0)
        {
            await LogOutput.GetInstance().WriteAsync(
                logEvent,
                message,
                type,
                objects,
                category,
                action,
                label,
                mainValue,
                subValue,
                callerFilePath,
                callerMethod,
                callerLineNumber).ConfigureAwait(false);
        }
    }

    // only core feature
    public class CustomLogOutput : LogOutput
    {
        public CustomLogOutput() : base(null)
        {
        }

        public static void Initialize()
        {
            // Singletonパターンで最初の参照時にCustomLogOutputのインスタンスが生成されるのを防ぐため、ここ（Initialize）で初期化する設計としている。
            LogOutput.logOutput = new CustomLogOutput();
        }

        protected override async Task<string> GetLogFolderPath()
        {
            return await Task.Run<string>(() =>
            {
                // The path is built inside Task.Run, so the IApplicationEnvironmentService lookup
                // runs on a thread-pool thread.
                return Path.Combine(CDI.Resolve<IApplicationEnvironmentService>().GetSettingFilePath(), "Logs");
            });
        }
    }
}

/*
 * Gives every test class in the "Core singletons" collection one shared Environment. xUnit builds
 * it before the first of them runs and disposes it after the last. Building it points
 * CRAFTNATIVE_HOME at a new temporary folder and registers the environment and XML services in
 * CDI. Disposing it deletes that folder.
 */
using System;
using System.IO;
using CraftNative.Core.Models;
using CraftNative.Core.Services;
using CraftNative.Mac.Services;
using Xunit;

namespace CraftNative.Tests.Core
{
    // The core's settings and managers are process-wide: their tests run one at a time, on a settings folder of their own.
    [CollectionDefinition("Core singletons")]
    public partial class CoreSingletons : ICollectionFixture<CoreSingletons.Environment>
    {
        public partial class Environment : IDisposable
        {
            public Environment()
            {
                SettingsHome = Path.Combine(Path.GetTempPath(), "craftnative-tests-" + Guid.NewGuid().ToString("N"));
                System.Environment.SetEnvironmentVariable("CRAFTNATIVE_HOME", SettingsHome);
                CDI.RegisterInstance<IApplicationEnvironmentService>(new ApplicationEnvironmentService());
                CDI.RegisterInstance<IXmlSerializeService>(new XmlSerializeService());
            }

            public string SettingsHome { get; }

            public void Dispose()
            {
                // Nothing here creates the folder, and Directory.Delete throws
                // DirectoryNotFoundException if it was never made.
                if (Directory.Exists(SettingsHome))
                {
                    Directory.Delete(SettingsHome, true);
                }
            }
        }
    }
}

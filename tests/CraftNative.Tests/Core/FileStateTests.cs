using CraftNative.Core.Models;
using Xunit;

namespace CraftNative.Tests.Core
{
    [Collection("Core singletons")]
    public class FileStateTests
    {
        [Fact]
        public void TheFileNameAndModifiedFlagFollowNewOpenAndEdit()
        {
            var files = FileStateManager.Instance;
            var updates = 0;
            void Updated() => updates++;
            files.FileStateUpdated += Updated;
            try
            {
                files.NewFileName = "Untitled";
                files.SetFileState(true);
                Assert.True(files.IsNewCreate);
                Assert.Equal("Untitled", files.CurrentFileNameWithoutExtension);

                files.IsModified = true;
                files.IsModified = true;
                files.SetFileState(false, "/designs/Star.fcmx");
                Assert.False(files.IsNewCreate);
                Assert.False(files.IsModified);
                Assert.Equal("/designs/Star.fcmx", files.CurrentFilePath);
                Assert.Equal("Star", files.CurrentFileNameWithoutExtension);
                Assert.Equal("/designs/Star.fcmx", ApplicationSettingManager.Instance.Setting.RecentFiles[^1]);
                Assert.Equal(3, updates);
            }
            finally
            {
                files.FileStateUpdated -= Updated;
            }
        }
    }
}

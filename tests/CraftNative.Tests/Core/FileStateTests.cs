/*
 * Takes one document through new, edit, save and reopen from the recent files list. It checks
 * FileStateManager's name, path, modified flag and update count at each stage. It runs in the
 * shared singletons environment and uses ProgramTest's helpers for shapes, commands and scripted
 * user answers.
 */
using System.Linq;
using CraftNative.Core.Models;
using ScanCanvas;
using Xunit;

namespace CraftNative.Tests.Core
{
    [Collection("Core singletons")]
    public class FileStateTests : ProgramTest
    {
        public FileStateTests(CoreSingletons.Environment environment) : base(environment)
        {
        }

        [Fact]
        public void TheFileNameAndModifiedFlagFollowNewEditSaveAndRecentFiles()
        {
            var files = FileStateManager.Instance;
            var updates = 0;
            // Counts FileStateUpdated events. The handler is a named local function so the finally
            // block can unsubscribe it from the process-wide manager.
            void Updated() => updates++;
            files.FileStateUpdated += Updated;
            try
            {
                Assert.True(files.IsNewCreate);
                Assert.Equal(CraftNative.Resources.Strings.Resources.TITLE_NEW_FILE, files.CurrentFileNameWithoutExtension);
                Shape(0);
                Shape(1);
                Assert.True(files.IsModified);

                // Asked whether to save the changes first, the user cancels: the document stays.
                User.Press = 2;
                // Because the cancel answer is queued, New keeps the two shapes and the modified
                // flag, and the Save that follows writes them to Star.fcmx.
                Main.NewCommand.Execute();
                User.Paths.Enqueue(FileIn("Star"));
                Main.SaveCommand.Execute();
                Assert.False(files.IsNewCreate || files.IsModified);
                Assert.Equal(FileIn("Star.fcmx"), files.CurrentFilePath);
                Assert.Equal("Star", files.CurrentFileNameWithoutExtension);
                Assert.Equal(2, updates);

                Main.NewCommand.Execute();
                Assert.Empty(Manager.GetAllObjects<IScanCanvasObject>());
                Main.RecentFilesCollection[0].Command.Execute(null);
                Assert.Equal(FileIn("Star.fcmx"), files.CurrentFilePath);
                // Reopening from the recent list brings back both shapes that were saved.
                Assert.Equal(2, Manager.GetAllObjects<IScanCanvasObject>().Count());
            }
            finally
            {
                files.FileStateUpdated -= Updated;
            }
        }
    }
}

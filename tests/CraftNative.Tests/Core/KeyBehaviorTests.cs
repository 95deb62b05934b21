/*
 * Checks that key presses with modifiers reach the right editor actions. These cover nudging a
 * selection, copy and paste against the pointer tool, and Save against Save As.
 */
using System.Linq;
using CraftNative.Core.Models;
using ScanCanvas;
using ScanCanvas.Structures;
using ScanCanvas.Tool;
using Xunit;

namespace CraftNative.Tests.Core
{
    [Collection("Core singletons")]
    public class KeyBehaviorTests : ProgramTest
    {
        public KeyBehaviorTests(CoreSingletons.Environment environment) : base(environment)
        {
        }

        [Fact]
        public void AKeyWithItsModifiersPicksTheMostSpecificAction()
        {
            Shape(1);
            var left = Manager.SelectionImpl.Bounds.Left;
            Press(SCKey.Arrow_Left);
            var step = left - Manager.SelectionImpl.Bounds.Left;
            Press(SCKey.Arrow_Left, shift: true);
            Assert.True(step > 0);
            // Shift+Left moves ten plain steps, so the two presses together move 11 steps. The
            // comparison uses three decimal places.
            Assert.Equal(11 * step, left - Manager.SelectionImpl.Bounds.Left, 3);

            // The command key copies and pastes; V alone takes the pointer.
            Press(SCKey.H);
            // Control is pressed here as the command key. The copy and paste must leave ToolMove
            // current, and plain V then switches to ToolSelect.
            Press(SCKey.C, control: true);
            Press(SCKey.V, control: true);
            Assert.IsType<ToolMove>(Manager.ToolManager.Current);
            Press(SCKey.V);
            Assert.IsType<ToolSelect>(Manager.ToolManager.Current);
            Assert.Equal(2, Manager.GetAllObjects<IScanCanvasObject>().Count());

            // Save asks where the first time only, Save As each time.
            User.Paths.Enqueue(FileIn("Keys.fcmx"));
            User.Paths.Enqueue(FileIn("Keys2.fcmx"));
            Press(SCKey.S, control: true);
            Press(SCKey.S, control: true);
            Press(SCKey.S, control: true, shift: true);
            // Both queued paths are used up: the first Save takes Keys.fcmx, the second saves in
            // place without asking, and Save As takes Keys2.fcmx, which becomes the current path.
            Assert.Empty(User.Paths);
            Assert.Equal(FileIn("Keys2.fcmx"), FileStateManager.Instance.CurrentFilePath);
        }
    }
}

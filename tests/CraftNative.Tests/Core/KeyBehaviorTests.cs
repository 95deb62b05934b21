using System.Collections.Generic;
using CraftNative.Core.Models;
using CraftNative.Core.Services;
using ScanCanvas.Structures;
using Xunit;

namespace CraftNative.Tests.Core
{
    public class KeyBehaviorTests
    {
        [Fact]
        public void AKeyWithItsModifiersPicksTheMostSpecificAction()
        {
            var run = new List<string>();
            var keys = new KeyBehaviorManager();
            // As MainViewModel's table: commands and actions, the shifted Save As before Save.
            keys.AddBehavior(SCKey.S, isControl: true, isShift: true, action: new PropertyBindableCommand(() => run.Add("save as")));
            keys.AddBehavior(SCKey.S, isControl: true, action: new PropertyBindableCommand(() => run.Add("save")));
            keys.AddBehavior(SCKey.V, isControl: true, action: new PropertyBindableCommand(() => run.Add("paste")));
            keys.AddBehavior(SCKey.V, false, action: new PropertyBindableCommand(() => run.Add("pointer")));
            keys.AddBehavior(SCKey.Arrow_Left, false, true, () => run.Add("left 10"));
            keys.AddBehavior(SCKey.Delete, false, false, new PropertyBindableCommand(() => run.Add("delete"), () => false));

            void Press(SCKey key, bool control = false, bool shift = false) =>
                keys.GetKeyBehaivior(new SCKeyEventArgs(key, true, false, shift, control, false))?.Action?.Invoke();

            Press(SCKey.S, control: true);
            Press(SCKey.S, control: true, shift: true);
            Press(SCKey.V);
            Press(SCKey.V, control: true);
            Press(SCKey.Arrow_Left, shift: true);
            Press(SCKey.Arrow_Left);
            Press(SCKey.Delete);
            Press(SCKey.Q, control: true);

            Assert.Equal(new[] { "save", "save as", "pointer", "paste", "left 10" }, run);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using ScanCanvas.Structures;

namespace CraftNative.Core.Models
{
    // The shortcut keys: a key with its modifiers picks an action.
    public class KeyBehaviorManager
    {
        public class KeyBehavior
        {
            public SCKey Key { get; set; }
            public bool IsControl { get; set; }
            public bool IsShift { get; set; }
            public Action Action { get; set; }

            /// <summary>
            /// Ranks behaviors that fit the same key: the one needing more held modifiers wins.
            /// </summary>
            internal int ModifierCount => (IsControl ? 1 : 0) + (IsShift ? 1 : 0);
        }

        readonly List<KeyBehavior> behaviors = new List<KeyBehavior>();

        public void AddBehavior(SCKey key, bool isControl = false, bool isShift = false, Action action = null)
        {
            behaviors.Add(new KeyBehavior { Key = key, IsControl = isControl, IsShift = isShift, Action = action });
        }

        // The command runs when it can.
        public void AddBehavior(SCKey key, bool isControl = false, bool isShift = false, ICommand action = null)
        {
            AddBehavior(key, isControl, isShift, () =>
            {
                if (action.CanExecute(null))
                {
                    action.Execute(null);
                }
            });
        }

        // Of the behaviors of the key whose modifiers are all held, the one needing the most of them
        // (Shift+Control+S before Control+S); null when none fits.
        public KeyBehavior GetKeyBehavior(SCKeyEventArgs e)
        {
            // Ties keep the order they were added in, since OrderByDescending is stable. A
            // behavior needing no modifier still fits while Control or Shift is held.
            return behaviors
                .Where(b => b.Key == e.Key && (!b.IsControl || e.Control) && (!b.IsShift || e.Shift))
                .OrderByDescending(b => b.ModifierCount)
                .FirstOrDefault();
        }
    }
}

using CraftNative.Core.Models;
using CraftNative.Core.Utils;

namespace CraftNative.Core.DisplayObjects
{
    // A panel of the control area as its button shows it; the rhinestone panel needs its licence.
    public class ControlModeDisplayObject : ImageTextDisplayObject
    {
        public ControlModeTypes Type { get; set; }

        public bool IsActivated => Type != ControlModeTypes.Rhinestone || CanvasAccessUtil.ActivatedRhinestone;
    }
}

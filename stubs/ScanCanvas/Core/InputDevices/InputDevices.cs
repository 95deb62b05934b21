// Stand-in for the maker's drawing engine ScanCanvas: keyboard state and modifier combinations.
namespace ScanCanvas.InputDevices
{
    public enum MouseButton
    {
        Left = 1,
        Right = 2,
    }

    public class ModifierKeyCombination
    {
        public bool Control { get; }
        public bool Alt { get; }
        public bool Shift { get; }
        public bool Command { get; }

        public ModifierKeyCombination(bool control, bool alt, bool shift, bool command)
        {
            Control = control;
            Alt = alt;
            Shift = shift;
            Command = command;
        }

        public static readonly ModifierKeyCombination None = new ModifierKeyCombination(false, false, false, false);

        // true when every key of this combination is held in `keys`.
        public bool IsHeldIn(ModifierKeyCombination keys)
        {
            return (!Control || keys.Control) && (!Alt || keys.Alt) && (!Shift || keys.Shift) && (!Command || keys.Command)
                && (Control || Alt || Shift || Command);
        }
    }

    // The input devices the host hands to Global.Init; the keyboard state follows the last input event.
    public class InputDevices
    {
        public static class Keyboard
        {
            public static bool RawControl { get; internal set; }
            public static bool Shift { get; internal set; }
            public static bool Alt { get; internal set; }
            public static bool Command { get; internal set; }

            internal static void Update(ModifierKeyCombination keys)
            {
                RawControl = keys.Control;
                Shift = keys.Shift;
                Alt = keys.Alt;
                Command = keys.Command;
            }
        }
    }
}

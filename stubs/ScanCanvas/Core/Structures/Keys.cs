// Stand-in for the maker's drawing engine ScanCanvas: keys and key events.
using System;
using System.Collections.Generic;

namespace ScanCanvas.Structures
{
    public enum SCKey
    {
        None,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Number0, Number1, Number2, Number3, Number4, Number5, Number6, Number7, Number8, Number9,
        Arrow_Left, Arrow_Right, Arrow_Up, Arrow_Down,
        Return, Escape, Tab, Space, Delete, Backspace,
        Comma, Period, Semicolon, Plus, Minus, OpenSquareBracket, CloseSquareBracket,
        F2,
    }

    public class SCKeyEventArgs : EventArgs
    {
        public SCKey Key { get; }
        public bool IsDown { get; }
        public bool IsUp { get; }
        public bool Shift { get; }
        public bool Control { get; }
        public bool Alt { get; }

        public SCKeyEventArgs(SCKey key, bool isDown, bool isUp, bool shift, bool control, bool alt)
        {
            Key = key;
            IsDown = isDown;
            IsUp = isUp;
            Shift = shift;
            Control = control;
            Alt = alt;
        }
    }

    public static class KeyCodeConverter
    {
        // Mac virtual key codes (kVK_*) of the keys the engine knows.
        static readonly Dictionary<int, SCKey> MacKeys = new Dictionary<int, SCKey>
        {
            { 0, SCKey.A }, { 1, SCKey.S }, { 2, SCKey.D }, { 3, SCKey.F }, { 4, SCKey.H }, { 5, SCKey.G }, { 6, SCKey.Z },
            { 7, SCKey.X }, { 8, SCKey.C }, { 9, SCKey.V }, { 11, SCKey.B }, { 12, SCKey.Q }, { 13, SCKey.W }, { 14, SCKey.E },
            { 15, SCKey.R }, { 16, SCKey.Y }, { 17, SCKey.T }, { 31, SCKey.O }, { 32, SCKey.U }, { 34, SCKey.I }, { 35, SCKey.P },
            { 37, SCKey.L }, { 38, SCKey.J }, { 40, SCKey.K }, { 45, SCKey.N }, { 46, SCKey.M },
            { 29, SCKey.Number0 }, { 18, SCKey.Number1 }, { 19, SCKey.Number2 }, { 20, SCKey.Number3 }, { 21, SCKey.Number4 },
            { 23, SCKey.Number5 }, { 22, SCKey.Number6 }, { 26, SCKey.Number7 }, { 28, SCKey.Number8 }, { 25, SCKey.Number9 },
            { 123, SCKey.Arrow_Left }, { 124, SCKey.Arrow_Right }, { 125, SCKey.Arrow_Down }, { 126, SCKey.Arrow_Up },
            { 36, SCKey.Return }, { 76, SCKey.Return }, { 53, SCKey.Escape }, { 48, SCKey.Tab }, { 49, SCKey.Space },
            { 117, SCKey.Delete }, { 51, SCKey.Backspace }, { 43, SCKey.Comma }, { 47, SCKey.Period }, { 41, SCKey.Semicolon },
            { 24, SCKey.Plus }, { 69, SCKey.Plus }, { 27, SCKey.Minus }, { 78, SCKey.Minus },
            { 33, SCKey.OpenSquareBracket }, { 30, SCKey.CloseSquareBracket }, { 120, SCKey.F2 },
        };

        public static SCKey ToSCKey(int macKeyCode)
        {
            return MacKeys.TryGetValue(macKeyCode, out var key) ? key : SCKey.None;
        }
    }
}

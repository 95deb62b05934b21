/*
 * Holds one static check over KeyCodeMap values; the constructor does nothing, so instances carry
 * no state.
 */
namespace CraftNative.Mac.Utils
{
    public class KeyCodeUtil
    {
        public KeyCodeUtil()
        {
        }

        /// <summary>
        /// CtrlやShiftと組み合わせる対象となるキーをチェックする。
        /// </summary>
        /// <param name="code"></param>
        /// <returns>対象ならtrue。</returns>
        public static bool IsSpecifiedKeyCode(ushort code)
        {
            // Matches exactly eleven codes: T, H, Z, P, F, V, Space and the four arrow keys. Every
            // other code returns false.
            if (   code == (ushort)KeyCodeMap.keyCode_T
                || code == (ushort)KeyCodeMap.keyCode_H
                || code == (ushort)KeyCodeMap.keyCode_Z
                || code == (ushort)KeyCodeMap.keyCode_P
                || code == (ushort)KeyCodeMap.keyCode_F
                || code == (ushort)KeyCodeMap.keyCode_V
                || code == (ushort)KeyCodeMap.keyCode_Space
                || code == (ushort)KeyCodeMap.keyCode_Left
                || code == (ushort)KeyCodeMap.keyCode_Right
                || code == (ushort)KeyCodeMap.keyCode_Down
                || code == (ushort)KeyCodeMap.keyCode_Up
                )
                return true;
            return false;
        }
    }
}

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
            if (   code == 17 // T
                || code ==  4 // H
                || code == 6  // Z
                || code == 35 // P
                || code == 3  // F
                || code == 9  // V
                || code == 49 // SPACE
                || code == 123// LeftArrow
                || code == 124// RightArrow
                || code == 125// BottomArrow
                || code == 126// TopArrow
                )
                return true;
            return false;
        }
    }
}

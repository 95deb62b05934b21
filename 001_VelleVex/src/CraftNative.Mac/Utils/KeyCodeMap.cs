namespace CraftNative.Mac.Utils
{
    //macでどのキーにどのキーコードが割り振られているか
    public enum KeyCodeMap
    {
        /// <summary>
        /// Values are mac virtual key codes, fixed by physical key position rather than the
        /// character typed.
        /// </summary>
        keyCode_Z = 0x06,   //Ctrl+Z アンドゥ
        keyCode_V = 0x09,   //Ctrl+V ペースト
        keyCode_T = 0x11,   //Ctrl+T テキスト
        keyCode_H = 0x04,   //Ctrl+H 左右反転
        keyCode_P = 0x23,    //Ctrl+P パステルモード
        keyCode_F = 0x03,    //Ctrl+F フレーム作成

        //leftArrow
        keyCode_Left = 0x7B,

        //rightArrow
        keyCode_Right = 0x7C,

        //downArrow
        keyCode_Down = 0x7D,

        //upArrow
        keyCode_Up = 0x7E,

        /// <summary>
        /// Written in decimal: 49 is 0x31, 51 is 0x33.
        /// </summary>
        keyCode_Space = 49,
        keyCode_Delete = 51,
        keyCode_F2 = 0x78
    };
}

using System;
using System.Diagnostics.CodeAnalysis;
using CraftNative.Core.Models.Canvas;
using CraftNative.Core.Services;
using ScanCanvas.Geometry;

namespace CraftNative.Core.Models
{
    /// <summary>
    /// ScanData格納クラス
    /// </summary>
    public class ScanData
    {
        /// <summary>
        /// 取込画像データ
        /// </summary>
        public byte[] ByteData { get; set; }

        /// <summary>
        /// 画像幅[pt]
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// 画像高さ[pt]
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// 取込DPI
        /// </summary>
        public Dpi Dpi { get; set; }

        /// <summary>
        /// 画像X開始位置[pt]
        /// </summary>
        public int OffsetX { get; set; }

        /// <summary>
        /// 画像Y開始位置[pt]
        /// </summary>
        public int OffsetY { get; set; }

        /// <summary>
        /// 取込画像名
        /// </summary>
        public string ImageName { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="base64data">取込SVG画像データ</param>
        /// <param name="dpi">取込DPI値</param>
        /// <param name="width">画像幅[pt]</param>
        /// <param name="height">画像高さ[pt]</param>
        /// <param name="offsetX">画像X開始位置[pt]</param>
        /// <param name="offsetY">画像Y開始位置[pt]</param>
        public ScanData(string base64data, int dpi, int width, int height, int offsetX, int offsetY)
        {
            // Decoding happens here. A null string throws from IndexOf, and text that is not
            // Base64 makes Convert throw FormatException.
            ByteData = GetBinDataFromBase64(base64data);
            // The same DPI is used for both axes.
            Dpi = new Dpi(dpi, dpi);
            Width = width;
            Height = height;
            OffsetX = offsetX;
            OffsetY = offsetY;
        }

        /// <summary>
        /// ScanDataXmlからScanDataへ変換
        /// </summary>
        /// <param name="xml">ScanDataXml</param>
        /// <returns>ScanData</returns>
        public static ScanData ConvertFromScanDataXml(ScanDataXml xml)
        {
            // ImageName is not carried over; it stays null.
            return new ScanData(xml.ScanData, xml.Dpi, xml.Width, xml.Height, xml.OffsetX, xml.OffsetY);
        }

        /// <summary>
        /// Base64データからピュアなbyte配列へ変換する。<br />
        /// "data:image/jpeg;base64," の接頭辞はあってもなくてもよい。
        /// </summary>
        /// <param name="base64str">Base64データ文字列</param>
        /// <returns>ピュアデータ</returns>
        private byte[] GetBinDataFromBase64(string base64str)
        {
            var header = ";base64,";
            var idx = base64str.IndexOf(header);
            // Everything up to and including ";base64," is skipped. For "data:image/jpeg;base64,…"
            // the marker is at 15, so decoding starts at 15 + 8 = 23. Without the marker, the
            // whole string is decoded.
            var headerLength = (idx == -1) ? 0 : idx + header.Length;
            return Convert.FromBase64String(base64str.Substring(headerLength));
        }
    }
}

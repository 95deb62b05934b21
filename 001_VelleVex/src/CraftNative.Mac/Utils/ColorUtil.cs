/*
 * Converts between color strings, ARGB numbers and NSColor. ConvertNSColorFromString parses an
 * HTML-style color through ColorTranslator and hands the ARGB value to ConvertNSColorFromlong. Any
 * exception is logged, waiting for the write, and yields a clear color. PanelBackgroundColor
 * parses the shared Colors.PanelBackgroundColor string on every read.
 */
using AppKit;
using CraftNative.Core.Utils;
using CraftNative.Resources.Controls;
using ScanCanvas;
using ScanCanvas.Misc;
using ScanCanvas.Algorithm;
using ScanCanvas.Mac.Algorithm;

namespace CraftNative.Mac.Utils
{
	static class ColorUtil
	{
		#region Funtion
		public static NSColor ConvertNSColorFromString(this string colorString)
		{
			try
			{
				// "#hhh" or "#hhhhhh" -> 0xargb
				long? longColor = ColorTranslator.FromHtml(colorString, 4294967295L, false).ToArgb();

				// translate to color tabl
				return ConvertNSColorFromlong(longColor);
			}
			catch (System.Exception ex)
			{
				// Wait blocks the caller until the log write completes.
				LogOutputUtil.WriteAsync(BXL.LogOutput.Event.Exception, "ConvertNSColorFromString", ex.Message).Wait();
				return NSColor.Clear;
			}
		}
		#endregion

		#region predefine
		/// <summary>
		/// パネルの背景色を表す色オブジェクトを取得する
		/// </summary>
		/// <value>The panel background color.</value>
		public static NSColor PanelBackgroundColor
		{
			get { return ConvertNSColorFromString(Colors.PanelBackgroundColor); }
		}
		#endregion

		#region Util
		public static NSColor ConvertNSColorFromlong(long? colorNum)
		{
			if (!colorNum.HasValue) return NSColor.Clear;
			return colorNum.Value.ToNSColor();
		}

		public static long ConvertLongFromNSColor(NSColor color)
		{
			// A null color maps to 0, while a missing number in ConvertNSColorFromlong maps to a
			// clear color.
			if (color == null) return 0;
			return color.FromNSColor();
		}
		#endregion
	}
}

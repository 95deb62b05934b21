/*
 * Builds the list of line dash patterns offered for selection: one entry per LinePattern value,
 * each paired with a platform-specific drawing object. Dash and gap lengths are written in
 * millimetres, converted to pixels once when the static table is built, and handed to a subclass
 * through ConvertPatternToNative.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Geometry;
using UnitConverter = ScanCanvas.Geometry.UnitConversion;

namespace CraftNative.Core.Services
{
	public class LinePatternDisplayInfo
	{
		public LinePattern LinePattern { get; set; }

		public object DashPattern { get; set; }
	}

	public abstract class LinePatternServiceBase : ILinePatternService
	{
		/// <summary>
		/// Each array holds a dash then a gap, converted from mm to pixels through the
		/// UnitConverter alias. For example, DashedLine3_6 holds MMToPixel(3) and MMToPixel(6), and
		/// Line uses a zero gap.
		/// </summary>
		private static Dictionary<LinePattern, double[]> dashPatternDictionary = new Dictionary<LinePattern, double[]>
	 {
			 {LinePattern.Line, MMToPixel(1,0)},
			{LinePattern.DashedLine1_1, MMToPixel(1,1)},
			{LinePattern.DashedLine1_3, MMToPixel(1,3)},
			{LinePattern.DashedLine3_1, MMToPixel(3,1)},
			{LinePattern.DashedLine3_3, MMToPixel(3,3)},
			{LinePattern.DashedLine3_6, MMToPixel(3,6)},
			{LinePattern.DashedLine9_3, MMToPixel(9,3)},
			{LinePattern.DashedLine3_9, MMToPixel(3,9)},
		};
		protected abstract Object ConvertPatternToNative(Double[] pattern);

		public List<LinePatternDisplayInfo> GetLinePatternDisplayInfoList()
		{
			// Produces one entry per value returned by EnumExtension.GetValues, in that order.
			return EnumExtension.GetValues<LinePattern>().Select(GetLinePatternDisplayInfo).ToList();
		}

		private static Double[] MMToPixel(params Double[] values)
		{
			return values.Select(value => UnitConverter.MMToPixel(value)).ToArray();
		}

		private LinePatternDisplayInfo GetLinePatternDisplayInfo(LinePattern linePattern)
		{
			var value = MMToPixel(1, 0);
			dashPatternDictionary.TryGetValue(linePattern, out value);
			return new LinePatternDisplayInfo { LinePattern = linePattern, DashPattern = ConvertPatternToNative(value) };
		}
	}
}

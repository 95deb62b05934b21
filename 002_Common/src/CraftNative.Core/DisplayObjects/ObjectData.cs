/*
 * A draggable display item for one shape. It carries path, style and thumbnail data and builds the
 * SVG markup used to draw the shape.
 */
using System;
using CraftNative.Resources;
using CraftNative.Resources.Controls;
using CraftNative.Core.Services;

namespace CraftNative.Core.DisplayObjects
{
	public class ObjectData : DraggableImageTextDisplayObject
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string Fill { get; set; }
		public string Stroke { get; set; }
		public double StrokeWidth { get; set; }
		public string StrokeLineJoin { get; set; }
		public string Data { get; set; }
		public string SvgData { get; set; }
		public string SvgFileName { get; set; }
		public int ThumbnailWidth { get; set; }
		public int ThumbnailHeight { get; set; }
		public string ThumbnailData { get; set; }
		public string ThumbnailFilePath { get; set; }
		public int ObjectCategoryId { get; set; }

		/// <summary>
		/// With no SVG file name, the markup is built inline from the Data path, using the default
		/// fill and line colours and a stroke width of 1; this item's own Fill, Stroke and
		/// StrokeWidth are not used. Otherwise it is loaded through ContentsLoader, with the
		/// lower-cased type name as the first argument, e.g. MajorShapeTypes.Border gives "border".
		/// </summary>
		public string CreateSVGTag(MajorShapeTypes type)
		{
			if (string.IsNullOrEmpty(SvgFileName))
			{
				return string.Format("<svg>" +
										 "<path d=\"{0}\" fill=\"{1}\" stroke=\"{2}\" stroke-width=\"{3}\" />" +
									 "</svg>",
									 Data,
									 Colors.DefaultShapeFillColor,
									 Colors.DefaultShapeLineColor,
									 DefaultStrokeWidth);
			}
			else
			{
				return ContentsLoader.GetContentSvgData(type.ToString().ToLower(), SvgFileName);
			}
		}
		const int DefaultStrokeWidth = 1;
	}
}

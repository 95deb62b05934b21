/*
 * Maps each rhinestone arrangement pattern to the label, description and icon shown for it in a
 * property picker, by overriding the three hooks of PropertyDisplayObjectCreator. Each method
 * converts the generic model value to the pattern enum with the inherited Cast and switches on it.
 * Five patterns have their own entries, and any other value falls to the default branch, which
 * gives the "none" label and image. For example, ALONG_LINE yields
 * LABEL_RHINESTONE_ALONG_LINE_TITLE, an empty description and the Rhinestone_AlongLine image.
 */
using BCL.Core.DisplayObject;
using ScanCanvas.Rhinestone;
using CraftNative.Resources.Strings;
using CraftNative.Core.Models;
using CraftNative.Core.Services;

namespace CraftNative.Core.DisplayObjects
{
	using Resources = CraftNative.Resources.Strings.Resources;
	public class RhinestonePatternDisplayObjectCreator <T> : PropertyDisplayObjectCreator<T>
	{
		protected override string GetDisplayName(T modelValue)
		{
			// T must be something the inherited Cast can turn into ArrangementPatterns, because
			// every switch below depends on that.
			var value = Cast<RhinestoneManager.ArrangementPatterns>(modelValue);

			switch (value)
			{
				case RhinestoneManager.ArrangementPatterns.ALONG_LINE: return Resources.LABEL_RHINESTONE_ALONG_LINE_TITLE;
				case RhinestoneManager.ArrangementPatterns.LATTICE_FILL: return Resources.LABEL_RHINESTONE_LATTICE_FILL_TITLE;
				case RhinestoneManager.ArrangementPatterns.CONTOUR_FILL: return Resources.LABEL_RHINESTONE_CONTOUR_FILL_TITLE;
				case RhinestoneManager.ArrangementPatterns.CIRCULAR_FILL: return Resources.LABEL_RHINESTONE_CIRCULAR_FILL_TITLE;
				case RhinestoneManager.ArrangementPatterns.FIT_FILL: return Resources.LABEL_RHINESTONE_FIT_FILL_TITLE;
				default: return Resources.LABEL_RHINESTONE_NONE_TITLE;
			}
		}

		/// <summary>
		/// Every branch, the default included, returns an empty string, so no pattern shows
		/// description text.
		/// </summary>
		protected override string GetDisplayDescription(T modelValue)
		{
			var value = Cast<RhinestoneManager.ArrangementPatterns>(modelValue);

			switch (value)
			{
				case RhinestoneManager.ArrangementPatterns.ALONG_LINE: return "";
				case RhinestoneManager.ArrangementPatterns.LATTICE_FILL: return "";
				case RhinestoneManager.ArrangementPatterns.CONTOUR_FILL: return "";
				case RhinestoneManager.ArrangementPatterns.CIRCULAR_FILL: return "";
				case RhinestoneManager.ArrangementPatterns.FIT_FILL: return "";
				default: return "";
			}
		}

		protected override string GetImagePath(T modelValue)
		{
			var value = Cast<RhinestoneManager.ArrangementPatterns>(modelValue);
			// The image path service is resolved on every call through Models.CDI, not kept in a
			// field.
			var pathService = Models.CDI.Resolve<Services.IImagePathService>();
			switch (value)
			{
				case RhinestoneManager.ArrangementPatterns.ALONG_LINE: return pathService.GetImagePath(ImageResourceTypes.Rhinestone_AlongLine);
				case RhinestoneManager.ArrangementPatterns.LATTICE_FILL: return pathService.GetImagePath(ImageResourceTypes.Rhinestone_LatticeFill);
				case RhinestoneManager.ArrangementPatterns.CONTOUR_FILL: return pathService.GetImagePath(ImageResourceTypes.Rhinestone_ContourFill);
				case RhinestoneManager.ArrangementPatterns.CIRCULAR_FILL: return pathService.GetImagePath(ImageResourceTypes.Rhinestone_CircularFill);
				case RhinestoneManager.ArrangementPatterns.FIT_FILL: return pathService.GetImagePath(ImageResourceTypes.Rhinestone_FitFill);
				// Any value not matched above, including unknown enum values, shows the
				// Rhinestone_None image.
				default: return pathService.GetImagePath(ImageResourceTypes.Rhinestone_None);
			}
		}
	}
}

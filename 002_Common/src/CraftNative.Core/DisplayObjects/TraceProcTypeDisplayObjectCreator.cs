/*
 * Gives the label, description and icon for each image-trace method through the three
 * PropertyDisplayObjectCreator hooks. COLOR_OPTION and OUTLINE_OPTION have their own entries.
 * EIT_OPTION shares its branch with default, so any value not recognized is shown as the EIT
 * method in all three hooks. For example, OUTLINE_OPTION yields the outline title, the outline
 * body and the btn_ic_imgtrace_outline image.
 */
using BCL.Core.DisplayObject;
using CraftNative.Core.Models;
using CraftNative.Core.Services;
using CraftNative.Resources.Strings;
using MvvmCross.Platform;

namespace CraftNative.Core.DisplayObjects
{
	using Resources = CraftNative.Resources.Strings.Resources;
	public class TraceProcTypeDisplayObjectCreator<T> : PropertyDisplayObjectCreator<T>
	{
		protected override string GetDisplayName(T modelValue)
		{
			var value = Cast<ImageTraceManager.TraceProcType>(modelValue);

			switch (value)
			{
				case ImageTraceManager.TraceProcType.COLOR_OPTION: return Resources.LABEL_IMAGE_TRACE_METHOD_COLOR_TITLE;
				case ImageTraceManager.TraceProcType.OUTLINE_OPTION: return Resources.LABEL_IMAGE_TRACE_METHOD_OUTLINE_TITLE;
				case ImageTraceManager.TraceProcType.EIT_OPTION: default: return Resources.LABEL_IMAGE_TRACE_METHOD_EIT_TITLE;
			}
		}

		protected override string GetDisplayDescription(T modelValue)
		{
			var value = Cast<ImageTraceManager.TraceProcType>(modelValue);

			switch (value)
			{
				case ImageTraceManager.TraceProcType.COLOR_OPTION: return Resources.LABEL_IMAGE_TRACE_METHOD_COLOR_BODY;
				case ImageTraceManager.TraceProcType.OUTLINE_OPTION: return Resources.LABEL_IMAGE_TRACE_METHOD_OUTLINE_BODY;
				case ImageTraceManager.TraceProcType.EIT_OPTION: default: return Resources.LABEL_IMAGE_TRACE_METHOD_EIT_BODY;
			}
		}

		protected override string GetImagePath(T modelValue)
		{
			var value = Cast<ImageTraceManager.TraceProcType>(modelValue);
			// The path service is resolved through Mvx on every call, and each image is named by a
			// relative path under ImageTrace.
			var pathService = Mvx.Resolve<IPathService>();
			switch (value)
			{
				case ImageTraceManager.TraceProcType.COLOR_OPTION: return pathService.GetImagePath("ImageTrace/btn_ic_imgtrace_color");
				case ImageTraceManager.TraceProcType.OUTLINE_OPTION: return pathService.GetImagePath("ImageTrace/btn_ic_imgtrace_outline");
				case ImageTraceManager.TraceProcType.EIT_OPTION: default: return pathService.GetImagePath("ImageTrace/btn_ic_imgtrace_eit");
			}
		}
	}
}

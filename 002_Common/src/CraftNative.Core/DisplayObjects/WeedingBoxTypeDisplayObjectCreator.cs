/*
 * Gives the localized label for each weeding box type. RECURIVE_BOX shares its branch with
 * default, so any value not recognized gets the recursive label; the other hooks are left to the
 * base class.
 */
using BCL.Core.DisplayObject;
using CraftNative.Resources.Strings;
using ScanCanvas.Figure;

namespace CraftNative.Core.DisplayObjects
{
	using Resources = CraftNative.Resources.Strings.Resources;
	public class WeedingBoxTypeDisplayObjectCreator <T> : PropertyDisplayObjectCreator<T>
	{
		protected override string GetDisplayName(T modelValue)
		{
			var value = Cast<WeedBoxType>(modelValue);

			switch (value)
			{
				case WeedBoxType.FIXED_SIZE_BOX: return Resources.SELECTION_WEEDING_BOX_TYPE_FIXED_SIZE;
				case WeedBoxType.OFFSET_BOX: return Resources.SELECTION_WEEDING_BOX_TYPE_OFFSET;
				case WeedBoxType.RECURIVE_BOX:
				default: return Resources.SELECTION_WEEDING_RECRUSIVE;
			}
		}
	}
}

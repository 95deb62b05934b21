/*
 * Shows a measurement unit by the long display string from the UnitManager singleton; only the
 * name hook is overridden.
 */
using BCL.Core.DisplayObject;
using ScanCanvas.Geometry.UnitConverter;
using CraftNative.Core.Models;

namespace CraftNative.Core.DisplayObjects
{
	public class UnitDisplayObjectCreator <T> : PropertyDisplayObjectCreator<T>
	{
		protected override string GetDisplayName(T modelValue)
		{
			var value = Cast<Unit>(modelValue);
			return UnitManager.Instance.GetDisplayLongString(value);
		}
	}
}

/*
 * A selectable mode button whose IsSelected raises change notices. IsActivated gates only the
 * Rhinestone mode on its activation flag; every other type is always active.
 */
using System;
using CraftNative.Core.Services;
using CraftNative.Core.Utils;

namespace CraftNative.Core.DisplayObjects
{
	public class ObjectModeDisplayObject : ImageTextDisplayObject
	{
		public ObjectTypes Type { get; set; }

		public bool isSelected;
		public bool IsSelected
		{
			get { return isSelected; }
			set
			{
				isSelected = value;
				this.RaisePropertyChanged(() => IsSelected);
			}
		}

		public bool IsActivated
		{
			get
			{
				if (Type == ObjectTypes.Rhinestone) {
					return CanvasAccessUtil.ActivatedRhinestone;
				}
				return true;
			}
		}
    }
}

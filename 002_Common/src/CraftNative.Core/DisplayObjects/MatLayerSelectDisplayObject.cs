/*
 * An image-and-text display item tagged with the mat layer selection type it stands for.
 */
using System;
using CraftNative.Core.Services;

namespace CraftNative.Core.DisplayObjects
{
	public class MatLayerSelectDisplayObject : ImageTextDisplayObject
	{
		public MatLayerSelectTypes Type { get; set; }
	}
}

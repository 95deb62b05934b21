/*
 * An image-and-text display item tagged with the mat zoom type it stands for.
 */
using System;
using CraftNative.Core.Services;

namespace CraftNative.Core.DisplayObjects
{
	public class MatZoomDisplayObject : ImageTextDisplayObject
    {
		public MatZoomTypes Type { get; set; }
    }
}

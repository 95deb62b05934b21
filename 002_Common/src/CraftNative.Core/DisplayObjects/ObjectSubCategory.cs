/*
 * A named sub-category of shapes, listing the shape data items it holds.
 */
using System.Collections.Generic;

namespace CraftNative.Core.DisplayObjects
{
	public class ObjectSubCategory
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public List<ObjectData> ObjectDatas { get; set; }
	}
}

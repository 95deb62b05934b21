/*
 * A category of shapes that raises change notices, holding its sub-categories and reporting
 * whether its shape type can be used. IsActivated is worked out on each read. Shape, Border and
 * Logo are always available, each other listed type follows its own flag on CanvasAccessUtil, and
 * any type not listed returns false.
 */
using System;
using System.Collections.Generic;
using CraftNative.Core.Services;
using CraftNative.Core.Utils;
using MvvmCross.Core.ViewModels;

namespace CraftNative.Core.DisplayObjects
{
	public class ObjectCategory : MvvmCross.Core.ViewModels.MvxNotifyPropertyChanged
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public MajorShapeTypes Type { get; set; }
		public List<ObjectSubCategory> SubCategories { get; set; }
		public string Icon { get; set; }
		public bool IsItemEnabled { get; set; }
		/// <summary>
		/// The value is not cached, and nothing here raises a change notice when one of the
		/// CanvasAccessUtil flags changes.
		/// </summary>
		public bool IsActivated
		{
			get
			{
				switch (Type) 
				{
					case MajorShapeTypes.Shape: return true;
					case MajorShapeTypes.Border: return true;
					case MajorShapeTypes.Logo: return true;
					case MajorShapeTypes.Rhinestone: return CanvasAccessUtil.ActivatedRhinestone;
					case MajorShapeTypes.Stamp: return CanvasAccessUtil.ActivatedStamp;
					case MajorShapeTypes.LineEmbossing: return CanvasAccessUtil.ActivatedLineEmbossing;
					case MajorShapeTypes.RegionEmbossing: return CanvasAccessUtil.ActivatedRegionEmbossing;
					case MajorShapeTypes.Foiling: return CanvasAccessUtil.ActivatedFoiling;
					case MajorShapeTypes.RollFeeder: return CanvasAccessUtil.ActivatedRollFeeder;
					case MajorShapeTypes.Perforating: return CanvasAccessUtil.ActivatedPerforating;
					case MajorShapeTypes.VinylBlade: return CanvasAccessUtil.ActivatedVinylBlade;
					default: return false;
				}
			}
		}
	}
}

/*
 * Wraps one canvas object as a bindable layer-list entry, and fixes its kind, name and cut/draw
 * flags once, in the constructor. An object whose free-form view is null counts as a group. For a
 * group, the cut and draw flags sum up its free-form children. The thumbnail properties are worked
 * out on each read: a group gets a fixed image resource, and any other layer gets path data from
 * the resolved path-data service.
 */
using System;
using CraftNative.Core.Models;
using MvvmCross.Core.ViewModels;
using ScanCanvas;
using CraftNative.Core.ViewModels;
using BCL.Core.Services;
using CraftNative.Core.Services;
using MvvmCross.Platform;
using BCL.Core.Model;

namespace CraftNative.Core.DisplayObjects
{
	public class MatLayerDisplayObject : MvxViewModel
	{
		private IPathDataService pathDataService;
		public IScanCanvasObject ScanCanvasObject { get; set; }
		public MatLayerTypes MatLayerType { get; private set;}
		public String Name { get; private set; }
		public DrawingPath DrawingPath { get; private set;}
		public Boolean Cut { get; private set; }
		public Boolean Draw { get; private set; }
		public String ThumbnailImage
		{
			get
			{
				switch (MatLayerType)
				{
					case MatLayerTypes.Group:
						return "pack://application:,,,/Resources/Image/Layer/ic_group.xaml";
				}
				return null;
			}
		}
		public DrawingPath ThumbnailPath
		{
			get
			{
				// Only non-group layers produce path data here; a group returns null and is shown
				// through ThumbnailImage instead.
				if (MatLayerType != MatLayerTypes.Group)
				{
					var freeForm = ScanCanvasObject.AsFreeForm();
					return pathDataService.GetPathData(freeForm);
				}
				return null;
			}
		}
		public PropertyBindableCommand<MatLayerDisplayObject> TrashPressedAction { get; set; }
		private int bound;
		public int Bound
		{
			get
			{
				return bound;
			}
			set
			{
				bound = value;
				this.RaisePropertyChanged(() => Bound);
			}
		}
		public MatLayerDisplayObject(IScanCanvasObject scanCanvasObject)
		{
			ScanCanvasObject = scanCanvasObject;
			pathDataService = Mvx.Resolve<IPathDataService>();
			// Bound starts at 1, and every set raises a change notice for it.
			Bound = 1;

			var freeForm = scanCanvasObject.AsFreeForm();
			var group = scanCanvasObject.AsGroup();

			// The kind depends only on whether AsFreeForm returned an object, so anything without
			// a free-form view is classed as a group.
			MatLayerType = (freeForm != null) ? MatLayerTypes.Object : MatLayerTypes.Group;
			// A non-empty canvas name always wins; otherwise the name falls back to a fixed
			// placeholder that depends on the kind.
			if (!string.IsNullOrEmpty(ScanCanvasObject.Name))
			{
				Name = ScanCanvasObject.Name;
			}
			else if (MatLayerType == MatLayerTypes.Group)
			{
				Name = "GROUP";
			}
			else
			{
				Name = "SHAPE";
			}

			if (MatLayerType == MatLayerTypes.Group)
			{
				// Grouped freeForm CutDraw check.
				var hasCut = false;
				var hasDraw = false;
				// Children without a free-form view are skipped. Either flag is set if any one
				// free-form child matches, so a group with one cut child and one draw child
				// reports both Cut and Draw as true.
				foreach (var item in group.Items.Items)
				{
					var itemFreeForm = item.AsFreeForm();
					if (itemFreeForm == null) continue;
					if (isCut(itemFreeForm))
					{
						hasCut = true;
					}
					if (isDraw(itemFreeForm))
					{
						hasDraw = true;
					}
				}
				Cut = hasCut;
				Draw = hasDraw;
			}
			else
			{
				Cut = isCut(freeForm);
				Draw = isDraw(freeForm);
			}
		}
		/// <summary>
		/// isCut and isDraw test the same CutDraw value, so a single free-form is never both cut
		/// and draw at once.
		/// </summary>
		private bool isCut(IFreeForm freeForm)
		{
			return freeForm.LineProp.CutDraw == ScanCanvas.Figure.LineProperty.CutDrawType.CUT;
		}
		private bool isDraw(IFreeForm freeForm)
		{
			return freeForm.LineProp.CutDraw == ScanCanvas.Figure.LineProperty.CutDrawType.DRAW;
		}
	}
}

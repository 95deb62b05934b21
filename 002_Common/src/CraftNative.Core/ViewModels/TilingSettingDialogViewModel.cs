/*
 * Drives the tiling export dialog: the constructor seeds a TilingSettingManager with a sanitized
 * file name and the offered tile sizes, and the size, weeding box, overlap and weeding spacing
 * setters write to that manager and then call reprocess. reprocess validates the settings against
 * the canvas manager, rebuilds the tiled result and its preview thumbnail, and raises change
 * notifications for both. The Export button sends analytics for the current settings and hands the
 * last result to the manager for export, closing the dialog only on success. Distances are stored
 * in the manager's canvas units and converted through UnitManager for display.
 */
using System;
using BCL.Core.DisplayObject;
using CraftNative.Core.DisplayObjects;
using CraftNative.Core.Models;
using System.Collections.Generic;
using CraftNative.Core.Services;
using BCL.Core.Model;
using CraftNative.Resources.Strings;
using CraftNative.Core.Utils;
using System.Collections.ObjectModel;
using System.Linq;
using ScanCanvas.Geometry;
using ScanCanvas;

namespace CraftNative.Core.ViewModels
{
	using Resources = CraftNative.Resources.Strings.Resources;
	public class TilingSettingDialogViewModel : BaseDialogViewModel, IDisposable
	{
		private CanvasViewModel canvasViewModel;
		private IGoogleAnalyticsService gaService;
		private IBaseDialogService dialogService;
		private IMessageDialogService messageService;
		private TilingSettingManager tilingSettingManager;
		/// <summary>
		/// Last tiling output: Item1 holds the tile display objects, Item2 the free forms;
		/// reprocess replaces it after every setting change and Export passes it on unchanged.
		/// </summary>
		private Tuple<List<TilingFCMDisplayObject>, List<IFreeForm>> result;
		private string tilingThumbnail;
		/// <summary>
		/// Used both to clean the default file name and to reject names typed by the user.
		/// </summary>
		public static readonly char[] IllegalFileNameCharacters = {'\\', '/', ':', '*', '?', '"', '<', '>', '|'};

		public TilingSettingDialogViewModel (IBaseDialogService service, CanvasViewModel canvasViewModel)
		{
			this.dialogService = service;
			this.canvasViewModel = canvasViewModel;
			this.gaService = CDI.Resolve<IGoogleAnalyticsService> ();
			this.messageService = CDI.Resolve<IMessageDialogService> ();
			this.tilingSettingManager = new TilingSettingManager ();

			var fileName = FileStateManager.Instance.CurrentFileNameWithoutExtension.Truncate(20);
			// Each illegal character becomes an underscore, e.g. "a:b" splits into "a" and "b" and
			// joins back as "a_b"; this happens after truncation, so the length is unchanged.
			fileName = String.Join ("_", fileName.Split (IllegalFileNameCharacters));
			this.tilingSettingManager.FileName = fileName;

			var tilingSizeList = new List<CanvasAreaType>
			{
				CanvasAreaType.Inch12,
				CanvasAreaType.Inch24,
				CanvasAreaType.A4,
				CanvasAreaType.Letter,
				CanvasAreaType.A3,
				CanvasAreaType.Ledger
			};
			// The roll feeder size is offered only when it is activated and the support service
			// reports it as supported.
			if (CanvasAccessUtil.ActivatedRollFeeder && CDI.Resolve<ISupportFunctionService> ().IsRollFeederSupported ()) {
				tilingSizeList.Add (CanvasAreaType.RollFeeder);
			}

			var creator = new CanvasAreaTypeDisplayObjectCreator<CanvasAreaType> ();
			this.TilingSizeCollection = creator.CreatePropertyObservableCollection (tilingSizeList);

			// Computes the initial tiles and thumbnail so the preview has content when the dialog
			// first binds.
			this.reprocess ();

			this.createFooterButtons ();
		}
		
		#region Preview
		/// <summary>
		/// Canvas manager of the owning canvas; every validate, tile, thumbnail and export call in
		/// this class is given this instance.
		/// </summary>
		public ScanCanvas.Manager Manager
		{
			get { return this.canvasViewModel.CanvasManager; }
		}
		#endregion

		#region File Name
		public string FileName
		{
			get { return this.tilingSettingManager.FileName; }
			set
			{
				// Invalid input is not stored; the error is tracked and shown, and the change
				// notification makes the bound field re-read and show the previously stored name.
				if (String.IsNullOrWhiteSpace(value))
				{
					this.gaService.TrackError (GoogleAnalyticsConsts.GACategory_PC_Tiling, ErrorCode.E10104);
					this.messageService.ShowError(ErrorCode.E10104);
					this.RaisePropertyChanged(() => FileName);
					return;
				}

				if (value.IndexOfAny(IllegalFileNameCharacters) >= 0)
				{
					this.gaService.TrackError (GoogleAnalyticsConsts.GACategory_PC_Tiling, ErrorCode.E10105);
					this.messageService.ShowError(ErrorCode.E10105);
					this.RaisePropertyChanged(() => FileName);
					return;
				}

				this.tilingSettingManager.FileName = value;

				// Renames only tiles with a non-null FcmRet, since TiledFCMCollection filters the
				// others out.
				foreach (var tiledFCM in this.TiledFCMCollection)
				{
					tiledFCM.Name = value;
				}
			}
		}
		#endregion

		#region Stitching Setting
		public ObservableCollection<PropertyDisplayObject<CanvasAreaType>> TilingSizeCollection
		{
			get;
			private set;
		}

		public PropertyDisplayObject<CanvasAreaType> SelectedTilingSize
		{
			// Looks up the display object matching the manager's current size, so the selection
			// reflects the model rather than a cached object.
			get { return this.TilingSizeCollection.GetDisplayObject(this.tilingSettingManager.TilingSize.Value); }
			set 
			{
				this.tilingSettingManager.TilingSize = value.ModelValue;
				this.reprocess();

				this.RaisePropertyChanged (() => SelectedTilingSize);
			}
		}

		public bool AddWeedingBox
		{
			get { return this.tilingSettingManager.AddWeedingBox; }
			set 
			{
				this.tilingSettingManager.AddWeedingBox = value; 
				this.reprocess();

				this.RaisePropertyChanged(() => this.AddWeedingBox);
				// WeedingSpacing is notified too, so its bound control refreshes whenever the
				// weeding box is toggled.
				this.RaisePropertyChanged(() => this.WeedingSpacing);
			}
		}

		public double? Overlap
		{
			get { return UnitManager.Instance.ConvertUnitFromSC (this.tilingSettingManager.Overlap); }
			set 
			{
				// Null input, or a value equal to the current converted one, is ignored, avoiding
				// a needless reprocess and thumbnail rebuild.
				if (!value.HasValue || value == this.Overlap) 
				{
					return;
				}

				this.tilingSettingManager.Overlap = (double)UnitManager.Instance.ConvertUnitToSC (value); 
				this.reprocess();

				this.RaisePropertyChanged(() => this.Overlap);
			}
		}
	
		#endregion

		#region Weeding Setting
		public double? WeedingSpacing
		{
			get { return UnitManager.Instance.ConvertUnitFromSC (this.tilingSettingManager.WeedingSpacing); }
			set 
			{
				if (!value.HasValue || value == this.WeedingSpacing) 
				{
					return;
				}

				this.tilingSettingManager.WeedingSpacing = UnitManager.Instance.ConvertUnitToSC(value);
				this.reprocess();

				this.RaisePropertyChanged(() => this.WeedingSpacing);
			}
		}
		#endregion

		#region Tiling Button

		public IList<TilingFCMDisplayObject> TiledFCMCollection
		{
			// Builds a new filtered list on every read, so callers get a snapshot and tiles
			// without an FcmRet are never exposed.
			get { return this.result.Item1.Where (t => t.FcmRet != null).ToList(); }
		}

		public string TilingThumbnail
		{
			get { return this.tilingThumbnail; }
		}

		private void reprocess()
		{
			//check the condition is correct.
			if (!this.tilingSettingManager.CheckSetting(this.Manager))
			{
				// The failure result below sets Item2 to null, so the error appears once when the
				// settings turn invalid and not again while they stay invalid.
				if (this.result.Item2 != null)
				{
					this.messageService.ShowError(ErrorCode.E10103, GoogleAnalyticsConsts.GACategory_PC_Tiling);
				}
				this.result = new Tuple<List<TilingFCMDisplayObject>, List<IFreeForm>>(new List<TilingFCMDisplayObject> (), null);
			}
			else
			{
				this.result = this.tilingSettingManager.GetTiledFCMFiles(this.Manager);
			}
			// The thumbnail is rebuilt even when the result is empty, so the preview matches the
			// current settings in both branches.
			this.tilingThumbnail = this.tilingSettingManager.GetTilingThumbnail(this.Manager, this.result.Item1, 238, true);

			this.RaisePropertyChanged(() => this.TiledFCMCollection);
			this.RaisePropertyChanged(() => this.TilingThumbnail);
		}

		#endregion

		#region Unit Manager
		public string Unit
		{
			get { return UnitManager.Instance.DisplayString; }
		}

		public double OverlapMinValue
		{
			get {
				return UnitManager.Instance.TilingOverlapMinValue;
			}
		}

		public double OverlapMaxValue
		{
			get {
				return UnitManager.Instance.TilingOverlapMaxValue;
			}
		}

		public double WeedingSpacingMinValue
		{
			get {
				return UnitManager.Instance.TilingWeedingSpacingMinValue;
			}
		}

		public double WeedingSpacingMaxValue
		{
			get {
				return UnitManager.Instance.TilingWeedingSpacingMaxValue;
			}
		}

		public double OverlapStep
		{
			get {
				return UnitManager.Instance.Step;
			}
		}

		/// <summary>
		/// Same step as OverlapStep; both controls move in identical increments.
		/// </summary>
		public double WeedingSpacingStep
		{
			get {
				return UnitManager.Instance.Step;
			}
		}

		public double Decimal
		{
			get {
				return UnitManager.Instance.Decimal;
			}
		}
		#endregion

		#region Dialog
		#region Buttons
		List<BaseDialogButton> commonButtonList;

		private void createFooterButtons()
		{
			this.commonButtonList = new List<BaseDialogButton>
			{
				new BaseDialogButton (
					Resources.BUTTON_TITLE_EXPORT, 
					() => {
						//This trick is for ObjectTable can update values when export using 'Enter' instead 'Tab' to lose focus.
						this.RaisePropertyChanged (() => Overlap);
						this.RaisePropertyChanged (() => WeedingSpacing);

						// Analytics are sent before exporting, so they are recorded whether or not
						// the export succeeds.
						this.trackGAEvent();

						// On a failed export the dialog stays open, so the user can change the
						// settings and retry.
						if (this.tilingSettingManager.ExportTilingFiles (this.Manager, this.result)) 
						{
							this.dialogService.Dismiss ();
						}
					},
					BaseDialogButton.BaseDialogButtonStyleKind.Positive,
					true),
				new BaseDialogButton (
					Resources.BUTTON_TITLE_CANCEL,
					() => this.dialogService.Dismiss (),
					BaseDialogButton.BaseDialogButtonStyleKind.Normal,
					true)
			};

		}

		private void trackGAEvent()
		{
			// The preset value acts as the fallback label if the selected size matches none of the
			// cases below.
			string tilingSizeLabel = GoogleAnalyticsConsts.GALabel_Tiling_Size_12_12;
			switch (this.SelectedTilingSize.ModelValue)
			{
				case CanvasAreaType.Inch12:
					tilingSizeLabel = GoogleAnalyticsConsts.GALabel_Tiling_Size_12_12;
					break;
				case CanvasAreaType.Inch24:
					tilingSizeLabel = GoogleAnalyticsConsts.GALabel_Tiling_Size_12_24;
					break;
				case CanvasAreaType.A4:
					tilingSizeLabel = GoogleAnalyticsConsts.GALabel_Tiling_Size_A4;
					break;
				case CanvasAreaType.Letter:
					tilingSizeLabel = GoogleAnalyticsConsts.GALabel_Tiling_Size_Letter;
					break;
				case CanvasAreaType.A3:
					tilingSizeLabel = GoogleAnalyticsConsts.GALabel_Tiling_Size_A3;
					break;
				case CanvasAreaType.Ledger:
					tilingSizeLabel = GoogleAnalyticsConsts.GALabel_Tiling_Size_Ledger;
					break;
				case CanvasAreaType.RollFeeder:
					tilingSizeLabel = GoogleAnalyticsConsts.GALabel_Tiling_Size_RollFeeder;
					break;
			}
			this.gaService.TrackEvent (GoogleAnalyticsConsts.GACategory_PC_Tiling, GoogleAnalyticsConsts.GAAction_TilingSize, tilingSizeLabel, 1);
			this.gaService.TrackEvent (GoogleAnalyticsConsts.GACategory_PC_Tiling, GoogleAnalyticsConsts.GAAction_Add_Weeding_Box, this.AddWeedingBox.GetOnOffLabel (), 1);
			// Overlap is reported from the manager's stored value converted with SCToMM,
			// independent of the unit shown in the dialog.
			this.gaService.TrackEvent (GoogleAnalyticsConsts.GACategory_PC_Tiling, GoogleAnalyticsConsts.GAAction_Overlap, this.tilingSettingManager.Overlap.SCToMM().ToString (), 1);
		}

		public override List<BaseDialogButton> CommonButtonList
		{
			get
			{
				return this.commonButtonList;
			}
		}

		#endregion
		#endregion

		public void Dispose()
		{
			// Only notifies bindings of every property; nothing is released here.
			this.RaiseAllPropertiesChanged();
		}
	}
}

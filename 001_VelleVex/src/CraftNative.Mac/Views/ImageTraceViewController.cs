/*
 * Runs an image-trace dialog on macOS: it localizes the controls, fills two popup menus from
 * view-model collections, binds the remaining controls to ImageTraceDialogViewModel through
 * MvvmCross, and sets up a drawing canvas inside canvasView. InitializeViews subscribes
 * loadedAction to the canvas view model's OnViewLoaded and then fires ViewLoadedCommand;
 * loadedAction creates the canvas manager and shows it. After that, every view-model property
 * change refreshes the three draw-tool button images through key-value notifications. A change to
 * SelectedTraceType also rebuilds the trace-type popup. ViewDidDisappear removes both event
 * subscriptions that InitializeViews added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using BCL.Core.DisplayObject;
using CraftNative.Core;
using CraftNative.Core.Models;
using CraftNative.Core.ViewModels;
using CraftNative.Mac.Utils;
using CraftNative.Mac.Views.Base;
using CraftNative.Mac.Views.CustomControl;
using CraftNative.Mac.Views.Converters;
using Foundation;
using MvvmCross.Binding.BindingContext;
using ScanCanvas;
using ScanCanvas.Canvas;
using ScanCanvas.Geometry.UnitConverter;
using CraftNative.Resources.Strings;

namespace CraftNative.Mac.Views
{
	using Resources = CraftNative.Resources.Strings.Resources;
	[Register("ImageTraceViewController")]
	public class ImageTraceViewController : ViewControllerBase
	{
		/// <summary>
		/// Asset names read by the exported image properties below; updateCommandImageName swaps
		/// each one between its plain name and its "_clicked" variant.
		/// </summary>
		string _reduceImageName = "ic_stroke_reduce";
		string _addImageName = "ic_stroke_increase";
		string _eraseImageName = "ic_stroke_erase";

		/// <summary>
		/// Every construction path runs Initialize: the native handle here, a coder archive below,
		/// or the "ImageTraceView" nib from the main bundle.
		/// </summary>
		public ImageTraceViewController(nint handle): base(handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public ImageTraceViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		public ImageTraceViewController ()
			: base ("ImageTraceView", NSBundle.MainBundle)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}

		/// <summary>
		/// Sets text once from resources and wires the OK/Cancel buttons and both popups. Then it
		/// hooks the canvas load and the property-change handling.
		/// </summary>
		protected override void InitializeViews ()
		{
			// Localize
			labelChooseImage.StringValue = Resources.TEXT_CHOOSE_IMAGE;
			buttonSelectFile.Title = Resources.BUTTON_TITLE_IMAGE_TRACE_CHOOSE_FILE;
			labelTrimming.StringValue = Resources.TEXT_CROP_SIZE;
			labelWidth.StringValue = Resources.LABEL_WIDTH;
			labelHeight.StringValue = Resources.LABEL_HEIGHT;
			labelOption.StringValue = Resources.LABEL_IMAGE_TRACE_METHOD;
			labelDetailOption.StringValue = Resources.LABEL_IMAGE_TRACE_OPTION;
			labelColorNum.StringValue = Resources.LABEL_IMAGE_TRACE_OPTION_COLOR;
			checkBoxBackground.Title = Resources.LABEL_IMAGE_TRACE_OPTION_BACKGROUND_INCLUDE;
			buttonSelectFile.ToolTip = Resources.TOOLTIP_IMAGE_TRACE_LOCAL_BUTTON;
			numericUpDownColorNum.ToolTip = Resources.TOOLTIP_IMAGE_TRACE_OPTION_COLOR;
			checkBoxBackground.ToolTip = Resources.TOOLTIP_IMAGE_TRACE_OPTION_BACKGROUND_INCLUDE;
			labelEITArea.StringValue = Resources.LABEL_IMAGE_TRACE_EIT_RANGE;
			labelEITOption.StringValue = Resources.LABEL_IMAGE_TRACE_EIT_OPTION;
			labelEITSmoothness.StringValue = Resources.LABEL_IMAGE_TRACE_EIT_SMOOTHNESS;
			checkBoxEITOutsideEdge.Title = Resources.LABEL_IMAGE_TRACE_EIT_OPTION_OUTSIDE_AREA;
			buttonAdd.ToolTip = Resources.TOOLTIP_EIT_INCREASE_PEN;
			buttonReduce.ToolTip = Resources.TOOLTIP_EIT_REDUCE_PEN;
			buttonErase.ToolTip = Resources.TOOLTIP_EIT_CLEAR_LINE;
			buttonDeleteAll.ToolTip = Resources.TOOLTIP_EIT_ALL_CLEAR_LINE;
			buttonVisible.ToolTip = Resources.TOOLTIP_EIT_SHOW_ONLY_PREVIEW;
			popupButtonEITSmoothness.ToolTip = Resources.TOOLTIP_EIT_SMOOTHNESS;
			labelPasteImage.StringValue = Resources.LABEL_IMAGE_TRACE_OPTION_PASTE_IMAGE;
			buttonDeleteAll.WantsLayer = true;
			buttonZoomIn.WantsLayer = true;
			buttonZoomOut.WantsLayer = true;
			buttonZoomIn.ToolTip = Resources.TOOLTIP_IMAGE_TRACE_ZOOM_IN;
			buttonZoomOut.ToolTip = Resources.TOOLTIP_IMAGE_TRACE_ZOOM_OUT;

			// The color is read once here and is not part of the bindings in SetBindings, while
			// the neighbouring checkbox's Enabled state is bound.
			labelPasteImage.TextColor = ViewModel.PasteBackgroundImageEnabled ? NSColor.ControlText : NSColor.DisabledControlText;

			// OK maps to entry 0 of CommonButtonList and Cancel to entry 1, so the list needs at
			// least two entries or the indexing fails. Both buttons go through the same
			// ButtonSelectedCommand, which tells them apart by the entry passed.
			buttonOK.Title = ViewModel.CommonButtonList [0].BaseDialogButtonTitle;
			buttonOK.Activated += (sender, e) => {
				ViewModel.ButtonSelectedCommand.Execute (ViewModel.CommonButtonList [0]);
			};

			buttonCancel.Title = ViewModel.CommonButtonList [1].BaseDialogButtonTitle;
			buttonCancel.Activated += (sender, e) => {
				ViewModel.ButtonSelectedCommand.Execute (ViewModel.CommonButtonList [1]);
			};

			// Items are added in collection order, so a popup index equals an index into
			// SmoothingLevelCollection; SelectedIndexEITSmoothness depends on that.
			popupButtonEITSmoothness.RemoveAllItems();
			foreach (var item in ViewModel.SmoothingLevelCollection)
			{
				var menuItem = new NSMenuItem();
				menuItem.Title = item.DisplayName;
				popupButtonEITSmoothness.Menu.AddItem(menuItem);
			}

			BindingPopupOptions ();
			// The handler is attached before ViewLoadedCommand runs, so loadedAction is already
			// subscribed if the command raises OnViewLoaded straight away.
			ViewModel.ImageTraceCanvasViewModel.OnViewLoaded += loadedAction;
			ViewModel.ImageTraceCanvasViewModel.ViewLoadedCommand.Execute();

			// For update Command Button ImageName
			ViewModel.PropertyChanged += ViewModel_PropertyChanged;
		}

		/// <summary>
		/// Rebuilds the trace-type popup from scratch; RemoveAllItems keeps repeat calls from
		/// stacking duplicate items. Menu order follows TraceTypeCollection, so menu indexes match
		/// TraceTypeSelectedIndex.
		/// </summary>
		private void BindingPopupOptions()
		{
			popupOption.RemoveAllItems ();
			foreach (var item in ViewModel.TraceTypeCollection) {
				var menuItem = new NSMenuItem ();
				// The name is wrapped to a 186-point width measured with bold 13-point type and
				// then set in that bold font.
				var title = new NSMutableAttributedString(CommonUtil.SimpleWordWrap(item.DisplayName, NSFont.BoldSystemFontOfSize(13), 186));
				title.AddAttribute (NSStringAttributeKey.Font, NSFont.BoldSystemFontOfSize(13), new NSRange(0, title.Length));

				// The description is wrapped with the same bold 13-point measurement but drawn in
				// the regular 13-point font.
				var description = new NSMutableAttributedString(CommonUtil.SimpleWordWrap(item.DisplayDescription, NSFont.BoldSystemFontOfSize(13), 186));
				description.AddAttribute (NSStringAttributeKey.Font, NSFont.SystemFontOfSize(13), new NSRange(0, description.Length));

				var lineBreak = new NSMutableAttributedString(Environment.NewLine + Environment.NewLine);
				// The separator is two newlines, and only the second one (range 1,1) gets a
				// 6-point font, which shrinks the gap between name and description.
				lineBreak.AddAttribute (NSStringAttributeKey.Font, NSFont.SystemFontOfSize(6), new NSRange(1, 1));

				title.Append (lineBreak);
				title.Append (description);

				var paragraphStyle = new NSMutableParagraphStyle ();
				paragraphStyle.Alignment = popupOption.Alignment;
				title.AddAttribute (NSStringAttributeKey.ParagraphStyle, paragraphStyle, new NSRange (0, title.Length));

				menuItem.AttributedTitle = title;
				menuItem.Image = NSImage.ImageNamed (item.ImagePath);
				popupOption.Menu.AddItem (menuItem);
			}
			// Marks the current selection after the rebuild; if SelectedTraceType is not in the
			// collection the index is -1.
			popupOption.SelectItem (TraceTypeSelectedIndex);
		}

		/// <summary>
		/// Exported for key-value access. The getter returns -1 when the selected type is missing
		/// from the collection, and the setter throws for an index outside it.
		/// </summary>
		[Export("TraceTypeSelectedIndex")]
		public int TraceTypeSelectedIndex {
			get {
				return ViewModel.TraceTypeCollection.IndexOf (ViewModel.SelectedTraceType);
			}
			set {
				// Focus is taken off the text field before the selection changes and
				// TracingOptionsSelectedCommand runs.
				RemoveFirstResponderFromTextField ();
				ViewModel.SelectedTraceType = ViewModel.TraceTypeCollection [value];
				ViewModel.TracingOptionsSelectedCommand.Execute (null);
			}
		}

		/// <summary>
		/// Mixes string paths and lambda paths. Command buttons get Activated bound to a command
		/// and Enabled bound to that command's Executable flag.
		/// </summary>
		protected override void SetBindings ()
		{
			var set = this.CreateBindingSet<ImageTraceViewController, ImageTraceDialogViewModel>();
			set.Bind (this.labelFileName).For("StringValue").To("ImageFileName");
			set.Bind (this.labelFileName).For("ToolTip").To("ImageFileName");
			set.Bind (this.buttonSelectFile).For ("Enabled").To (vm => vm.FileSelectButtonCommand.Executable);
			set.Bind (this.labelWidthValue).For("StringValue").To(vm => vm.ImageTraceCanvasViewModel.SelectedImageWidthWithUnit);
			set.Bind (this.labelHeightValue).For("StringValue").To(vm => vm.ImageTraceCanvasViewModel.SelectedImageHeightWithUnit);

			set.Bind (this.checkBoxBackground).For ("State").To (vm => vm.ShouldIncludeBackground);
			// Hidden is the inverse of CheckBoxIncludeBackgroundIsEnable, so the checkbox shows
			// only while that flag is true.
			set.Bind (this.checkBoxBackground).For ("Hidden").To (vm => vm.CheckBoxIncludeBackgroundIsEnable).WithConversion (new InvertBoolConverter ());

			set.Bind (buttonDeleteAll).For ("Activated").To("AllClearCommand");
			set.Bind (buttonAdd).For ("Activated").To("AddDrawCommand");
			set.Bind (buttonErase).For ("Activated").To("EraserCommand");
			set.Bind (buttonReduce).For ("Activated").To("DeleteDrawCommand");
			set.Bind (buttonDeleteAll).For ("Enabled").To (vm => vm.AllClearCommand.Executable);
			set.Bind (buttonAdd).For ("Enabled").To (vm => vm.AddDrawCommand.Executable);
			set.Bind (buttonErase).For ("Enabled").To (vm => vm.EraserCommand.Executable);
			set.Bind (buttonReduce).For ("Enabled").To (vm => vm.DeleteDrawCommand.Executable);

			set.Bind (popupButtonEITSmoothness).For ("Enabled").To (vm => vm.TraceOutsideEdgeEnabled);
			set.Bind (checkBoxEITOutsideEdge).For ("Enabled").To (vm => vm.TraceOutsideEdgeEnabled);

			set.Bind (checkBoxEITOutsideEdge).For ("State").To (vm => vm.TraceOutsideEdge);
			set.Bind (buttonZoomIn).For ("Activated").To(vm => vm.ZoomInCommand);
			set.Bind (buttonZoomOut).For ("Activated").To(vm => vm.ZoomOutCommand);

			// The two stack views bind to the same flag, one inverted, so exactly one of them is
			// visible: the EIT stack when IsEitSelected is true, the NIT stack otherwise.
			set.Bind (stackViewEIT).For ("Hidden").To (vm => vm.IsEitSelected).WithConversion (new InvertBoolConverter ());
			set.Bind (stackViewNIT).For ("Hidden").To (vm => vm.IsEitSelected);

			set.Bind (checkBoxPasteImage).For ("State").To (vm => vm.ShouldPasteBackgroundImage);
			set.Bind (checkBoxPasteImage).For ("Enabled").To (vm => vm.PasteBackgroundImageEnabled);

			// Value, MaxValue and MinValue of the color-count control follow SelectedColorCount,
			// ColorCountMaxValue and ColorCountMinValue.
			numericUpDownColorNum.Bind (set)
				.With (v=>v.Value, vm=>vm.SelectedColorCount)
				.With (v=>v.MaxValue, vm=>vm.ColorCountMaxValue)
				.With (v=>v.MinValue, vm=>vm.ColorCountMinValue);

			// None of the bindings declared above take effect until Apply runs.
			set.Apply ();
		}

		/// <summary>
		/// Supplies the single numeric field this screen has; RemoveFirstResponderFromTextField
		/// elsewhere in this class acts on text fields.
		/// </summary>
		protected override IEnumerable<NumericUpDownView> InitializeTextFields ()
		{
			return new NumericUpDownView[] {
				numericUpDownColorNum
			};
		}

		/// <summary>
		/// Runs when the canvas view model raises OnViewLoaded. It builds a manager around
		/// canvasView with a fresh DependencyInjectionService, a 50 by 40 pixel vector and an empty
		/// manager type.
		/// </summary>
		private void loadedAction()
		{
			ViewModel.ImageTraceCanvasViewModel.AddNewManager (new CanvasCreator (canvasView), new DependencyInjectionService () ,
				new UnitVec2 (50, 40, Unit.Pixel), DrawableViewModel.ManagerType.Empty, null);
			// Scaling and Show are queued on the manager's UI context rather than run inline, so
			// they happen after AddNewManager has returned. ImageTraceCanvasManager must be
			// non-null by this point.
			ViewModel.ImageTraceCanvasViewModel.ImageTraceCanvasManager.UIContext.BeginInvoke (()=>{
				CanvasSettingManager.Instance.FitMatScaleToScreen(ViewModel.ImageTraceCanvasViewModel.ImageTraceCanvasManager);
				ViewModel.ImageTraceCanvasViewModel.ImageTraceCanvasManager.CanvasManager.Show ();
			});
		}

		/// <summary>
		/// Reacts to every property name. Each change takes focus off the text field and refreshes
		/// the tool images; only SelectedTraceType also rebuilds the popup menu.
		/// </summary>
		void ViewModel_PropertyChanged (object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			RemoveFirstResponderFromTextField ();
			updateCommandImageName ();
			if (e.PropertyName == "SelectedTraceType") {
				BindingPopupOptions();
			}
		}

		/// <summary>
		/// Hides the base View with a typed cast, which throws if the view is of another type.
		/// </summary>
		public new ImageTraceView View 
		{
			get { return (ImageTraceView)base.View; }
		}


		/// <summary>
		/// Same typed-cast pattern for the view model; the setter stores into the base property
		/// unchanged.
		/// </summary>
		public new ImageTraceDialogViewModel ViewModel
		{
			get { return (ImageTraceDialogViewModel)base.ViewModel; }
			set { base.ViewModel = value; }
		}

		public override string Title
		{
			get
			{
				return Resources.TITLE_IMAGE_TRACE;
			}
		}

		/// <summary>
		/// Undoes the two subscriptions made in InitializeViews, so the view model stops calling
		/// back into this controller after it leaves the screen.
		/// </summary>
		public override void ViewDidDisappear()
		{
			base.ViewDidDisappear();
			ViewModel.ImageTraceCanvasViewModel.OnViewLoaded -= loadedAction;
			ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
		}

		#region Command Button

		/// <summary>
		/// Image getters read the current name on every access. Observers see a new image only
		/// because updateCommandImageName raises change notifications around each swap.
		/// </summary>
		[Export("ReduceImage")]
		public NSImage ReduceImage
		{
			get { return NSImage.ImageNamed(_reduceImageName); }
		}

		[Export("AddImage")]
		public NSImage AddImage
		{
			get { return NSImage.ImageNamed(_addImageName); }
		}

		[Export("EraserImage")]
		public NSImage EraserImage
		{
			get { return NSImage.ImageNamed(_eraseImageName); }
		}

		/// <summary>
		/// Brackets every name change with WillChangeValue and DidChangeValue so bound buttons
		/// re-read the images. For example, with DeleteDrawChecked true, ReduceImage resolves
		/// "ic_stroke_reduce_clicked". IsSelectVisible is notified too, though its value comes
		/// straight from VisibleChecked.
		/// </summary>
		private void updateCommandImageName()
		{
			this.WillChangeValue("ReduceImage");
			this.WillChangeValue("AddImage");
			this.WillChangeValue("EraserImage");
			this.WillChangeValue("IsSelectVisible");

			_reduceImageName = ViewModel.DeleteDrawChecked ? "ic_stroke_reduce_clicked" : "ic_stroke_reduce";
			_addImageName = ViewModel.AddDrawChecked ? "ic_stroke_increase_clicked" : "ic_stroke_increase";
			_eraseImageName = ViewModel.EraserChecked ? "ic_stroke_erase_clicked" : "ic_stroke_erase";

			this.DidChangeValue("ReduceImage");
			this.DidChangeValue("AddImage");
			this.DidChangeValue("EraserImage");
			this.DidChangeValue("IsSelectVisible");
		}

		/// <summary>
		/// Runs the view-model command, then sets exactly one of the three checked flags. Reduce,
		/// Add and Eraser therefore stay mutually exclusive, and updateCommandImageName later maps
		/// the flags to images.
		/// </summary>
		[Export("ReduceCommand")]
		public void ReduceCommand()
		{
			ViewModel.DeleteDrawCommand.Execute(null);
			ViewModel.AddDrawChecked = false;
			ViewModel.DeleteDrawChecked = true;
			ViewModel.EraserChecked = false;
		}

		/// <summary>
		/// Same pattern as ReduceCommand, with only AddDrawChecked left true.
		/// </summary>
		[Export("AddCommand")]
		public void AddCommand()
		{
			ViewModel.AddDrawCommand.Execute(null);
			ViewModel.AddDrawChecked = true;
			ViewModel.DeleteDrawChecked = false;
			ViewModel.EraserChecked = false;
		}

		/// <summary>
		/// Same pattern, with only EraserChecked left true; the view model's EraserCommand is also
		/// bound to buttonErase in SetBindings.
		/// </summary>
		[Export("EraserCommand")]
		public void EraserCommand()
		{
			ViewModel.EraserCommand.Execute(null);
			ViewModel.AddDrawChecked = false;
			ViewModel.DeleteDrawChecked = false;
			ViewModel.EraserChecked = true;
		}

		/// <summary>
		/// Pass-through to VisibleChecked, exported so a control can bind to it by key.
		/// </summary>
		[Export("IsSelectVisible")]
		public bool IsSelectVisible
		{
			get { return ViewModel.VisibleChecked; }
			set
			{
				ViewModel.VisibleChecked = value;
			}
		}

		/// <summary>
		/// Converts between popup index and SmoothingLevelCollection entries. The getter yields -1
		/// for an unknown level, and the setter throws for an index outside the collection.
		/// </summary>
		[Export("SelectedIndexEITSmoothness")]
		public int SelectedIndexEITSmoothness
		{
			get
			{
				return ViewModel.SmoothingLevelCollection.IndexOf(ViewModel.SelectedSmoothingLevel);
			}
			set {
				ViewModel.SelectedSmoothingLevel = ViewModel.SmoothingLevelCollection[value];
			}
		}

		#endregion

		/// <summary>
		/// Outlets are filled from the nib when it loads, and each one is released in
		/// ReleaseDesignerOutlets.
		/// </summary>
		[Outlet]
		NSButton buttonAdd { get; set; }

		[Outlet]
		NSButton buttonCancel { get; set; }

		[Outlet]
		NSButton buttonDeleteAll { get; set; }

		[Outlet]
		NSButton buttonErase { get; set; }

		[Outlet]
		NSButton buttonOK { get; set; }

		[Outlet]
		NSButton buttonReduce { get; set; }

		[Outlet]
		NSButton buttonSelectFile { get; set; }

		[Outlet]
		NSButton buttonVisible { get; set; }

		[Outlet]
		NSButton buttonZoomIn { get; set; }

		[Outlet]
		NSButton buttonZoomOut { get; set; }

		[Outlet]
		NSView canvasView { get; set; }

		[Outlet]
		NSButton checkBoxBackground { get; set; }

		[Outlet]
		NSButton checkBoxEITOutsideEdge { get; set; }

		[Outlet]
		NSButton checkBoxPasteImage { get; set; }

		[Outlet]
		NSTextField labelChooseImage { get; set; }

		[Outlet]
		NSTextField labelColorNum { get; set; }

		[Outlet]
		NSTextField labelDetailOption { get; set; }

		[Outlet]
		NSTextField labelEITArea { get; set; }

		[Outlet]
		NSTextField labelEITOption { get; set; }

		[Outlet]
		NSTextField labelEITSmoothness { get; set; }

		[Outlet]
		NSTextField labelFileName { get; set; }

		[Outlet]
		NSTextField labelHeight { get; set; }

		[Outlet]
		NSTextField labelHeightValue { get; set; }

		[Outlet]
		NSTextField labelOption { get; set; }

		[Outlet]
		NSTextField labelPasteImage { get; set; }

		[Outlet]
		NSTextField labelTrimming { get; set; }

		[Outlet]
		NSTextField labelWidth { get; set; }

		[Outlet]
		NSTextField labelWidthValue { get; set; }

		[Outlet]
		NumericUpDownView numericUpDownColorNum { get; set; }

		[Outlet]
		NSPopUpButton popupButtonEITSmoothness { get; set; }

		[Outlet]
		NSPopUpButton popupOption { get; set; }

		[Outlet]
		NSStackView stackViewEIT { get; set; }

		[Outlet]
		NSStackView stackViewNIT { get; set; }

		/// <summary>
		/// Takes focus off the text field, then runs FileSelectButtonCommand through
		/// InvokeOnMainThread.
		/// </summary>
		[Action("OnClickFileSelect:")]
		void OnClickFileSelect (NSObject sender)
		{
			RemoveFirstResponderFromTextField ();
			InvokeOnMainThread (() => {
				ViewModel.FileSelectButtonCommand.Execute (null);	
			});
		}

		/// <summary>
		/// Disposes each outlet and sets it to null. The null checks let this run when an outlet
		/// was never connected or was already released.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (buttonAdd != null) {
				buttonAdd.Dispose ();
				buttonAdd = null;
			}
			if (buttonCancel != null) {
				buttonCancel.Dispose ();
				buttonCancel = null;
			}
			if (buttonDeleteAll != null) {
				buttonDeleteAll.Dispose ();
				buttonDeleteAll = null;
			}
			if (buttonErase != null) {
				buttonErase.Dispose ();
				buttonErase = null;
			}
			if (buttonOK != null) {
				buttonOK.Dispose ();
				buttonOK = null;
			}
			if (buttonReduce != null) {
				buttonReduce.Dispose ();
				buttonReduce = null;
			}
			if (buttonSelectFile != null) {
				buttonSelectFile.Dispose ();
				buttonSelectFile = null;
			}
			if (buttonVisible != null) {
				buttonVisible.Dispose ();
				buttonVisible = null;
			}
			if (buttonZoomIn != null) {
				buttonZoomIn.Dispose ();
				buttonZoomIn = null;
			}
			if (buttonZoomOut != null) {
				buttonZoomOut.Dispose ();
				buttonZoomOut = null;
			}
			if (canvasView != null) {
				canvasView.Dispose ();
				canvasView = null;
			}
			if (checkBoxBackground != null) {
				checkBoxBackground.Dispose ();
				checkBoxBackground = null;
			}
			if (checkBoxEITOutsideEdge != null) {
				checkBoxEITOutsideEdge.Dispose ();
				checkBoxEITOutsideEdge = null;
			}
			if (checkBoxPasteImage != null) {
				checkBoxPasteImage.Dispose ();
				checkBoxPasteImage = null;
			}
			if (labelChooseImage != null) {
				labelChooseImage.Dispose ();
				labelChooseImage = null;
			}
			if (labelColorNum != null) {
				labelColorNum.Dispose ();
				labelColorNum = null;
			}
			if (labelDetailOption != null) {
				labelDetailOption.Dispose ();
				labelDetailOption = null;
			}
			if (labelEITArea != null) {
				labelEITArea.Dispose ();
				labelEITArea = null;
			}
			if (labelEITOption != null) {
				labelEITOption.Dispose ();
				labelEITOption = null;
			}
			if (labelEITSmoothness != null) {
				labelEITSmoothness.Dispose ();
				labelEITSmoothness = null;
			}
			if (labelFileName != null) {
				labelFileName.Dispose ();
				labelFileName = null;
			}
			if (labelHeight != null) {
				labelHeight.Dispose ();
				labelHeight = null;
			}
			if (labelHeightValue != null) {
				labelHeightValue.Dispose ();
				labelHeightValue = null;
			}
			if (labelOption != null) {
				labelOption.Dispose ();
				labelOption = null;
			}
			if (labelPasteImage != null) {
				labelPasteImage.Dispose ();
				labelPasteImage = null;
			}
			if (labelTrimming != null) {
				labelTrimming.Dispose ();
				labelTrimming = null;
			}
			if (labelWidth != null) {
				labelWidth.Dispose ();
				labelWidth = null;
			}
			if (labelWidthValue != null) {
				labelWidthValue.Dispose ();
				labelWidthValue = null;
			}
			if (numericUpDownColorNum != null) {
				numericUpDownColorNum.Dispose ();
				numericUpDownColorNum = null;
			}
			if (popupButtonEITSmoothness != null) {
				popupButtonEITSmoothness.Dispose ();
				popupButtonEITSmoothness = null;
			}
			if (popupOption != null) {
				popupOption.Dispose ();
				popupOption = null;
			}
			if (stackViewEIT != null) {
				stackViewEIT.Dispose ();
				stackViewEIT = null;
			}
			if (stackViewNIT != null) {
				stackViewNIT.Dispose ();
				stackViewNIT = null;
			}
		}
	}
}

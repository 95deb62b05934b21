/*
 * Controls the sticker dialog, which is loaded from the StickerView nib, and connects its controls
 * to a StickerDialogViewModel. InitializeViews hands the canvas view to the canvas view model and
 * wires the Cancel and OK buttons. SetBindings fills the size popup and binds the width and height
 * inputs through MvvmCross. While the view is visible, local key monitors forward key events to
 * the view model unless a text view is editing or another window is modal. Exported properties
 * give nib bindings the selection, the enable state and localized labels, with KVO notices raised
 * by hand when the view model changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AppKit;
using CraftNative.Core.Interfaces.NativeServices;
using CraftNative.Core.ViewModels;
using CraftNative.Core.ViewModels.Sticker;
using CraftNative.Mac.Utils;
using CraftNative.Mac.Views.Base;
using CraftNative.Mac.Views.CustomControl;
using CraftNative.Resources.Strings;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform;
using ScanCanvas.Structures;

namespace CraftNative.Mac.Views.Sticker
{
    using Resources = CraftNative.Resources.Strings.Resources;
    /// <summary>
    /// ステッカー
    /// </summary>
    [Register("StickerViewController")]
    public class StickerViewController : ViewControllerBase
    {
        #region DesignerOutlets

        [Outlet]
        NSButton buttonCancel { get; set; }

        [Outlet]
        NSButton buttonExportPDF { get; set; }

        [Outlet]
        NSView canvasView { get; set; }

        [Outlet]
        NumericUpDownView numericUpDownHeight { get; set; }

        [Outlet]
        NumericUpDownView numericUpDownWidth { get; set; }

        [Outlet]
        NSPopUpButton popupStickerSize { get; set; }

        /// <summary>
        /// Tokens returned by AddLocalMonitorForEventsMatchingMask, kept so ViewWillDisappear can
        /// remove the same monitors.
        /// </summary>
        private NSObject keyDownObj;

        private NSObject keyUpObj;

        /// <summary>
        /// Disposes each outlet that is set and clears its field, so a second call skips it.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (buttonCancel != null)
            {
                buttonCancel.Dispose();
                buttonCancel = null;
            }

            if (buttonExportPDF != null)
            {
                buttonExportPDF.Dispose();
                buttonExportPDF = null;
            }

            if (canvasView != null)
            {
                canvasView.Dispose();
                canvasView = null;
            }

            if (numericUpDownHeight != null)
            {
                numericUpDownHeight.Dispose();
                numericUpDownHeight = null;
            }

            if (numericUpDownWidth != null)
            {
                numericUpDownWidth.Dispose();
                numericUpDownWidth = null;
            }

            if (popupStickerSize != null)
            {
                popupStickerSize.Dispose();
                popupStickerSize = null;
            }
        }

        #endregion DesignerOutlets

        #region Constructors

        public StickerViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public StickerViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        //NibFileを使用しているので、この定数は引数なしコンストラクタの時に使用する
        private const string nibName = "StickerView";

        /// <summary>
        /// Used when the controller is created in code; the nib name supplies the layout that the
        /// outlets come from.
        /// </summary>
        public StickerViewController() : base(nibName, NSBundle.MainBundle)
        {
            Initialize();
        }

        void Initialize()
        {
        }

        #endregion Constructors

        #region Methods

        protected override void InitializeViews()
        {
            // The handler is attached before ViewLoadedCommand runs, so the canvas view can create
            // its manager when the view model reports that the view has loaded.
            ViewModel.StickerCanvasViewModel.OnViewLoaded += () => ((StickerCanvasView)(canvasView)).CreateManager(ViewModel.StickerCanvasViewModel);
            ViewModel.StickerCanvasViewModel.ViewLoadedCommand.Execute();

            #region タイトル

            // Titles and commands come from CommonButtonList indexed by button role, so the list
            // order must match CommonDialogButtonRole.
            buttonCancel.Title = ViewModel.CommonButtonList[(int)CommonDialogButtonRole.Cancel].BaseDialogButtonTitle;
            buttonExportPDF.Title = ViewModel.CommonButtonList[(int)CommonDialogButtonRole.OK].BaseDialogButtonTitle;

            #endregion

            #region クリックイベント

            buttonCancel.Activated += (sender, e) => ViewModel.ButtonSelectedCommand.Execute(ViewModel.CommonButtonList[(int)CommonDialogButtonRole.Cancel]);
            buttonExportPDF.Activated += (sender, e) =>
            {
                // Order matters here: ApplyEditingValues completes before the OK button's command
                // executes on the main thread.
                ApplyEditingValues();
                this.InvokeOnMainThread(() => ViewModel.ButtonSelectedCommand.Execute(ViewModel.CommonButtonList[(int)CommonDialogButtonRole.OK]));
            };

            #endregion
        }

        protected override void SetBindings()
        {
            // ステッカーサイズ
            popupStickerSize.RemoveAllItems();

            // Popup items are the non-null display names from PageSizeCollection, in collection
            // order.
            popupStickerSize.AddItems(ViewModel.PageSizeCollection.Select(i => i.DisplayName).Where(i => i != null).ToArray());
            // Raising the KVO notice lets observers of PageSizeSelectedIndex reread it before the
            // popup selection is set directly.
            selectStickerSize();
            popupStickerSize.SelectItem(PageSizeSelectedIndex);

            // Each property change on the view model re-raises the KVO notices for the exported
            // enable and aspect-ratio properties.
            ViewModel.PropertyChanged += PropertyChanged;

            // サイズ
            var set = this.CreateBindingSet<StickerViewController, StickerDialogViewModel>();
            // Width and height share limits, step, unit, decimals and enable state; only Value
            // differs, bound to StretchX and StretchY respectively.
            numericUpDownWidth.Bind(set).With(v => v.Value, _vm => _vm.StretchX).With(v => v.MaxValue, _vm => _vm.DispSizeMaxValue).With(v => v.MinValue, _vm => _vm.DispSizeMinValue).With(v => v.Step, _vm => _vm.Step).With(v => v.Unit, _vm => _vm.Unit).With(v => v.Decimal, _vm => _vm.Decimal).With(v => v.Enabled, _vm => _vm.ShouldEnableForCommon);
            numericUpDownWidth.ToolTip = ToolTipSizeWidth;
            numericUpDownWidth.Controller.ShouldUpdateOnLostFocus = ViewModel.ShouldUpdateValueOnLostFocusStretch;

            numericUpDownHeight.Bind(set).With(v => v.Value, _vm => _vm.StretchY).With(v => v.MaxValue, _vm => _vm.DispSizeMaxValue).With(v => v.MinValue, _vm => _vm.DispSizeMinValue).With(v => v.Step, _vm => _vm.Step).With(v => v.Unit, _vm => _vm.Unit).With(v => v.Decimal, _vm => _vm.Decimal).With(v => v.Enabled, _vm => _vm.ShouldEnableForCommon);
            numericUpDownHeight.ToolTip = ToolTipSizeHeight;
            numericUpDownHeight.Controller.ShouldUpdateOnLostFocus = ViewModel.ShouldUpdateValueOnLostFocusStretch;

            // Bindings described in the set take effect only once Apply runs.
            set.Apply();
        }

        /// <summary>
        /// テキストフィールド一覧を取得
        /// </summary>
        protected override IEnumerable<NumericUpDownView> InitializeTextFields()
        {
            // Both numeric inputs are handed to the base class as this dialog's text fields.
            return new[] { numericUpDownWidth, numericUpDownHeight };
        }

        /// <summary>
        /// Sends a will/did change pair with no actual value change, so observers of
        /// PageSizeSelectedIndex reread it from the view model.
        /// </summary>
        public void selectStickerSize()
        {
            this.WillChangeValue("PageSizeSelectedIndex");
            this.DidChangeValue("PageSizeSelectedIndex");
        }

        #endregion Methods

        #region  Properties

        public new StickerView View
        {
            get { return (StickerView)base.View; }
        }

        public new StickerDialogViewModel ViewModel
        {
            get { return (StickerDialogViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }

        #region ダイアログ

        public override string Title
        {
            get { return Resources.TITLE_STICKER; }
        }

        public override void ViewWillAppear()
        {
            base.ViewWillAppear();
            ViewModel.StickerCanvasViewModel.Manager.CanvasManager.Hide();
            ViewModel.StickerCanvasViewModel.Manager.CanvasManager.Show();

            // Local monitors see this application's key events before they are dispatched; they
            // stay active until ViewWillDisappear removes them.
            keyDownObj = NSEvent.AddLocalMonitorForEventsMatchingMask(NSEventMask.KeyDown, localKeyDown);
            keyUpObj = NSEvent.AddLocalMonitorForEventsMatchingMask(NSEventMask.KeyUp, localKeyUp);
            // Calling the handler directly refreshes the bound enable and aspect-ratio state each
            // time the view appears.
            PropertyChanged(null, null);
        }

        public override void ViewWillDisappear()
        {
            // Removes the two monitors added in ViewWillAppear, so key events stop reaching the
            // view model once the view disappears.
            NSEvent.RemoveMonitor(keyDownObj);
            NSEvent.RemoveMonitor(keyUpObj);
            base.ViewWillDisappear();
        }

        /// <summary>
        /// Ignores sender and arguments, so any property change, or a direct call with nulls,
        /// re-raises both KVO notices.
        /// </summary>
        private void PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.WillChangeValue("EnableForCommon");
            this.DidChangeValue("EnableForCommon");

            this.WillChangeValue("IsMaintainAspectRatio");
            this.DidChangeValue("IsMaintainAspectRatio");

            RemoveFirstResponderFromTextField();
        }

        #endregion

        #region

        /// <summary>
        /// Exported so the nib can call it as an action; it runs the view model's AddCommand.
        /// </summary>
        [Export("AddSticker")]
        public void AddSticker()
        {
            ViewModel.AddCommand.Execute();
        }

        [Export("AddImage")]
        public void AddImage()
        {
            ViewModel.AddImageCommand.Execute();
        }

        #endregion

        #region キー入力関連

        /// <summary>
        /// When the event is handled, returns null so AppKit drops it; otherwise the event passes
        /// on unchanged.
        /// </summary>
        private NSEvent localKeyDown(NSEvent theEvent)
        {
            if (!shouldIgnoreKeyEvent())
            {
                ViewModel.ViewPreviewKeyDownHandler(this, createKeyEventArgs(theEvent, true));
                return null;
            }

            return theEvent;
        }

        private NSEvent localKeyUp(NSEvent theEvent)
        {
            if (!shouldIgnoreKeyEvent())
            {
                ViewModel.ViewPreviewKeyUpHandler(this, createKeyEventArgs(theEvent, false));
                return null;
            }

            return theEvent;
        }

        /// <summary>
        /// Maps the AppKit key code to an SCKey and reports down or up as two opposite flags, plus
        /// Shift, Command and Option taken from the modifier mask.
        /// </summary>
        private SCKeyEventArgs createKeyEventArgs(NSEvent theEvent, bool isDown)
        {
            var modifierKey = theEvent.ModifierFlags;
            return new SCKeyEventArgs(
                KeyCodeConverter.ToSCKey(theEvent.KeyCode),
                isDown,
                !isDown,
                (modifierKey & NSEventModifierMask.ShiftKeyMask) != 0,
                (modifierKey & NSEventModifierMask.CommandKeyMask) != 0,
                (modifierKey & NSEventModifierMask.AlternateKeyMask) != 0
            );
        }

        private bool shouldIgnoreKeyEvent()
        {
            // Keys are left to normal handling while a text view is first responder, or when this
            // view's window is not the modal one.
            return (View.Window.FirstResponder is NSTextView) || (NSApplication.SharedApplication.ModalWindow != View.Window);
        }

        #endregion

        #endregion  Properties

        #region Export for Binding

        [Export("PageSizeSelectedIndex")]
        public int PageSizeSelectedIndex
        {
            get
            {
                // Index of the selected size in PageSizeCollection; IndexOf gives -1 when the
                // selection is not in the list.
                return ViewModel.PageSizeCollection.IndexOf(ViewModel.SelectedPageSize);
            }
            set
            {
                // Converts a popup index back to the size at that position in PageSizeCollection.
                ViewModel.SelectedPageSize = ViewModel.PageSizeCollection[value];
            }
        }

        [Export("EnableForCommon")]
        public bool EnableForCommon
        {
            get { return ViewModel.ShouldEnableForCommon; }
        }

        [Export("IsMaintainAspectRatio")]
        public bool IsMaintainAspectRatio
        {
            // The setter wraps the view model update in KVO notices so that bound controls
            // refresh.
            get { return ViewModel.KeepAspectRatio; }

            set
            {
                this.WillChangeValue("IsMaintainAspectRatio");
                ViewModel.KeepAspectRatio = value;
                this.DidChangeValue("IsMaintainAspectRatio");
            }
        }

        [Export("LabelStepDescription")]
        public string LabelStepDescription
        {
            get { return ViewModel.StepDescription; }
        }

        [Export("LabelDocument")]
        public string LabelDocument
        {
            // Label and tooltip texts are read from localized resources on each get.
            get { return Resources.LABEL_DOCUMENT; }
        }

        [Export("LabelDocumentSize")]
        public string LabelDocumentSize
        {
            get { return Resources.LABEL_DOCUMENT_SIZE; }
        }

        [Export("LabelStickerSize")]
        public string LabelStickerSize
        {
            get { return Resources.LABEL_STICKER_SIZE; }
        }

        [Export("LabelWidth")]
        public string LabelWidth
        {
            get { return Resources.LABEL_WIDTH; }
        }

        [Export("LabelHeight")]
        public string LabelHeight
        {
            get { return Resources.LABEL_HEIGHT; }
        }

        [Export("ToolTipSizeWidth")]
        public string ToolTipSizeWidth
        {
            get { return Resources.TOOLTIP_SIZE_WIDTH; }
        }

        [Export("ToolTipSizeHeight")]
        public string ToolTipSizeHeight
        {
            get { return Resources.TOOLTIP_SIZE_HEIGHT; }
        }

        [Export("LabelMaintainAspectRatio")]
        public string LabelMaintainAspectRatio
        {
            get { return Resources.CHECKBOX_STRETCH_ASPECT_RATIO; }
        }

        [Export("ToolTipMaintainAspectRatio")]
        public string ToolTipMaintainAspectRatio
        {
            get { return Resources.TOOLTIP_MAINTAIN_ASPECT_RATIO; }
        }

        [Export("ButtonTitleAddSticker")]
        public NSString ButtonTitleAddSticker
        {
            // Button titles are wrapped by CommonUtil.SimpleWordWrap using a 13-point system font
            // and the limit 240.
            get { return CommonUtil.SimpleWordWrap(Resources.BUTTON_TITLE_ADD_STICKER, NSFont.SystemFontOfSize(13), 240); }
        }

        [Export("ButtonTitleAddImage")]
        public NSString ButtonTitleAddImage
        {
            get { return CommonUtil.SimpleWordWrap(Resources.BUTTON_TITLE_ADD_IMAGE_FOR_STICKER, NSFont.SystemFontOfSize(13), 240); }
        }

        [Export("LabelStickerNotesTitle")]
        public string LabelStickerNotesTitle
        {
            get { return Resources.LABEL_STICKER_NOTES_TITLE; }
        }

        [Export("LabelStickerNotes1")]
        public string LabelStickerNotes1
        {
            get { return Resources.LABEL_STICKER_NOTES1; }
        }

        [Export("LabelStickerNotes2")]
        public string LabelStickerNotes2
        {
            get { return Resources.LABEL_STICKER_NOTES2; }
        }

        #endregion Export for Binding
    }
}

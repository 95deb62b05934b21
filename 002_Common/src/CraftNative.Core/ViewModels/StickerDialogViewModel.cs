/*
 * Runs the sticker dialog around a StickerCanvasViewModel whose Manager exists only after the view
 * has loaded the canvas, so most members reach the canvas through the Manager property when they
 * run. Once that manager is set up, canvas messages 100 and 101 refresh the size fields and the
 * Add button's state, and each resize made here does the same refresh. The page size chosen in
 * SelectedPageSize also moves the largest size a sticker may take. Keys from the view go first to
 * the behaviours registered in the constructor, else to the active tool. The Export PDF button
 * writes the sheet, then closes the dialog.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BCL.Core.DisplayObject;
using CraftNative.Core.DisplayObjects;
using CraftNative.Core.Models;
using CraftNative.Core.Services;
using CraftNative.Core.Utils;
using CraftNative.Core.ViewModels.Sticker;
using MvvmCross.Platform;
using ScanCanvas;
using ScanCanvas.Structures;
using ScanCanvas.Tool;

namespace CraftNative.Core.ViewModels
{
    using Resources = CraftNative.Resources.Strings.Resources;

    // Printable stickers: images placed and sized on a sheet, exported as a PDF with print marks to print and then cut.
    public class StickerDialogViewModel : BaseDialogViewModel, IKeyCapturableViewModel
    {
        // The shortest side a sticker may have, in the engine's unit (10 mm).
        const double StickerSizeMinSC = 1000;

        readonly IBaseDialogService service;
        readonly List<BaseDialogButton> buttons;
        readonly KeyBehaviorManager keyBehaviorManager = new KeyBehaviorManager();
        bool keepAspectRatio = true;

        public StickerDialogViewModel(IBaseDialogService service)
        {
            this.service = service;
            StickerCanvasViewModel = new StickerCanvasViewModel();
            // Subscribed before any manager exists. The lambda reads Manager only when the event
            // fires, and AddNewManager has set it by then.
            StickerCanvasViewModel.OnManagerInitialized += () => Manager.MessageCenter.AddReceiver(message => RaiseSelectionChanged(), new[] { 100, 101 });
            // Only these five sizes are offered. The sheet starts at A4, which is in this list, so
            // SelectedPageSize finds a display object from the start.
            PageSizeCollection = new CanvasAreaTypeDisplayObjectCreator<CanvasAreaType>().CreatePropertyObservableCollection(new[]
            {
                CanvasAreaType.A4, CanvasAreaType.PostCard, CanvasAreaType.Letter, CanvasAreaType.Inch12, CanvasAreaType.Inch24,
            });
            // Export PDF closes the dialog only after a successful save (see ExportPDF), while
            // Cancel dismisses at once.
            buttons = new List<BaseDialogButton>
            {
                new BaseDialogButton(Resources.FILE_MENU_EXPORT_PDF, ExportPDF, BaseDialogButton.BaseDialogButtonStyleKind.Positive),
                new BaseDialogButton(Resources.BUTTON_TITLE_CANCEL, service.Dismiss),
            };
            // Each key maps to one action that reads Manager at press time. The arrows move the
            // selection one BaseUnit step, with y growing downward, so Up is -1.
            keyBehaviorManager.AddBehavior(SCKey.Delete, action: () => Manager.SCObjectImpl.Delete());
            keyBehaviorManager.AddBehavior(SCKey.Backspace, action: () => Manager.SCObjectImpl.Delete());
            keyBehaviorManager.AddBehavior(SCKey.Arrow_Left, action: () => Manager.SCObjectImpl.MoveBy(-1, 0, CanvasViewModel.BaseUnit));
            keyBehaviorManager.AddBehavior(SCKey.Arrow_Right, action: () => Manager.SCObjectImpl.MoveBy(1, 0, CanvasViewModel.BaseUnit));
            keyBehaviorManager.AddBehavior(SCKey.Arrow_Up, action: () => Manager.SCObjectImpl.MoveBy(0, -1, CanvasViewModel.BaseUnit));
            keyBehaviorManager.AddBehavior(SCKey.Arrow_Down, action: () => Manager.SCObjectImpl.MoveBy(0, 1, CanvasViewModel.BaseUnit));
            keyBehaviorManager.AddBehavior(SCKey.Space, action: () => Manager.ToolManager.ChangeTool<ToolMove>());
        }

        public StickerCanvasViewModel StickerCanvasViewModel { get; }

        Manager Manager => StickerCanvasViewModel.Manager;

        public override List<BaseDialogButton> CommonButtonList => buttons;

        public string StepDescription => Resources.LABEL_STICKER_STEP_DESCRIPTION;

        #region Sheet

        public ObservableCollection<PropertyDisplayObject<CanvasAreaType>> PageSizeCollection { get; }

        public PropertyDisplayObject<CanvasAreaType> SelectedPageSize
        {
            // GetDisplayObject gives null for a page size missing from PageSizeCollection.
            get { return PageSizeCollection.GetDisplayObject(StickerCanvasViewModel.PageSize); }
            set
            {
                // A null selection from the list is ignored, so the page size stays as it was.
                if (value == null) return;
                // Setting PageSize re-applies the canvas type once a manager exists.
                // DispSizeMaxValue depends on the page, so it is raised as well.
                StickerCanvasViewModel.PageSize = value.ModelValue;
                RaisePropertyChanged(() => SelectedPageSize);
                RaisePropertyChanged(() => DispSizeMaxValue);
            }
        }

        PropertyBindableCommand addImageCommand;
        public PropertyBindableCommand AddImageCommand
        {
            get
            {
                return addImageCommand ?? (addImageCommand = new PropertyBindableCommand(() =>
                {
                    var path = Mvx.Resolve<IFileDialogService>().ShowOpenDialog(FileType.Png, FileType.Jpeg, FileType.Bmp);
                    // A cancelled file dialog gives null and nothing happens; only a failed load
                    // shows E11008.
                    if (path != null && !ImportManager.Instance.LoadFile(Manager, path))
                    {
                        CDI.Resolve<IMessageDialogService>().ShowError(ErrorCode.E11008);
                    }
                }));
            }
        }

        // Another of the selected stickers on the sheet.
        PropertyBindableCommand addCommand;
        public PropertyBindableCommand AddCommand
        {
            // Duplicates the current selection. It is enabled only while something is selected,
            // and RaiseSelectionChanged re-evaluates that.
            get { return addCommand ?? (addCommand = new PropertyBindableCommand(() => Manager.SCObjectImpl.Duplicate(), () => ShouldEnableForCommon)); }
        }

        #endregion

        #region Size of the selected stickers

        /// <summary>
        /// False both before the manager exists and while nothing is selected, because the == true
        /// turns a missing manager's null into false.
        /// </summary>
        public bool ShouldEnableForCommon => Manager?.SelectionImpl.HasSelection == true;

        // A size typed is taken when the field is left, if it is within the sizes a sticker may have.
        public System.Func<double, bool> ShouldUpdateValueOnLostFocusStretch => value => DispSizeMinValue <= value && value <= DispSizeMaxValue;

        public bool KeepAspectRatio
        {
            get { return keepAspectRatio; }
            set
            {
                keepAspectRatio = value;
                RaisePropertyChanged(() => KeepAspectRatio);
            }
        }

        public double? StretchX
        {
            // The selection bounds' width, converted from engine units to the display unit. Null
            // leaves the field empty while nothing is selected.
            get { return ShouldEnableForCommon ? UnitManager.Instance.ConvertUnitFromSC(Manager.SelectionImpl.Bounds.Width) : (double?)null; }
            set { Resize(value, true); }
        }

        public double? StretchY
        {
            get { return ShouldEnableForCommon ? UnitManager.Instance.ConvertUnitFromSC(Manager.SelectionImpl.Bounds.Height) : (double?)null; }
            set { Resize(value, false); }
        }

        public double DispSizeMinValue => UnitManager.Instance.ConvertUnitFromSC(StickerSizeMinSC);

        public double DispSizeMaxValue
        {
            get
            {
                // The limit is the shorter side of the page in portrait. For example, a mat of W
                // 300 and H 200 gives 200 before conversion.
                var size = ScanCanvas.Canvas.CanvasManager.DefaultSize(CanvasAreaSizeManager.Instance.ConvertToCanvasMatType(StickerCanvasViewModel.PageSize, CanvasAreaDirection.Portrait));
                return UnitManager.Instance.ConvertUnitFromSC(System.Math.Min(size.W, size.H));
            }
        }

        public double Step => UnitManager.Instance.Step;

        public string Unit => UnitManager.Instance.DisplayString;

        public double Decimal => UnitManager.Instance.Decimal;

        // A size out of range is brought into it; with the aspect ratio kept the other side follows.
        void Resize(double? value, bool isWidth)
        {
            // An emptied field or an empty selection does nothing, which also keeps StretchX and
            // StretchY non-null below.
            if (!value.HasValue || !ShouldEnableForCommon) return;
            var size = ValidationManager.ValidateRange(value.Value, DispSizeMaxValue, DispSizeMinValue);
            // Only the typed side is brought into range, and the other side is scaled by the same
            // ratio. For example, with width 50, height 20 and a new width of 100, the ratio is 2.
            // The height then becomes 40 with KeepAspectRatio on, and stays 20 with it off.
            var width = StretchX.Value;
            var height = StretchY.Value;
            var ratio = size / (isWidth ? width : height);
            Manager.SCObjectImpl.Resize(
                isWidth ? size : KeepAspectRatio ? width * ratio : width,
                isWidth ? (KeepAspectRatio ? height * ratio : height) : size,
                CanvasViewModel.BaseUnit);
            // The fields show the new bounds at once, without waiting for a canvas message.
            RaiseSelectionChanged();
        }

        void RaiseSelectionChanged()
        {
            RaisePropertyChanged(() => StretchX);
            RaisePropertyChanged(() => StretchY);
            RaisePropertyChanged(() => ShouldEnableForCommon);
            // Keeps the Add button's enabled state in step with the selection.
            AddCommand.RaiseCanExecuteChanged();
        }

        #endregion

        public void ViewPreviewKeyDownHandler(object sender, SCKeyEventArgs e)
        {
            // A key with a registered behaviour runs only that action, and the tool never sees it.
            // Any other key goes to the current tool.
            var behavior = keyBehaviorManager.GetKeyBehavior(e);
            if (behavior != null)
            {
                behavior.Action();
            }
            else
            {
                Manager.ToolManager.KeyDown(e);
            }
        }

        // Space held down pans the sheet; letting it go selects again.
        public void ViewPreviewKeyUpHandler(object sender, SCKeyEventArgs e)
        {
            if (e.Key == SCKey.Space)
            {
                Manager.ToolManager.ChangeTool<ToolSelect>();
            }
        }

        // The sheet's PDF, with the sticker licence only; an empty sheet has nothing to print.
        void ExportPDF()
        {
            // Without the sticker activation the button does nothing and shows no message.
            if (!CanvasAccessUtil.ActivatedSticker) return;
            // Only visible free forms count as something to print.
            if (!Manager.GetAllObjects<IFreeForm>().Any(f => f.Visible))
            {
                CDI.Resolve<IMessageDialogService>().ShowError(ErrorCode.E10003);
                return;
            }
            Manager.ClearSelection();
            // SelectAndSaveFile is given the sticker title and a writer for the chosen path. The
            // dialog closes only when it returns true.
            if (PDFManager.Instance.SelectAndSaveFile(Resources.TITLE_STICKER, path => PDFManager.Instance.Write(Manager, PDFExportMode.WorkImage, path)))
            {
                service.Dismiss();
            }
        }
    }
}

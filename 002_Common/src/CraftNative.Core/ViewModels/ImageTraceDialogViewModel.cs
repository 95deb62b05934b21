/*
 * Until SelectFile builds an ImageTraceManager from a decodable file, Reprocess does nothing, and
 * the area pens and the paste option stay disabled. After that, any change of method, option or
 * drawn strokes runs the trace again. Each run stores its paths in result and shows them on the
 * preview canvas. Apply later filters result and adds the paths to the main canvas manager,
 * together with the raw file bytes when the image is to be pasted. RaiseOptionsChanged refreshes
 * every flag and pen command whose state depends on the image or the method.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using BCL.Core.DisplayObject;
using CraftNative.Core.DisplayObjects;
using CraftNative.Core.Models;
using CraftNative.Core.Services;
using MvvmCross.Platform;
using ScanCanvas.Geometry;
using SkiaSharp;
using PenMode = CraftNative.Core.ViewModels.ImageTraceCanvasViewModel.PenMode;
using SmoothingLevel = CraftNative.Core.Models.ImageTraceManager.SmoothingLevel;
using TraceProcType = CraftNative.Core.Models.ImageTraceManager.TraceProcType;

namespace CraftNative.Core.ViewModels
{
    using Resources = CraftNative.Resources.Strings.Resources;

    // Image trace: an image file is chosen, traced by the method and options picked (previewed on the dialog's
    // canvas), and OK puts the traced cutting lines (and the image when asked) onto the main canvas.
    public class ImageTraceDialogViewModel : BaseDialogViewModel
    {
        /// <summary>
        /// Closes the dialog, either from Cancel or after Apply succeeds.
        /// </summary>
        readonly IBaseDialogService service;
        readonly CanvasViewModel canvasViewModel;
        readonly List<BaseDialogButton> buttons;
        /// <summary>
        /// Null until a file decodes; Reprocess, the method-selected command and the enabled flags
        /// all test it.
        /// </summary>
        ImageTraceManager traceManager;
        /// <summary>
        /// Raw bytes of the last decoded file, which Apply pastes onto the main canvas when asked.
        /// </summary>
        byte[] imageData;
        /// <summary>
        /// Paths of the last trace, shown on the preview. It starts empty, so Apply before any
        /// image hits its all-empty check and shows the error.
        /// </summary>
        List<SKPath> result = new List<SKPath>();
        string imageFileName = "";
        PropertyDisplayObject<TraceProcType> selectedTraceType;
        PropertyDisplayObject<SmoothingLevel> selectedSmoothingLevel;
        /// <summary>
        /// Nullable for the bound field, but it only ever holds a rounded value within range, so
        /// Reprocess can read Value directly.
        /// </summary>
        double? selectedColorCount = 4;
        bool shouldIncludeBackground;
        bool traceOutsideEdge = true;
        bool shouldPasteBackgroundImage;
        bool addDrawChecked;
        bool deleteDrawChecked;
        bool eraserChecked;
        bool visibleChecked;

        public ImageTraceDialogViewModel(IBaseDialogService service, CanvasViewModel canvasViewModel)
        {
            this.service = service;
            this.canvasViewModel = canvasViewModel;
            // Both lists hold every enum value in declaration order, and the first trace type
            // becomes the default.
            TraceTypeCollection = new TraceProcTypeDisplayObjectCreator<TraceProcType>().CreatePropertyObservableCollection(Enum.GetValues(typeof(TraceProcType)).Cast<TraceProcType>());
            SmoothingLevelCollection = new SmoothingLevelDisplayObjectCreator<SmoothingLevel>().CreatePropertyObservableCollection(Enum.GetValues(typeof(SmoothingLevel)).Cast<SmoothingLevel>());
            selectedTraceType = TraceTypeCollection[0];
            // The smoothing default is looked up by value, not by position in the list.
            selectedSmoothingLevel = SmoothingLevelCollection.GetDisplayObject(SmoothingLevel.MEDIUM);
            ImageTraceCanvasViewModel = new ImageTraceCanvasViewModel();
            // AllClear's can-execute reads HasStrokes, so it must be refreshed. The retrace lets
            // an area trace follow the drawn strokes.
            ImageTraceCanvasViewModel.StrokesChanged += () =>
            {
                AllClearCommand.RaiseCanExecuteChanged();
                Reprocess();
            };
            // OK runs Apply, which dismisses only when there is something to add. Cancel dismisses
            // directly.
            buttons = new List<BaseDialogButton>
            {
                new BaseDialogButton(Resources.BUTTON_TITLE_OK, Apply, BaseDialogButton.BaseDialogButtonStyleKind.Positive),
                new BaseDialogButton(Resources.BUTTON_TITLE_CANCEL, service.Dismiss),
            };
        }

        public ImageTraceCanvasViewModel ImageTraceCanvasViewModel { get; }

        public override List<BaseDialogButton> CommonButtonList => buttons;

        #region Image

        public string ImageFileName
        {
            get { return imageFileName; }
            private set
            {
                imageFileName = value;
                RaisePropertyChanged(() => ImageFileName);
            }
        }

        PropertyBindableCommand fileSelectButtonCommand;
        public PropertyBindableCommand FileSelectButtonCommand
        {
            // Created once on first read. The open dialog offers PNG, JPEG and BMP, and its path
            // goes straight to SelectFile.
            get { return fileSelectButtonCommand ?? (fileSelectButtonCommand = new PropertyBindableCommand(() => SelectFile(Mvx.Resolve<IFileDialogService>().ShowOpenDialog(FileType.Png, FileType.Jpeg, FileType.Bmp)))); }
        }

        // A file that is no image shows its error and keeps the image there was.
        public void SelectFile(string path)
        {
            // A null path changes nothing.
            if (path == null) return;
            // A missing file skips decoding, so both a missing file and an undecodable one end
            // with a null bitmap and error E11008.
            var data = File.Exists(path) ? File.ReadAllBytes(path) : null;
            var bitmap = data == null ? null : SKBitmap.Decode(path);
            if (bitmap == null)
            {
                CDI.Resolve<IMessageDialogService>().ShowError(ErrorCode.E11008);
                return;
            }
            // State is replaced only from here on, so a failed load leaves the manager, bytes and
            // preview of the earlier image as they were.
            imageData = data;
            traceManager = new ImageTraceManager(bitmap);
            ImageTraceCanvasViewModel.SetImage(data);
            // Same pen rule as the method-selected command: add for the area trace, none for the
            // others.
            ImageTraceCanvasViewModel.SetPen(IsEitSelected ? PenMode.Add : PenMode.None);
            ImageFileName = Path.GetFileName(path);
            // The manager must exist before Reprocess. RaiseOptionsChanged follows because the
            // enabled flags turn on once traceManager is set.
            Reprocess();
            RaiseOptionsChanged();
        }

        public bool PasteBackgroundImageEnabled => traceManager != null;

        public bool ShouldPasteBackgroundImage
        {
            get { return shouldPasteBackgroundImage; }
            set
            {
                shouldPasteBackgroundImage = value;
                RaisePropertyChanged(() => ShouldPasteBackgroundImage);
            }
        }

        #endregion

        #region Trace method and options

        public ObservableCollection<PropertyDisplayObject<TraceProcType>> TraceTypeCollection { get; }

        public PropertyDisplayObject<TraceProcType> SelectedTraceType
        {
            get { return selectedTraceType; }
            set
            {
                // Ignores a null selection or a reselection of the same item, so rebinding doesn't
                // retrace.
                if (value == null || value == selectedTraceType) return;
                selectedTraceType = value;
                RaisePropertyChanged(() => SelectedTraceType);
                // Flags and commands are refreshed first, then the trace is rerun with the new
                // method.
                RaiseOptionsChanged();
                Reprocess();
            }
        }

        // The area pen is ready when the area trace is picked.
        PropertyBindableCommand tracingOptionsSelectedCommand;
        public PropertyBindableCommand TracingOptionsSelectedCommand
        {
            get
            {
                return tracingOptionsSelectedCommand ?? (tracingOptionsSelectedCommand = new PropertyBindableCommand(() =>
                {
                    // Before an image is loaded, picking a method leaves the pen and the
                    // checkboxes alone.
                    if (traceManager == null) return;
                    ImageTraceCanvasViewModel.SetPen(IsEitSelected ? PenMode.Add : PenMode.None);
                    // Only the add pen shows checked, and only for the area trace, in step with
                    // the pen just set.
                    AddDrawChecked = IsEitSelected;
                    DeleteDrawChecked = EraserChecked = false;
                }));
            }
        }

        public bool IsEitSelected => SelectedTraceType.ModelValue == TraceProcType.EIT_OPTION;

        /// <summary>
        /// Reprocess passes ShouldIncludeBackground to the color trace only.
        /// </summary>
        public bool CheckBoxIncludeBackgroundIsEnable => SelectedTraceType.ModelValue == TraceProcType.COLOR_OPTION;

        public bool ShouldIncludeBackground
        {
            get { return shouldIncludeBackground; }
            set
            {
                shouldIncludeBackground = value;
                RaisePropertyChanged(() => ShouldIncludeBackground);
                // Retraces at once, whichever method is selected.
                Reprocess();
            }
        }

        public double ColorCountMinValue => ImageTraceManager.ColorCountMinValue;

        public double ColorCountMaxValue => ImageTraceManager.ColorCountMaxValue;

        // A count out of range is brought into it.
        public double? SelectedColorCount
        {
            get { return selectedColorCount; }
            set
            {
                if (value.HasValue)
                {
                    // Math.Round rounds half to even, so 3.6 becomes 4 and 2.5 becomes 2. A null
                    // value leaves the count as it was, but the change is still raised so the
                    // field shows it again.
                    selectedColorCount = Math.Round(ValidationManager.ValidateRange(value.Value, ColorCountMaxValue, ColorCountMinValue));
                    Reprocess();
                }
                RaisePropertyChanged(() => SelectedColorCount);
            }
        }

        /// <summary>
        /// Also gates all four pen commands, through PenCommand and AllClear's can-execute.
        /// </summary>
        public bool TraceOutsideEdgeEnabled => IsEitSelected && traceManager != null;

        public bool TraceOutsideEdge
        {
            get { return traceOutsideEdge; }
            set
            {
                traceOutsideEdge = value;
                RaisePropertyChanged(() => TraceOutsideEdge);
                Reprocess();
            }
        }

        public ObservableCollection<PropertyDisplayObject<SmoothingLevel>> SmoothingLevelCollection { get; }

        public PropertyDisplayObject<SmoothingLevel> SelectedSmoothingLevel
        {
            get { return selectedSmoothingLevel; }
            set
            {
                // Unlike the trace type, picking the same level again still retraces.
                if (value == null) return;
                selectedSmoothingLevel = value;
                RaisePropertyChanged(() => SelectedSmoothingLevel);
                Reprocess();
            }
        }

        #endregion

        #region Area pen

        PropertyBindableCommand addDrawCommand;
        public PropertyBindableCommand AddDrawCommand => addDrawCommand ?? (addDrawCommand = PenCommand(PenMode.Add));

        PropertyBindableCommand deleteDrawCommand;
        public PropertyBindableCommand DeleteDrawCommand => deleteDrawCommand ?? (deleteDrawCommand = PenCommand(PenMode.Reduce));

        PropertyBindableCommand eraserCommand;
        public PropertyBindableCommand EraserCommand => eraserCommand ?? (eraserCommand = PenCommand(PenMode.Eraser));

        PropertyBindableCommand allClearCommand;
        public PropertyBindableCommand AllClearCommand
        {
            // Enabled only when area tracing on a loaded image with at least one stroke drawn.
            get { return allClearCommand ?? (allClearCommand = new PropertyBindableCommand(ImageTraceCanvasViewModel.ClearStrokes, () => TraceOutsideEdgeEnabled && ImageTraceCanvasViewModel.HasStrokes)); }
        }

        PropertyBindableCommand PenCommand(PenMode pen)
        {
            // All three pens share one test, so they stay off until an image is loaded and the
            // area trace is selected.
            return new PropertyBindableCommand(() => ImageTraceCanvasViewModel.SetPen(pen), () => TraceOutsideEdgeEnabled);
        }

        public bool AddDrawChecked
        {
            get { return addDrawChecked; }
            set { addDrawChecked = value; RaisePropertyChanged(() => AddDrawChecked); }
        }

        public bool DeleteDrawChecked
        {
            get { return deleteDrawChecked; }
            set { deleteDrawChecked = value; RaisePropertyChanged(() => DeleteDrawChecked); }
        }

        public bool EraserChecked
        {
            get { return eraserChecked; }
            set { eraserChecked = value; RaisePropertyChanged(() => EraserChecked); }
        }

        // Only the traced lines are shown, without the image.
        public bool VisibleChecked
        {
            get { return visibleChecked; }
            set
            {
                visibleChecked = value;
                ImageTraceCanvasViewModel.SetImageVisible(!value);
                RaisePropertyChanged(() => VisibleChecked);
            }
        }

        PropertyBindableCommand zoomInCommand;
        public PropertyBindableCommand ZoomInCommand
        {
            // While the preview canvas has no Manager, zooming does nothing.
            get { return zoomInCommand ?? (zoomInCommand = new PropertyBindableCommand(() => ImageTraceCanvasViewModel.Manager?.CanvasManager.ZoomIn())); }
        }

        PropertyBindableCommand zoomOutCommand;
        public PropertyBindableCommand ZoomOutCommand
        {
            get { return zoomOutCommand ?? (zoomOutCommand = new PropertyBindableCommand(() => ImageTraceCanvasViewModel.Manager?.CanvasManager.ZoomOut())); }
        }

        #endregion

        void RaiseOptionsChanged()
        {
            RaisePropertyChanged(() => IsEitSelected);
            RaisePropertyChanged(() => CheckBoxIncludeBackgroundIsEnable);
            RaisePropertyChanged(() => TraceOutsideEdgeEnabled);
            RaisePropertyChanged(() => PasteBackgroundImageEnabled);
            // These commands' can-execute reads TraceOutsideEdgeEnabled, which changes with the
            // image and the method.
            foreach (var command in new[] { AddDrawCommand, DeleteDrawCommand, EraserCommand, AllClearCommand })
            {
                command.RaiseCanExecuteChanged();
            }
        }

        void Reprocess()
        {
            // Without an image, result and the preview keep what they had.
            if (traceManager == null) return;
            switch (SelectedTraceType.ModelValue)
            {
                case TraceProcType.COLOR_OPTION:
                    result = traceManager.TraceByColor((int)selectedColorCount.Value, ShouldIncludeBackground);
                    break;
                case TraceProcType.OUTLINE_OPTION:
                    result = traceManager.TraceOutline();
                    break;
                // The area trace, and any other value, uses the canvas strokes from
                // GetStrokes(true) and GetStrokes(false) with the edge and smoothing options.
                default:
                    var canvas = ImageTraceCanvasViewModel;
                    result = traceManager.TraceArea(canvas.GetStrokes(true), canvas.GetStrokes(false), TraceOutsideEdge, SelectedSmoothingLevel.ModelValue);
                    break;
            }
            ImageTraceCanvasViewModel.ShowResult(result);
        }

        // Without an image or a traced line there is nothing to put on the canvas.
        void Apply()
        {
            // All is true for an empty list, so an empty result also errors. For example, [empty,
            // empty] errors, while [empty, p] goes on and adds only p.
            if (result.All(path => path.IsEmpty))
            {
                CDI.Resolve<IMessageDialogService>().ShowError(ErrorCode.E10003);
                return;
            }
            var manager = canvasViewModel.CanvasManager;
            manager.ClearSelection();
            if (ShouldPasteBackgroundImage)
            {
                // The image is added at the preview's DPI, using the same value for both axes.
                manager.SCObjectImpl.AddImage(imageData, new Dpi(ImageTraceCanvasViewModel.ImageDpi, ImageTraceCanvasViewModel.ImageDpi));
            }
            // Empty paths are filtered out before conversion. The dialog closes only after the
            // forms are added.
            manager.SCObjectImpl.AddFreeFormToCanvas(ImageTraceCanvasViewModel.CreateForms(result.Where(path => !path.IsEmpty)), null, true);
            service.Dismiss();
        }
    }
}

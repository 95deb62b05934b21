/*
 * Binds the tool bar's buttons to the canvas. Each command reaches the current Manager through
 * CanvasViewModel when it runs, then switches the active tool, changes the zoom of the
 * CanvasManager, or removes chosen points through the element manager. Fitting to the selection
 * needs a selection. Fitting to all needs at least one object, a zoom percent must be positive,
 * and point removal needs points chosen in an edited path. The rhinestone view model is taken from
 * the control view model, so the tool bar works on the same instance as the control panel.
 */
using System.Linq;
using CraftNative.Core.Models.Canvas.Tool;
using CraftNative.Core.Services;
using CraftNative.Core.Utils;
using MvvmCross.Core.ViewModels;
using ScanCanvas;
using ScanCanvas.Canvas;
using ScanCanvas.Tool;

namespace CraftNative.Core.ViewModels
{
    // The tool bar: the canvas's tools, zoom, and removing the points chosen in a path being edited.
    public class ToolBarViewModel : MvxViewModel
    {
        readonly CanvasViewModel canvasViewModel;

        public ToolBarViewModel(CanvasViewModel canvasViewModel, PropertyViewModelBase propertyViewModel, ControlViewModel controlViewModel)
        {
            this.canvasViewModel = canvasViewModel;
            RhinestoneViewModelInstance = controlViewModel.RhinestoneViewModelInstance;

            PointerCommand = canvasViewModel.CreateCommand(() => Manager.ToolManager.ChangeTool<ToolSelect>());
            HandCommand = canvasViewModel.CreateCommand(() => Manager.ToolManager.ChangeTool<ToolMove>());
            ZoomCommand = canvasViewModel.CreateCommand(() => Manager.ToolManager.ChangeTool<ToolZoomEx>());
            ZoomInCommand = canvasViewModel.CreateCommand(() => Canvas.ZoomIn());
            ZoomOutCommand = canvasViewModel.CreateCommand(() => Canvas.ZoomOut());
            FitToScreenCommand = canvasViewModel.CreateCommand(() => Canvas.FitToScreen());
            // Fitting to the selection is offered only while something is selected; fitting to all
            // only while the canvas holds at least one object of any kind.
            FitToSelectionCommand = canvasViewModel.CreateCommand(() => Canvas.FitToSelection(), () => Manager.SelectionImpl.HasSelection);
            FitToAllContentCommand = canvasViewModel.CreateCommand(() => Canvas.FitToAll(), () => Manager.GetAllObjects<IScanCanvasObject>().Any());
            // A percent of zero or below is refused, so 0 or -50 do nothing, while 150 zooms to
            // 150%.
            ZoomPercentCommand = canvasViewModel.CreateCommand<int>(percent => Canvas.ZoomTo(percent), percent => percent > 0);
            RemovePointCommand = canvasViewModel.CreateCommand(() => Manager.ElementManager.RemovePoint(), () => CanExecutePointControl);
            // StoneSizeVisible depends on the current tool, so it is refreshed on each tool
            // change.
            canvasViewModel.ToolModeChanged += () => RaisePropertyChanged(() => StoneSizeVisible);
        }

        /// <summary>
        /// Read live, so every command acts on whatever manager the canvas view model holds when it
        /// runs; the can-execute of RemovePointCommand checks it for null, the other commands do
        /// not.
        /// </summary>
        Manager Manager => canvasViewModel.CanvasManager;

        /// <summary>
        /// Needs Manager to be non-null; every zoom and fit command goes through it.
        /// </summary>
        CanvasManager Canvas => Manager.CanvasManager;

        public PropertyBindableCommand PointerCommand { get; }
        public PropertyBindableCommand HandCommand { get; }
        public PropertyBindableCommand ZoomCommand { get; }
        public PropertyBindableCommand ZoomInCommand { get; }
        public PropertyBindableCommand ZoomOutCommand { get; }
        public PropertyBindableCommand FitToScreenCommand { get; }
        public PropertyBindableCommand FitToSelectionCommand { get; }
        public PropertyBindableCommand FitToAllContentCommand { get; }
        // Zooms to the percentage given.
        public PropertyBindableCommand<int> ZoomPercentCommand { get; }
        public PropertyBindableCommand RemovePointCommand { get; }

        // A path is being edited and some of its points are chosen.
        public bool CanExecutePointControl => Manager != null && Manager.ElementManager.IsActive() && Manager.ElementManager.SelectedPoints.Count > 0;

        // The stone size shows while stones are placed (rhinestone licence).
        public bool StoneSizeVisible => CanvasAccessUtil.ActivatedRhinestone && Manager?.ToolManager.Current is ToolInputRhinestone;

        // The stone size the tool bar sets.
        public RhinestoneViewModel RhinestoneViewModelInstance { get; }
    }
}

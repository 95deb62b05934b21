using System.Collections.Generic;
using System.Linq;
using CraftNative.Core.Models;
using CraftNative.Core.Services;
using CraftNative.Core.Utils;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using ScanCanvas;
using ScanCanvas.Common;

namespace CraftNative.Core.ViewModels
{
    // The edit panel: flip, align, distribute, the overlap operations, text on a path and text to shapes,
    // and the offset, resize and weeding box dialogs, on the selected objects.
    public class EditViewModel : MvxViewModel
    {
        readonly CanvasViewModel canvasViewModel;

        public EditViewModel(CanvasViewModel canvasViewModel)
        {
            this.canvasViewModel = canvasViewModel;
            FlipCommand = canvasViewModel.CreateCommand<FlipDirection>(direction => Objects.Flip(direction == FlipDirection.HORIZONTAL), direction => Selection.HasSelection);
            // AlignmentPosition's alignments are in the order of AlignType.
            AlignCommand = canvasViewModel.CreateCommand<AlignmentPosition>(position => Objects.Align((AlignType)(int)position), position => position <= AlignmentPosition.BOTTOM && Selection.HasSelection);
            DistributeCommand = canvasViewModel.CreateCommand<AlignmentPosition>(position => Objects.Distribute(position == AlignmentPosition.DISTRIBUTE_HORIZONTAL), position => position > AlignmentPosition.BOTTOM && Selection.SelectedItems.Count > 2);
            // PathfinderKind is in the order of PathOperationType.
            PathfinderCommand = canvasViewModel.CreateCommand<PathfinderKind>(kind => Objects.Pathfinder((PathOperationType)(int)kind), kind => Paths.Count() > 1);
            CropCommand = canvasViewModel.CreateCommand(() => Objects.Pathfinder(PathOperationType.Crop), () => ShouldEnableForCrop && Paths.Count() > 1);
            PathFittingCommand = canvasViewModel.CreateCommand(() => Objects.FitTextToPath(), () => Paths.Count(f => f.Figure.IsText) == 1 && Paths.Count(f => !f.Figure.IsText) == 1);
            ConvertToShapeCommand = canvasViewModel.CreateCommand(() => Objects.ConvertToShape(), () => Paths.Any(f => f.Figure.IsText));
            ShowOffsetDialogCommand = canvasViewModel.CreateCommand(() => Dialogs.ShowOffsetDialog(canvasViewModel), () => Paths.Any());
            ShowStretchPercentDialogCommand = canvasViewModel.CreateCommand(() => Dialogs.ShowShapeStretchDialog(canvasViewModel), () => Selection.HasSelection);
            ShowWeedingBoxDialogCommand = canvasViewModel.CreateCommand(() => Dialogs.ShowWeedingBoxDialog(canvasViewModel), () => ShouldEnableForWeedingBox && Selection.HasSelection);
        }

        SCObjectImpl Objects => canvasViewModel.CanvasManager.SCObjectImpl;

        SelectionImpl Selection => canvasViewModel.CanvasManager.SelectionImpl;

        IBaseDialogService Dialogs => Mvx.Resolve<IBaseDialogService>();

        // The selected paths and texts, in groups too.
        IEnumerable<IFreeForm> Paths => Selection.SelectedItems.SelectMany(canvasViewModel.LayerTreeCollection.FreeForms).Where(f => !f.IsImage);

        public PropertyBindableCommand<FlipDirection> FlipCommand { get; }
        public PropertyBindableCommand<AlignmentPosition> AlignCommand { get; }
        public PropertyBindableCommand<AlignmentPosition> DistributeCommand { get; }
        public PropertyBindableCommand<PathfinderKind> PathfinderCommand { get; }
        // Keeps what lies inside the front-most path.
        public PropertyBindableCommand CropCommand { get; }
        // Lays the selected text along the selected path.
        public PropertyBindableCommand PathFittingCommand { get; }
        public PropertyBindableCommand ConvertToShapeCommand { get; }
        public PropertyBindableCommand ShowOffsetDialogCommand { get; }
        public PropertyBindableCommand ShowStretchPercentDialogCommand { get; }
        public PropertyBindableCommand ShowWeedingBoxDialogCommand { get; }

        // Cropping comes with print to cut.
        public bool ShouldEnableForCrop => CanvasAccessUtil.ActivatedPrintToCut && CDI.Resolve<ISupportFunctionService>().IsPrintToCutSupported();

        // Weeding boxes come with the vinyl blade.
        public bool ShouldEnableForWeedingBox => CanvasAccessUtil.ActivatedVinylBlade && CDI.Resolve<ISupportFunctionService>().IsVinylBladeSupported();
    }
}

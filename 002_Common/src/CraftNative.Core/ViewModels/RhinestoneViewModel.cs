/*
 * Holds the rhinestone panel's choices and hands them to the canvas's RhinestoneManager. The stone
 * size is written straight to the manager and read back from it. The arrangement pattern is kept
 * here until ArrangeCommand passes it to Arrange. Both need the rhinestone licence, and arranging
 * also needs a selection and a pattern other than NONE.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BCL.Core.DisplayObject;
using CraftNative.Core.DisplayObjects;
using CraftNative.Core.Services;
using CraftNative.Core.Utils;
using MvvmCross.Core.ViewModels;
using ScanCanvas.Rhinestone;

namespace CraftNative.Core.ViewModels
{
    // The rhinestone panel: the stone size and the pattern the selected shapes are filled with stones in (rhinestone licence).
    public class RhinestoneViewModel : MvxViewModel
    {
        readonly CanvasViewModel canvasViewModel;
        PropertyDisplayObject<RhinestoneManager.ArrangementPatterns> selectedPattern;

        public RhinestoneViewModel(CanvasViewModel canvasViewModel)
        {
            this.canvasViewModel = canvasViewModel;
            PatternCollection = new RhinestonePatternDisplayObjectCreator<RhinestoneManager.ArrangementPatterns>()
                .CreatePropertyObservableCollection(EnumExtension.GetValues<RhinestoneManager.ArrangementPatterns>());
            // The first pattern of the enum is the start value; SelectedPattern falls back to the
            // same one when given null.
            selectedPattern = PatternCollection.First();
            // Each size becomes a display object named by its key and valued by its diameter, such
            // as "SS10" with ModelValue 280.
            StoneSizeCollection = new ObservableCollection<PropertyDisplayObject<double>>(StoneSizes.Select(size =>
                new PropertyDisplayObject<double> { ModelValue = size.Value, DisplayName = size.Key }));
            ArrangeCommand = canvasViewModel.CreateCommand(
                () => RhinestoneManager.Arrange(SelectedPattern.ModelValue),
                () => StoneSizeEnable && SelectedPattern.ModelValue != RhinestoneManager.ArrangementPatterns.NONE && canvasViewModel.CanvasManager.SelectionImpl.HasSelection);
        }

        // The stone sizes with their diameters in the engine's unit.
        static readonly Dictionary<string, double> StoneSizes = new Dictionary<string, double> { { "SS6", 200 }, { "SS10", 280 }, { "SS16", 390 }, { "SS20", 470 } };

        /// <summary>
        /// Read through the canvas each time, so it follows whatever manager the canvas view model
        /// holds; it needs CanvasManager to be set.
        /// </summary>
        RhinestoneManager RhinestoneManager => canvasViewModel.CanvasManager.RhinestoneManager;

        public bool StoneSizeEnable => CanvasAccessUtil.ActivatedRhinestone;

        public ObservableCollection<PropertyDisplayObject<double>> StoneSizeCollection { get; }

        // The size of the stones placed and arranged from now on.
        public PropertyDisplayObject<double> SelectedStoneSize
        {
            // Null before the canvas manager exists; otherwise the manager's current size is
            // matched against the four offered.
            get { return canvasViewModel.CanvasManager == null ? null : StoneSizeCollection.GetDisplayObject(RhinestoneManager.StoneSize); }
            set
            {
                // A null choice, or any choice without the rhinestone licence, is ignored; raising
                // afterwards makes the picker re-read the value from the manager.
                if (value == null || !StoneSizeEnable) return;
                RhinestoneManager.StoneSize = value.ModelValue;
                RaisePropertyChanged(() => SelectedStoneSize);
            }
        }

        public ObservableCollection<PropertyDisplayObject<RhinestoneManager.ArrangementPatterns>> PatternCollection { get; }

        public PropertyDisplayObject<RhinestoneManager.ArrangementPatterns> SelectedPattern
        {
            get { return selectedPattern; }
            set
            {
                selectedPattern = value ?? PatternCollection.First();
                RaisePropertyChanged(() => SelectedPattern);
                // The arrange button's enabled state depends on the pattern, so it is re-evaluated
                // on each change.
                ArrangeCommand.RaiseCanExecuteChanged();
            }
        }

        // Replaces the selected shapes by stones in the selected pattern.
        public PropertyBindableCommand ArrangeCommand { get; }
    }
}

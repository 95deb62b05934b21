/*
 * The dialogs edit plain fields and touch the canvas only when Apply runs from the OK button.
 * Lengths are stored in the engine's unit. Their nullable properties convert them for display
 * through ToUnit. Typed values go back through FromUnit, which clamps them to the dialog's limits,
 * so a cleared box leaves the stored length unchanged.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BCL.Core.DisplayObject;
using CraftNative.Core.DisplayObjects;
using CraftNative.Core.Models;
using CraftNative.Core.Services;
using ScanCanvas;
using ScanCanvas.Figure;

namespace CraftNative.Core.ViewModels
{
    using Resources = CraftNative.Resources.Strings.Resources;

    // A dialog of the edit panel: OK applies it to the selected objects of the canvas, both buttons close it.
    // Lengths are kept in the engine's unit and shown in the user's, brought within their limits.
    public abstract class EditDialogViewModelBase : BaseDialogViewModel
    {
        readonly IBaseDialogService service;
        readonly List<BaseDialogButton> buttons;
        PropertyBindableCommand closingWindowCommand;

        protected EditDialogViewModelBase(IBaseDialogService service, CanvasViewModel canvasViewModel)
        {
            this.service = service;
            Manager = canvasViewModel.CanvasManager;
            buttons = new List<BaseDialogButton>
            {
                new BaseDialogButton(Resources.BUTTON_TITLE_OK, () =>
                {
                    Apply();
                    service.Dismiss();
                }, BaseDialogButton.BaseDialogButtonStyleKind.Positive),
                new BaseDialogButton(Resources.BUTTON_TITLE_CANCEL, service.Dismiss),
            };
        }

        protected Manager Manager { get; }

        protected abstract void Apply();

        public override List<BaseDialogButton> CommonButtonList => buttons;

        // Closing the window leaves the objects as they are.
        public PropertyBindableCommand ClosingWindowCommand
        {
            get { return closingWindowCommand ?? (closingWindowCommand = new PropertyBindableCommand(service.Dismiss)); }
        }

        public string Unit => UnitManager.Instance.DisplayString;

        public double Step => UnitManager.Instance.Step;

        public double Decimal => UnitManager.Instance.Decimal;

        /// <summary>
        /// Returns the converter's nullable result as it is; the fields themselves are never null.
        /// </summary>
        protected static double? ToUnit(double sc) => UnitManager.Instance.ConvertUnitFromSC(sc);

        // The length typed (in the user's unit) within the limits, in the engine's unit; no value keeps the current one.
        protected static double FromUnit(double? value, double min, double max, double current)
        {
            // A null value, for a box left empty, returns current untouched; any other value is
            // clamped in the user's unit and only then converted.
            return value.HasValue ? UnitManager.Instance.ConvertUnitToSC(ValidationManager.ValidateRange(value.Value, max, min)) : current;
        }

        protected static PropertyDisplayObject<T> Item<T>(T value, string displayName)
        {
            // The image path comes from the enum value's name, so OffsetDirection.Outside gives
            // "ic_offset_outside" and CornerType.Sharp gives "ic_offset_sharp".
            return new PropertyDisplayObject<T> { ModelValue = value, DisplayName = displayName, ImagePath = ("ic_offset_" + value).ToLowerInvariant() };
        }
    }

    // Lines a distance outside or inside the selected paths.
    public class OffsetDialogViewModel : EditDialogViewModelBase
    {
        public enum OffsetDirection
        {
            Outside,
            Inside,
        }

        public enum CornerType
        {
            Round,
            Sharp,
        }

        // What becomes of the selected lines, with its name.
        public class OriginalLineHandlingDisplayInformation
        {
            public OffsetSelectedOriginalLine OriginalLineHandling { get; set; }

            public string DisplayName { get; set; }
        }

        /// <summary>
        /// In the engine's unit; Apply passes it with the pixel unit.
        /// </summary>
        double spacing = 200;
        bool onlyOuterEdge;
        PropertyDisplayObject<OffsetDirection> selectedOffsetDirection;
        PropertyDisplayObject<CornerType> selectedCornerType;

        public OffsetDialogViewModel(IBaseDialogService service, CanvasViewModel canvasViewModel) : base(service, canvasViewModel)
        {
            OffsetDirectionCollection = new ObservableCollection<PropertyDisplayObject<OffsetDirection>>
            {
                Item(OffsetDirection.Outside, Resources.LABEL_OFFSET_OUTSIDE),
                Item(OffsetDirection.Inside, Resources.LABEL_OFFSET_INSIDE),
            };
            CornerTypeCollection = new ObservableCollection<PropertyDisplayObject<CornerType>>
            {
                Item(CornerType.Round, Resources.LABEL_CORNER_ROUND),
                Item(CornerType.Sharp, Resources.LABEL_CORNER_SHARP),
            };
            OriginalLineCollection = new List<OriginalLineHandlingDisplayInformation>
            {
                new OriginalLineHandlingDisplayInformation { OriginalLineHandling = OffsetSelectedOriginalLine.LEAVE, DisplayName = Resources.LABEL_ORIGINAL_LINE_LEAVE },
                new OriginalLineHandlingDisplayInformation { OriginalLineHandling = OffsetSelectedOriginalLine.DELETE, DisplayName = Resources.LABEL_ORIGINAL_LINE_DELETE },
                new OriginalLineHandlingDisplayInformation { OriginalLineHandling = OffsetSelectedOriginalLine.SETTING_AS_DRAW_LINE, DisplayName = Resources.LABEL_ORIGINAL_LINE_DRAW },
            };
            // The fields are set directly, so no change notifications fire while the dialog is
            // being built.
            selectedOffsetDirection = OffsetDirectionCollection[0];
            selectedCornerType = CornerTypeCollection[0];
            SelectedOriginalLine = OriginalLineCollection[0];
        }

        public double? Spacing
        {
            get { return ToUnit(spacing); }
            set
            {
                spacing = FromUnit(value, MinValue, MaxValue, spacing);
                RaisePropertyChanged(() => Spacing);
            }
        }

        public double MinValue => UnitManager.Instance.OffsetSpacingMinValue;

        public double MaxValue => UnitManager.Instance.OffsetSpacingMaxValue;

        public ObservableCollection<PropertyDisplayObject<OffsetDirection>> OffsetDirectionCollection { get; }

        public PropertyDisplayObject<OffsetDirection> SelectedOffsetDirection
        {
            get { return selectedOffsetDirection; }
            set
            {
                // Null falls back to the first item, Outside, rather than being stored.
                // CheckBoxOffsetIsEnable and the preview picture depend on the direction, so both
                // are re-raised.
                selectedOffsetDirection = value ?? OffsetDirectionCollection[0];
                RaisePropertyChanged(() => SelectedOffsetDirection);
                RaisePropertyChanged(() => CheckBoxOffsetIsEnable);
                RaisePropertyChanged(() => PreviewImagePath);
            }
        }

        public ObservableCollection<PropertyDisplayObject<CornerType>> CornerTypeCollection { get; }

        public PropertyDisplayObject<CornerType> SelectedCornerType
        {
            get { return selectedCornerType; }
            set
            {
                selectedCornerType = value ?? CornerTypeCollection[0];
                RaisePropertyChanged(() => SelectedCornerType);
                RaisePropertyChanged(() => PreviewImagePath);
            }
        }

        public List<OriginalLineHandlingDisplayInformation> OriginalLineCollection { get; }

        public OriginalLineHandlingDisplayInformation SelectedOriginalLine { get; set; }

        // Leaving the holes out counts for lines outside only.
        public bool OnlyOuterEdge
        {
            get { return onlyOuterEdge; }
            set
            {
                onlyOuterEdge = value;
                RaisePropertyChanged(() => OnlyOuterEdge);
            }
        }

        public bool CheckBoxOffsetIsEnable => SelectedOffsetDirection.ModelValue == OffsetDirection.Outside;

        // The picture of the direction and corner chosen.
        public string PreviewImagePath => ("img_offset_" + SelectedOffsetDirection.ModelValue + "_" + SelectedCornerType.ModelValue).ToLowerInvariant();

        protected override void Apply()
        {
            var outside = CheckBoxOffsetIsEnable;
            // The engine takes an inside flag, so the outside choice is negated. OnlyOuterEdge
            // passes through only when offsetting outside, and a checked box left over from an
            // earlier outside choice has no effect inside.
            Manager.SCObjectImpl.Offset(spacing, ScanCanvas.Geometry.UnitConverter.Unit.PX, !outside, SelectedOriginalLine.OriginalLineHandling,
                SelectedCornerType.ModelValue == CornerType.Round, outside && OnlyOuterEdge);
        }
    }

    // Resizes the selected objects by percentages of their width and height.
    public class ShapeStretchDialogViewModel : EditDialogViewModelBase
    {
        const double MinPercent = 5;
        const double MaxPercent = 2000;

        /// <summary>
        /// Percentages of the current size, so 100 for both leaves the selection unchanged.
        /// </summary>
        double percentX = 100;
        double percentY = 100;
        bool keepAspectRatio = true;

        public ShapeStretchDialogViewModel(IBaseDialogService service, CanvasViewModel canvasViewModel) : base(service, canvasViewModel)
        {
        }

        public double? StretchPercentX
        {
            get { return percentX; }
            set
            {
                // A cleared box keeps the last percentage, and nothing is raised.
                if (!value.HasValue) return;
                percentX = ValidationManager.ValidateRange(value.Value, MaxPercent, MinPercent);
                // Both percentages are raised whichever one was set. For example, typing 3000 with
                // the ratio kept stores 2000 in both, and the boxes show the clamped value.
                if (KeepAspectRatio) percentY = percentX;
                RaisePropertyChanged(() => StretchPercentX);
                RaisePropertyChanged(() => StretchPercentY);
            }
        }

        public double? StretchPercentY
        {
            get { return percentY; }
            set
            {
                if (!value.HasValue) return;
                percentY = ValidationManager.ValidateRange(value.Value, MaxPercent, MinPercent);
                if (KeepAspectRatio) percentX = percentY;
                RaisePropertyChanged(() => StretchPercentX);
                RaisePropertyChanged(() => StretchPercentY);
            }
        }

        // A flat selection (a straight line across or down) has no aspect ratio to keep.
        public bool ShouldEnableForAspectRatio
        {
            get
            {
                var bounds = Manager.SelectionImpl.Bounds;
                return bounds.Width > 0 && bounds.Height > 0;
            }
        }

        public bool KeepAspectRatio
        {
            // A flat selection makes this false even when the user ticked it, so the two
            // percentages then move separately without changing the stored choice.
            get { return keepAspectRatio && ShouldEnableForAspectRatio; }
            set
            {
                keepAspectRatio = value;
                // Turning the ratio on makes Y follow X at once, so 150 and 80 become 150 and 150.
                if (KeepAspectRatio) percentY = percentX;
                RaisePropertyChanged(() => KeepAspectRatio);
                RaisePropertyChanged(() => StretchPercentY);
            }
        }

        protected override void Apply()
        {
            Manager.SCObjectImpl.Stretch(percentX, percentY);
        }
    }

    // Weeding lines round the selected objects: a box of a given size, a box a spacing away, or boxes round each object too.
    public class WeedingBoxDialogViewModel : EditDialogViewModelBase
    {
        double spacing = 500;
        double width;
        double height;
        PropertyDisplayObject<WeedBoxType> selectedWeedBoxType;

        public WeedingBoxDialogViewModel(IBaseDialogService service, CanvasViewModel canvasViewModel) : base(service, canvasViewModel)
        {
            WeedBoxTypeCollection = new WeedingBoxTypeDisplayObjectCreator<WeedBoxType>().CreatePropertyObservableCollection(EnumExtension.GetValues<WeedBoxType>());
            selectedWeedBoxType = WeedBoxTypeCollection.GetDisplayObject(WeedBoxType.OFFSET_BOX);
            // The fixed size starts out as the selection's bounds grown by the default spacing,
            // and it is read once here, so later changes to the spacing do not resize it.
            var bounds = Manager.SelectionImpl.Bounds.Inflate(spacing);
            width = bounds.Width;
            height = bounds.Height;
        }

        public ObservableCollection<PropertyDisplayObject<WeedBoxType>> WeedBoxTypeCollection { get; }

        public PropertyDisplayObject<WeedBoxType> SelectedWeedBoxType
        {
            get { return selectedWeedBoxType; }
            set
            {
                // Unlike the offset dialog, a null choice keeps the previous one rather than
                // resetting to the first item.
                selectedWeedBoxType = value ?? selectedWeedBoxType;
                RaisePropertyChanged(() => SelectedWeedBoxType);
                RaisePropertyChanged(() => IsFixedSize);
            }
        }

        // The box's size counts for the fixed size box, the spacing for the others.
        public bool IsFixedSize => SelectedWeedBoxType.ModelValue == WeedBoxType.FIXED_SIZE_BOX;

        public double? Spacing
        {
            get { return ToUnit(spacing); }
            set
            {
                // The spacing shares its limits with tiling weeding, while the box size uses the
                // free area minimum and the tiling area maxima, each axis on its own.
                spacing = FromUnit(value, UnitManager.Instance.TilingWeedingSpacingMinValue, UnitManager.Instance.TilingWeedingSpacingMaxValue, spacing);
                RaisePropertyChanged(() => Spacing);
            }
        }

        public double? BoxWidth
        {
            get { return ToUnit(width); }
            set
            {
                width = FromUnit(value, UnitManager.Instance.FreeAreaSizeMinValue, UnitManager.Instance.TilingAreaWidthMaxValue, width);
                RaisePropertyChanged(() => BoxWidth);
            }
        }

        public double? BoxHeight
        {
            get { return ToUnit(height); }
            set
            {
                height = FromUnit(value, UnitManager.Instance.FreeAreaSizeMinValue, UnitManager.Instance.TilingAreaHeightMaxValue, height);
                RaisePropertyChanged(() => BoxHeight);
            }
        }

        // A selected group gets one box, not one round each of its members.
        public bool NoWeedingLinesInGroupedObjects { get; set; } = true;

        protected override void Apply()
        {
            // Spacing, width and height are all passed whatever type is chosen; the type decides
            // which of them counts.
            Manager.SCObjectImpl.AddWeedingBox(SelectedWeedBoxType.ModelValue, spacing, width, height, NoWeedingLinesInGroupedObjects);
        }
    }
}

/*
 * Builds the control area's five panels once and keeps them for the view model's life, so
 * switching panels never rebuilds one. Each button is made from a ControlModeTypes value, whose
 * number indexes the icon and title tables and the panel array alike. The selected index picks the
 * current panel, which is also the one the base class floats and docks. A messenger receiver docks
 * the panel again when its floating window reports back.
 */
using System.Collections.ObjectModel;
using System.Linq;
using CraftNative.Core.DisplayObjects;
using CraftNative.Core.Models;
using CraftNative.Core.MvxMessages;
using CraftNative.Core.Services;
using MvvmCross.Core.ViewModels;

namespace CraftNative.Core.ViewModels
{
    using Resources = CraftNative.Resources.Strings.Resources;

    // The control area: a button per panel (property, edit, rhinestone, layer, work area) and the panel chosen, docked or floating.
    public class ControlViewModel : DockFloatViewModelBase
    {
        // In the order of ControlModeTypes.
        static readonly ImageResourceTypes[] Icons = { ImageResourceTypes.Property, ImageResourceTypes.Edit, ImageResourceTypes.RhinestoneControl, ImageResourceTypes.Layer, ImageResourceTypes.Artboard };

        /// <summary>
        /// Indexed by SelectedControlModeIndex, so its order must match ControlModeCollection and
        /// ControlModeTypes.
        /// </summary>
        readonly MvxViewModel[] panels;
        /// <summary>
        /// Held in a field so the receiver stays referenced for as long as this view model is.
        /// </summary>
        readonly MvxMessageReceiver<DockFloatMessage> dockReceiver;
        int selectedControlModeIndex;

        public ControlViewModel(IDockFloatWindowService floatWindowService, CanvasViewModel canvasViewModel, PropertyViewModelBase propertyViewModel)
            : base(floatWindowService, 256)
        {
            EditViewModelInstance = new EditViewModel(canvasViewModel);
            RhinestoneViewModelInstance = new RhinestoneViewModel(canvasViewModel);
            EditAreaViewModelInstance = new EditAreaViewModel(canvasViewModel);
            // The edit, rhinestone and edit area panels are also exposed through properties; the
            // property and layer panels are reachable only through this array.
            panels = new MvxViewModel[] { new PropertyViewModel(propertyViewModel), EditViewModelInstance, RhinestoneViewModelInstance, new LayerViewModel(canvasViewModel), EditAreaViewModelInstance };

            var titles = new[] { Resources.TITLE_PROPERTY, Resources.TITLE_EDIT, Resources.TITLE_RHINESTONE, Resources.TITLE_LAYER, Resources.TITLE_ARTBOARD };
            var images = CDI.Resolve<IImagePathService>();
            // A value of 2, for example, gets Icons[2] and titles[2], the rhinestone icon and
            // title, so both tables need one entry per enum value in enum order.
            ControlModeCollection = new ObservableCollection<ControlModeDisplayObject>(EnumExtension.GetValues<ControlModeTypes>().Select(type =>
                new ControlModeDisplayObject { Type = type, Icon = images.GetImagePath(Icons[(int)type]), ToolTip = titles[(int)type] }));

            // Closing the floating window of the panel docks it.
            dockReceiver = new MvxMessageReceiver<DockFloatMessage>(message =>
            {
                // Only a message from a floating control window counts, and only when it shows the
                // panel now selected; a message about another panel is ignored.
                if (message.Sender is ControlFloatViewModel floated && floated.CurrentControlModeViewModel == CurrentControlModeViewModel)
                {
                    DockWindow();
                }
            });
        }

        public ObservableCollection<ControlModeDisplayObject> ControlModeCollection { get; }

        // Choosing another panel while floating floats that one instead; a panel needing a licence stays closed without it.
        public int SelectedControlModeIndex
        {
            get { return selectedControlModeIndex; }
            set
            {
                // Out-of-range indexes, the current index, and panels whose button is not
                // activated are all ignored without raising any change.
                if (value == selectedControlModeIndex || value < 0 || value >= panels.Length || !ControlModeCollection[value].IsActivated) return;
                var floating = IsFloating;
                // Docking comes before the index changes because DockWindow closes the window of
                // FloatedViewModel, which is still the old panel here; changing the index first
                // would close the new panel's window instead.
                DockWindow();
                selectedControlModeIndex = value;
                RaisePropertyChanged(() => SelectedControlModeIndex);
                RaisePropertyChanged(() => CurrentControlModeViewModel);
                // Uses IsFloating as read before docking, so a floating panel is replaced by a
                // floating one.
                if (floating) FloatWindow();
            }
        }

        /// <summary>
        /// Reads from the array on every call, so it follows the index with no field of its own.
        /// </summary>
        public MvxViewModel CurrentControlModeViewModel => panels[selectedControlModeIndex];

        protected override MvxViewModel FloatedViewModel => CurrentControlModeViewModel;

        public EditViewModel EditViewModelInstance { get; }

        public RhinestoneViewModel RhinestoneViewModelInstance { get; }

        public EditAreaViewModel EditAreaViewModelInstance { get; }
    }
}

/*
 * Backs the canvas edit-area settings panel by exposing the area type, direction, width and
 * height, and the print-mark, mat, grid, ruler and unit settings as bindable properties. Almost
 * all getters read live from CanvasSettingManager, CanvasAreaSizeManager or UnitManager through
 * the CanvasViewModel's Manager, so this view model holds little state of its own and has to raise
 * change notifications after each write. Changes to the area type or direction go through
 * updateCanvasType or updateDirection into updateCanvasSize, which picks a mat type and size and
 * then refreshes commands and bindings. A unit change is stored, saved, broadcast to other
 * listeners, and then re-notifies every unit-dependent value.
 */
using System;
using System.Collections.ObjectModel;

using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using Unity;

using BCL.Core.DisplayObject;
using BCL.Core.Utils;

using ScanCanvas;

using CraftNative.Core.DisplayObjects;
using CraftNative.Core.Models;
using CraftNative.Core.Services;
using CraftNative.Core.Utils;
using CraftNative.Core.MvxMessages;
using CraftNative.Resources.Strings;

using ScanCanvas.Geometry.UnitConverter;

using System.Threading.Tasks;

namespace CraftNative.Core.ViewModels
{
    /// <summary>
    /// Bindable view model built around one CanvasViewModel, whose canvas manager it reads and
    /// edits. The constructor subscribes to that view model's manager-initialized event.
    /// </summary>
    public class EditAreaViewModel : MvxViewModel
    {
        // Message receiver
        MvxMessageReceiver<FileStateUpdatedMessage
            > messageReceiver;


        /// <summary>
        /// Resolved in the constructor. The show/hide toggle commands use it to record an event
        /// with a value of 1, labelled with the new state.
        /// </summary>
        IGoogleAnalyticsService gaService;

        #region Properties

        /// <summary>
        /// Set only in the constructor. Every canvas setting read or written here goes through its
        /// CanvasManager.
        /// </summary>
        public CanvasViewModel CanvasViewModel { get; private set; }
        public Manager Manager
        {
            // Read through on each access rather than cached, so it follows whatever CanvasManager
            // the CanvasViewModel holds at that moment.
            get { return CanvasViewModel.CanvasManager; }
        }




        #endregion // Properties





        #region Initialization

        /// <summary>
        /// Builds the unit and direction display collections once from the managers' collections.
        /// CanvasTypeDisplayCollection, by contrast, is rebuilt on every read.
        /// </summary>
        public EditAreaViewModel (CanvasViewModel viewModel)
        {
            this.CanvasViewModel = viewModel;

            var unitObjCreator = new UnitDisplayObjectCreator<Unit>();
            UnitDisplayCollection = unitObjCreator.CreatePropertyObservableCollection(
                UnitManager.Instance.UnitCollection);

            var directionObjCreator = new CanvasAreaDirectionDisplayObjectCreator<CanvasAreaDirection>();
            DirectionDisplayCollection = directionObjCreator.CreatePropertyObservableCollection(
                CanvasAreaSizeManager.Instance.DirectionCollection);
            
            // Default canvas settings are applied only when the canvas manager reports it is
            // ready, in CanvasViewModel_OnManagerInitialized.
            CanvasViewModel.OnManagerInitialized += CanvasViewModel_OnManagerInitialized;

            // The callback refreshes every binding at once, because after a file state update any
            // of the settings read from the manager may differ from what the view shows.
            messageReceiver = new MvxMessageReceiver<FileStateUpdatedMessage
                >(message =>
                {
                    RaiseAllPropertiesChanged();
                });

            // Resolved from the CDI container rather than passed in, so the analytics service must
            // be registered before this view model is constructed.
            gaService = CDI.Resolve<IGoogleAnalyticsService>();

        }

        /// <summary>
        /// Runs when the canvas manager is initialized. It applies the default canvas view settings
        /// to the manager, then raises all properties so the view re-reads each value from the
        /// manager now in place.
        /// </summary>
        void CanvasViewModel_OnManagerInitialized ()
        {
            // set default setting
            CanvasSettingManager.Instance.SetCanvasViewDefaultSetting(Manager);

            RaiseAllPropertiesChanged();
        }

        #endregion // Initialization

        #region Unit

        // display object list collection
        public ObservableCollection<PropertyDisplayObject<Unit>> UnitDisplayCollection { get; private set; }

        #endregion // Unit

        #region Canvas type

        // display object list collection
        public ObservableCollection<PropertyDisplayObject<CanvasAreaType>> CanvasTypeDisplayCollection
        {
            get
            {
                // Built anew from AreaTypeCollection on every read, so a change notification for
                // this property hands the view a freshly created list. SelectedUnit raises such a
                // notification after a unit change.
                var creator = new CanvasAreaTypeDisplayObjectCreator<CanvasAreaType>();
                return creator.CreatePropertyObservableCollection(CanvasAreaSizeManager.Instance.AreaTypeCollection);
            }
        }

        // display object list collection
        public ObservableCollection<PropertyDisplayObject<CanvasAreaDirection>> DirectionDisplayCollection { get; private set; }

        // Seletected Canvas AreaType index
        public int SelectedCanvasAreaTypeIndex { get; set; }

        // do update manually instead of CanvasTypeDisplayCollection 
        // to reflect showing printmark change
        void ForceUpdateSelectedCanvasAreaType()
        {
            // Notifying with -1 first means the second notification always carries a different
            // value from the one before it, even when the final index equals the old one.
            SelectedCanvasAreaTypeIndex = -1;
            RaisePropertyChanged(() => SelectedCanvasAreaTypeIndex);
            // The index is looked up in a freshly built collection, because
            // CanvasTypeDisplayCollection creates a new list on each read.
            SelectedCanvasAreaTypeIndex = CanvasTypeDisplayCollection.IndexOf(SelectedCanvasAreaType);
            RaisePropertyChanged(() => SelectedCanvasAreaTypeIndex);
        }

        // Selected Canvas AreaType
        public PropertyDisplayObject<CanvasAreaType> SelectedCanvasAreaType
        {
            get
            {
                // Derived rather than stored: the area type is computed from the manager's current
                // canvas type and then mapped to its display object.
                var type = CanvasAreaSizeManager.Instance.GetAreaTypeFromCanvasType(
                    Manager.CanvasManager.Type);
                return CanvasTypeDisplayCollection.GetDisplayObject(type);
            }
            set
            {
                // Null values and reselecting the current type are ignored. When the print mark is
                // visible and the new type is RollFeeder or Free, the user is asked whether to
                // hide it. If they decline, the canvas type is left unchanged.
                if (value != null && SelectedCanvasAreaType?.ModelValue != value.ModelValue) {
                    
                    // remove print mark
                    if (PrintMarkVisible) {
                        if (value.ModelValue == CanvasAreaType.RollFeeder ||
                            value.ModelValue == CanvasAreaType.Free) {
                            // RollFeeder and Free each get their own message body. Both share one
                            // dialog title.
                            var message = value.ModelValue == CanvasAreaType.RollFeeder ?
                                CraftNative.Resources.Strings.Resources.MESSAGE_BODY_HIDE_PRINT_MARK_ROLLFEEDER :
                                CraftNative.Resources.Strings.Resources.MESSAGE_BODY_HIDE_PRINT_MARK_LARGE_TILING;
                            // A blocking question dialog whose boolean answer decides whether the
                            // type switch goes ahead.
                            var doHide = CDI.Resolve<IMessageDialogService>().ShowQuestion(
                                                         Resources.Strings.Resources.MESSAGE_TITLE_HIDE_PRINT_MARK,
                                                         message);

                            if (doHide) {
                                // Hiding the mark here goes through the PrintMarkVisible setter,
                                // so its toggle label is notified as well.
                                PrintMarkVisible = false;

                            }
                            else {
                                // On decline, the getter still reports the type the manager holds.
                                // Raising a change on the UI context therefore pushes that old
                                // selection back into the view.
                                Manager.UIContext.BeginInvoke(() => {
                                    RaisePropertyChanged(() => SelectedCanvasAreaType);
                                });
                                return;
                            }
                        }
                    }

                    // Reached when no prompt was needed, or when the user agreed to hide the print
                    // mark.
                    updateCanvasType(value.ModelValue);

                }
            }
        }

        // Selected Direction
        public PropertyDisplayObject<CanvasAreaDirection> SelectedDirection
        {
            get
            {
                // Like the area type, the direction is derived from the manager's canvas type on
                // each read.
                var dir = CanvasAreaSizeManager.Instance.GetDirectionFromCanvasType(Manager.CanvasManager.Type);
                return DirectionDisplayCollection.GetDisplayObject(dir);
            }
            set
            {

                // Null values and an unchanged selection are ignored. Otherwise the current area
                // type is kept and only the direction is applied.
                if (value != null && SelectedDirection != value) {
                    updateDirection(value.ModelValue);
                }

            }
        }

        /// <summary>
        /// Keeps the current direction when the new type supports a direction, and otherwise forces
        /// Portrait, before handing off to updateCanvasSize. For example, switching from a
        /// landscape selection to a type without a direction yields Portrait.
        /// </summary>
        private void updateCanvasType(CanvasAreaType type)
        {
            // convert direction
            var direction = SelectedDirection.ModelValue;

            if (!CanvasAreaSizeManager.Instance.IsDirectionAvailable(type)) {
                direction = CanvasAreaDirection.Portrait;
            }

            updateCanvasSize(type, direction);
        }

        /// <summary>
        /// Reuses the current area type, so only the direction part of the mat type changes.
        /// </summary>
        private void updateDirection(CanvasAreaDirection direction)
        {
            updateCanvasSize(SelectedCanvasAreaType.ModelValue, direction);
        }

        /// <summary>
        /// Applies a type and direction to the manager. Free maps to LargeTiling with a square
        /// default size. RollFeeder keeps, swaps or resets its width and height. Any other type is
        /// set from its mat type with no explicit size. SelectedCanvasAreaType and
        /// SelectedDirection are read before the write, so inside the switch they still describe
        /// the previous state.
        /// </summary>
        private void updateCanvasSize(CanvasAreaType type, CanvasAreaDirection direction)
        {
            switch (type) {
                case CanvasAreaType.Free:
                    {
                        // The default side length is held in SC units and converted to the current
                        // base unit, so both sides are given in the unit the manager is set to.
                        var defValue = UnitManager.Instance.ConvertUnitFromSC(CanvasAreaSizeManager.DEFAULT_LARGE_TILING_LENGTH_SC);

                        CanvasSettingManager.Instance.SetCanvasType(Manager, CanvasMatType.LargeTiling, defValue, defValue);
                        break;
                    }

                case CanvasAreaType.RollFeeder:
                    {
                        // Starts from the current area size, so a change from RollFeeder to
                        // RollFeeder with the same direction keeps the user's width and height.
                        double? width = AreaWidth;
                        double? height = AreaHeight;

                        // convert and swap size according to direction change
                        var prevType = SelectedCanvasAreaType.ModelValue;
                        var prevDirection = SelectedDirection.ModelValue;

                        // A direction flip within RollFeeder swaps the two sides. For example,
                        // width 300 and height 1000 become width 1000 and height 300.
                        if (prevType == CanvasAreaType.RollFeeder && 
                            prevDirection != direction) {
                            width = AreaHeight;
                            height = AreaWidth;
                        }
                        else if (prevType != CanvasAreaType.RollFeeder) {
                            // Entering RollFeeder from any other type resets both sides to the
                            // default roll feeder length, converted from SC units to the base
                            // unit.
                            height = width = UnitManager.Instance.ConvertUnitFromSC(CanvasAreaSizeManager.DEFAULT_ROLLFEEDER_LENGTH_SC);
                        }
                        // The mat type is chosen from both the type and the new direction, not
                        // from the type alone.
                        var roll = CanvasAreaSizeManager.Instance.ConvertToCanvasMatType(type, direction);

                        CanvasSettingManager.Instance.SetCanvasType(Manager, roll, width, height);
                        break;
                    }

                default:
                    {
                        var mat = CanvasAreaSizeManager.Instance.ConvertToCanvasMatType(type, direction);
                        // Called without a width or height, unlike the Free and RollFeeder
                        // branches.
                        CanvasSettingManager.Instance.SetCanvasType(Manager, mat);
                        break;
                    }

            }

            // Whether the mat and print-mark toggles can run depends on the new type, so both
            // commands re-query their can-execute predicates.
            ChangeMatImageVisibleCommand.RaiseCanExecuteChanged();
            ChangePrintMarkVisibleCommand.RaiseCanExecuteChanged();

            // notify values update
            RaisePropertyChanged(() => AreaSizeWidthMaxValue);
            RaisePropertyChanged(() => AreaSizeHeightMaxValue);
            RaisePropertyChanged(() => AreaSizeMinValue);

            // Follows the targeted notifications with a full refresh, so each getter derived from
            // the canvas type is re-read by the view.
            RaiseAllPropertiesChanged();
        }

        #endregion // Canvas type

        #region Canvas property

        // is free size
        public bool IsFreeSize
        {
            // Both flags are answered by CanvasSettingManager from the manager's current canvas
            // setting and are not cached here.
            get { return CanvasSettingManager.Instance.IsFreeSize(Manager); }
        }

        // is fixed size
        public bool IsFixedSize
        {
            get { return CanvasSettingManager.Instance.IsFixedSize(Manager); }
        }

        // area width
        public double? AreaWidth
        {
            // Read from the manager in its current unit. A change of unit re-raises this property
            // through RaisePropertyChangedByUnit.
            get { return CanvasSettingManager.Instance.GetCanvasAreaWidth(Manager); }
            set
            {
                // Null and unchanged values are ignored. A new width is applied by setting the
                // canvas type again with the current type, direction and height, so only the width
                // changes.
                if (value.HasValue) {
                    if (AreaWidth != value) {

                        // update area width size
                        var matType = CanvasAreaSizeManager.Instance.ConvertToCanvasMatType(
                                       SelectedCanvasAreaType.ModelValue, SelectedDirection.ModelValue);

                        CanvasSettingManager.Instance.SetCanvasType(Manager, matType, value, AreaHeight);

                        // notify area Type, height changes
                        RaisePropertyChanged(() => SelectedCanvasAreaType);
                        RaisePropertyChanged(() => AreaWidth);
                        // Re-raised because HasCanvasMat is computed from the manager state that
                        // was just written.
                        RaisePropertyChanged(() => ShouldEnableForMatVisible);
                    }

                }
            }
        }

        public double? AreaHeight
        {
            get { return CanvasSettingManager.Instance.GetCanvasAreaHeight(Manager); }
            set
            {
                // Mirrors the AreaWidth setter. The new height is applied with the current type,
                // direction and width.
                if (value.HasValue) {
                    if (AreaHeight != value) {
                        // update area height size
                        var matType = CanvasAreaSizeManager.Instance.ConvertToCanvasMatType(
                                       SelectedCanvasAreaType.ModelValue, SelectedDirection.ModelValue);

                        CanvasSettingManager.Instance.SetCanvasType(Manager, matType, AreaWidth, value);

                        // notify area Type, width changes
                        RaisePropertyChanged(() => SelectedCanvasAreaType);
                        RaisePropertyChanged(() => AreaHeight);
                        RaisePropertyChanged(() => ShouldEnableForMatVisible);

                    }

                }
            }
        }

        /// <summary>
        /// The width field can be edited only for RollFeederL or free size.
        /// </summary>
        public bool ShouldEnableForAreaWidth
        {
            get { return CanvasSettingManager.Instance.IsRollFeederL(Manager) || IsFreeSize; }
        }

        public bool ShouldEnableForAreaHeight
        {
            // The height field can be edited only for RollFeederP or free size.
            get { return CanvasSettingManager.Instance.IsRollFeederP(Manager) || IsFreeSize; }
        }

        public bool ShouldEnableForDirection
        {
            get { return CanvasSettingManager.Instance.IsDirectionAvailable(Manager); }
        }

        public bool ShouldEnableForMatVisible
        {
            // Also the can-execute predicate of ChangeMatImageVisibleCommand.
            get { return CanvasSettingManager.Instance.HasCanvasMat(Manager); }
        }

        public bool ShouldShowAreaSizeOption
        {
            get
            {

                // Shown when the roll feeder is activated, or when the vinyl blade is activated
                // and the support service reports it as supported. The service is resolved on each
                // read.
                return ( CanvasAccessUtil.ActivatedRollFeeder ||
                       ( CanvasAccessUtil.ActivatedVinylBlade && CDI.Resolve<ISupportFunctionService>().IsVinylBladeSupported()));
            }
        }

        public bool ShouldShowDirection
        {
            get
            {
                // Shown when the roll feeder is activated, or when print-to-cut is activated and
                // landscape art boards are reported as supported.
                return ( CanvasAccessUtil.ActivatedRollFeeder ||
                       ( CanvasAccessUtil.ActivatedPrintToCut && CDI.Resolve<ISupportFunctionService>().IsArtBoardLandscapeSupported()));
            }
        }

        public bool ShouldShowPrintMark
        {
            get
            {
                // Both the print-to-cut activation and the support service must agree before the
                // print mark option is shown.
                return ( CanvasAccessUtil.ActivatedPrintToCut &&
                         CDI.Resolve<ISupportFunctionService>().IsPrintToCutSupported() );
            }
        }

        public bool ShouldEnableForPrintMark
        {
            // The print mark can be toggled only when the canvas is neither roll feeder nor free
            // size. This matches the prompt in SelectedCanvasAreaType that hides the mark when
            // switching to those types.
            get { return !CanvasSettingManager.Instance.IsRollFeeder(Manager) && !CanvasSettingManager.Instance.IsFreeSize(Manager); }
        }

        // Is print mark visible on canvas.
        public bool PrintMarkVisible
        {
            get { return CanvasSettingManager.Instance.GetPrintMarkVisible(Manager); }
            set
            {
                // The write and the notifications happen only on a real change. The toggle label
                // is notified too, because it derives from this value.
                if (PrintMarkVisible != value) {
                    CanvasSettingManager.Instance.SetPrintMarkVisible(Manager, value);
                    RaisePropertyChanged(() => PrintMarkVisible);
                    RaisePropertyChanged(() => PrintMarkVisibleToggleString);
                }
            }
        }

        private PropertyBindableCommand changePrintMarkVisibleCommand;
        public PropertyBindableCommand ChangePrintMarkVisibleCommand
        {
            get
            {
                // Created lazily and cached, so every binding shares one instance. Its predicate
                // is re-queried when updateCanvasSize raises CanExecuteChanged.
                return changePrintMarkVisibleCommand ?? (changePrintMarkVisibleCommand = new PropertyBindableCommand(() => {
                    PrintMarkVisible = !PrintMarkVisible;

                    // Tracked after the toggle, so the label records the state the user switched
                    // to.
                    gaService.TrackEvent(
                        GoogleAnalyticsConsts.GACategory_PC_Main,
                        GoogleAnalyticsConsts.GAAction_HideShowPrintMark,
                        PrintMarkVisible ? GoogleAnalyticsConsts.GALabel_Show : GoogleAnalyticsConsts.GALabel_Hide,
                        1);
                }, () => {
                    return ShouldEnableForPrintMark;
                }));
            }
        }

        public string PrintMarkVisibleToggleString
        {
            get
            {
                // Shows the action the next toggle would take: "hide" while the mark is visible,
                // "show" otherwise.
                if (PrintMarkVisible) {
                    return CraftNative.Resources.Strings.Resources.PREMIUM_MENU_HIDE_PRINT_MARK;
                }
                else {
                    return CraftNative.Resources.Strings.Resources.PREMIUM_MENU_SHOW_PRINT_MARK;
                }
            }
        }

        // Is Mat image visible behind the guide.
        public bool MatImageVisible
        {
            get { return CanvasSettingManager.Instance.GetMatImageVisible(Manager); }
            set
            {
                // Same pattern as PrintMarkVisible: the write and the notifications happen only
                // when the value actually differs.
                if (MatImageVisible != value) {
                    CanvasSettingManager.Instance.SetMatImageVisible(Manager, value);
                    RaisePropertyChanged(() => MatImageVisible);
                    RaisePropertyChanged(() => MatVisibleToggleString);
                }
            }
        }
        public string MatVisibleToggleString
        {
            get
            {
                if (MatImageVisible) {
                    return CraftNative.Resources.Strings.Resources.DISPLAY_MENU_HIDE_MAT;
                }
                else {
                    return CraftNative.Resources.Strings.Resources.DISPLAY_MENU_SHOW_MAT;
                }
            }
        }

        private PropertyBindableCommand changeMatImageVisibleCommand;
        public PropertyBindableCommand ChangeMatImageVisibleCommand
        {
            get
            {
                // Lazily created like the print-mark command. It is enabled only while the manager
                // reports a canvas mat.
                return changeMatImageVisibleCommand ?? (changeMatImageVisibleCommand = new PropertyBindableCommand(() => {
                    MatImageVisible = !MatImageVisible;

                    gaService.TrackEvent(
                        GoogleAnalyticsConsts.GACategory_PC_Main,
                        GoogleAnalyticsConsts.GAAction_HideShowMatImage,
                        MatImageVisible ? GoogleAnalyticsConsts.GALabel_Show : GoogleAnalyticsConsts.GALabel_Hide,
                        1);
                }, () =>
                {
                    return ShouldEnableForMatVisible;
                }));
            }
        }

        // Is Grid visible on Main Screen.
        public bool GridVisible
        {
            get { return CanvasSettingManager.Instance.GetGridVisible(Manager); }
            set
            {
                if (GridVisible != value) {
                    CanvasSettingManager.Instance.SetGridVisible(Manager, value);
                    RaisePropertyChanged(() => GridVisible);
                    RaisePropertyChanged(() => GridVisibleToggleString);
                }
            }
        }

        private PropertyBindableCommand changeGridVisibleCommand;
        public PropertyBindableCommand ChangeGridVisibleCommand
        {
            get
            {
                // Built without a can-execute predicate, unlike the print-mark and mat commands.
                return changeGridVisibleCommand ?? (changeGridVisibleCommand = new PropertyBindableCommand(() => {
                    GridVisible = !GridVisible;

                    gaService.TrackEvent(
                        GoogleAnalyticsConsts.GACategory_PC_Main,
                        GoogleAnalyticsConsts.GAAction_HideShowGrid,
                        GridVisible ? GoogleAnalyticsConsts.GALabel_Show : GoogleAnalyticsConsts.GALabel_Hide,
                        1);

                }));
            }
        }
        public string GridVisibleToggleString
        {
            get
            {
                if (GridVisible) {
                    return CraftNative.Resources.Strings.Resources.DISPLAY_MENU_HIDE_GRID;
                }
                else {
                    return CraftNative.Resources.Strings.Resources.DISPLAY_MENU_SHOW_GRID;
                }
            }
        }

        // get/set Grid size.
        public double? GridSize
        {
            get { return CanvasSettingManager.Instance.GetGridSize(Manager); }
            set
            {
                if (value.HasValue) {
                    // An equal value returns early. Otherwise the input is passed to
                    // ValidationManager.ValidateRange with the grid maximum and minimum before it
                    // is stored. A null value skips both steps. The change is raised only when
                    // SetGridSize returns true.
                    if (GridSize.Value.CompareTo(value.Value) == 0) {
                        return;
                    }
                    value = ValidationManager.ValidateRange(value.Value, GridSizeMaxValue, GridSizeMinValue);
                }

                if (CanvasSettingManager.Instance.SetGridSize(Manager, value)) {
                    RaisePropertyChanged(() => GridSize);
                }
            }
        }

        public double DispGridSizeMinValue
        {
            // Fixed display bounds of 0 and 100000 that do not depend on the unit, unlike
            // GridSizeMinValue and GridSizeMaxValue.
            get { return 0; }
        }

        public double DispGridSizeMaxValue
        {
            get { return 100000d; }
        }

        // get/set Grid snap enable.
        public bool GridSnapEnable
        {
            get { return CanvasSettingManager.Instance.GetGridSnapEnable(Manager); }
            set
            {
                // Grid snap has no toggle label, so only this property is raised.
                if (GridSnapEnable != value) {
                    CanvasSettingManager.Instance.SetGridSnapEnable(Manager, value);
                    RaisePropertyChanged(() => GridSnapEnable);
                }
            }
        }

        private PropertyBindableCommand changeGridSnapCommand;
        public PropertyBindableCommand ChangeGridSnapCommand
        {
            get
            {
                // Unlike the other toggle commands, this one sends no analytics event.
                return changeGridSnapCommand ?? (changeGridSnapCommand = new PropertyBindableCommand(() => {
                    GridSnapEnable = !GridSnapEnable;
                }));
            }
        }

        // is Ruler visible on Main Screen.
        public bool RulerVisible
        {
            get { return CanvasSettingManager.Instance.GetRulerVisible(Manager); }
            set
            {
                if (RulerVisible != value) {
                    CanvasSettingManager.Instance.SetRulerVisible(Manager, value);
                    RaisePropertyChanged(() => RulerVisible);
                    RaisePropertyChanged(() => RulerVisibleToggleString);
                }
            }
        }

        private PropertyBindableCommand changeRulerVisibleCommand;
        public PropertyBindableCommand ChangeRulerVisibleCommand
        {
            get
            {
                // Same toggle-then-track pattern as the grid and mat commands.
                return changeRulerVisibleCommand ?? (changeRulerVisibleCommand = new PropertyBindableCommand(() => {
                    RulerVisible = !RulerVisible;

                    gaService.TrackEvent(
                        GoogleAnalyticsConsts.GACategory_PC_Main,
                        GoogleAnalyticsConsts.GAAction_ShowHideRuler,
                        RulerVisible ? GoogleAnalyticsConsts.GALabel_Show : GoogleAnalyticsConsts.GALabel_Hide,
                        1);
                }));
            }
        }
        public string RulerVisibleToggleString
        {
            get
            {
                if (RulerVisible) {
                    return CraftNative.Resources.Strings.Resources.DISPLAY_MENU_HIDE_RULER;
                }
                else {
                    return CraftNative.Resources.Strings.Resources.DISPLAY_MENU_SHOW_RULER;
                }
            }
        }

        private PropertyBindableCommand<ScanCanvas.Geometry.UnitConverter.Unit> changeUnitCommand;
        public PropertyBindableCommand<Unit> ChangeUnitCommand
        {
            get
            {
                // Maps a raw Unit to its display object and routes it through SelectedUnit, so
                // that setter's saving, ruler update and notifications all apply.
                return changeUnitCommand ?? (changeUnitCommand = new PropertyBindableCommand<Unit>(unit => {
                    SelectedUnit = UnitDisplayCollection.GetDisplayObject(unit);
                }));
            }
        }

        #endregion // Canvas property

        #region Unit property

        // Selected Unit.
        public PropertyDisplayObject<Unit> SelectedUnit
        {

            get
            {
                // Derived from UnitManager's base unit on every read.
                return UnitDisplayCollection.GetDisplayObject(UnitManager.Instance.BaseUnit);
            }

            set
            {
                // Order matters here. The base unit is changed first, so the ruler update and
                // every getter raised afterwards read their values in the new unit.
                if (SelectedUnit != value) {

                    UnitManager.Instance.BaseUnit = value.ModelValue;

                    // update unit
                    ApplicationSettingManager.Instance.Setting.Unit = value.ModelValue;

                    // Saving runs on a background task that is not awaited, so the setter returns
                    // before the settings have been written.
                    Task.Run(async () => { await ApplicationSettingManager.Instance.SaveSettingAsync(); });


                    // update ruler unit
                    CanvasSettingManager.Instance.SetRulerUnit(Manager);

                    // let know update value is also required
                    RaisePropertyChanged(() => SelectedUnit);
                    // Re-raises each unit-dependent bound or size so the view shows them converted
                    // to the new unit.
                    RaisePropertyChangedByUnit(value.ModelValue);

                    // change unit and display collection
                    RaisePropertyChanged(() => CanvasTypeDisplayCollection);

                    // update current selected item manually
                    ForceUpdateSelectedCanvasAreaType();

                    // notify
                    var messenger = Mvx.Resolve<IMvxMessenger>();
                    // Published after all local notifications, so other listeners of
                    // UnitSettingUpdatedMessage see the unit already applied here.
                    messenger.Publish(new UnitSettingUpdatedMessage(this));
                }
            }
        }

        /// <summary>
        /// Both branches raise the same eleven properties in different orders. For millimetres, the
        /// minimums come before the sizes and maximums. For inches, the maximums come first and the
        /// minimums last. Keep both lists in step when a unit-dependent property is added.
        /// </summary>
        void RaisePropertyChangedByUnit(Unit toUnit)
        {

            if (toUnit == Unit.MilliMeter) {
                // mm
                RaisePropertyChanged(() => Step);
                RaisePropertyChanged(() => Decimal);
                RaisePropertyChanged(() => DisplayUnit);
                RaisePropertyChanged(() => AreaSizeMinValue);
                RaisePropertyChanged(() => GridSizeMinValue);
                RaisePropertyChanged(() => AreaWidth);
                RaisePropertyChanged(() => AreaHeight);
                RaisePropertyChanged(() => GridSize);
                RaisePropertyChanged(() => AreaSizeWidthMaxValue);
                RaisePropertyChanged(() => AreaSizeHeightMaxValue);
                RaisePropertyChanged(() => GridSizeMaxValue);
            }
            else {
                // inch
                RaisePropertyChanged(() => Step);
                RaisePropertyChanged(() => Decimal);
                RaisePropertyChanged(() => DisplayUnit);
                RaisePropertyChanged(() => AreaSizeWidthMaxValue);
                RaisePropertyChanged(() => AreaSizeHeightMaxValue);
                RaisePropertyChanged(() => GridSizeMaxValue);
                RaisePropertyChanged(() => AreaWidth);
                RaisePropertyChanged(() => AreaHeight);
                RaisePropertyChanged(() => GridSize);
                RaisePropertyChanged(() => AreaSizeMinValue);
                RaisePropertyChanged(() => GridSizeMinValue);
            }
        }

        // Mimimum size of Canvas Area Size.
        public double AreaSizeMinValue
        {
            get
            {
                // RollFeeder uses the roll feeder minimum. Free uses the tiling minimum, matching
                // updateCanvasSize, which maps Free to LargeTiling. Every other type uses
                // FreeAreaSizeMinValue.
                if (SelectedCanvasAreaType.ModelValue == CanvasAreaType.RollFeeder) {
                    return UnitManager.Instance.RollFeederSizeMinValue;
                }
                else if (SelectedCanvasAreaType.ModelValue == CanvasAreaType.Free) {
                    return UnitManager.Instance.TilingAreaSizeMinValue;
                }
                else {
                    return UnitManager.Instance.FreeAreaSizeMinValue;
                }
            }
        }

        // Maximum width of Canvas Area Size.
        public double AreaSizeWidthMaxValue
        {
            get
            {
                // RollFeeder has one maximum for both sides. All other types use the tiling width
                // maximum here and the tiling height maximum in AreaSizeHeightMaxValue.
                if (SelectedCanvasAreaType.ModelValue == CanvasAreaType.RollFeeder) {
                    return UnitManager.Instance.RollFeederSizeMaxValue;
                }
                else {
                    return UnitManager.Instance.TilingAreaWidthMaxValue;
                }
            }
        }

        // Maximum height of Canvas Area Size.
        public double AreaSizeHeightMaxValue
        {
            get
            {
                if (SelectedCanvasAreaType.ModelValue == CanvasAreaType.RollFeeder) {
                    return UnitManager.Instance.RollFeederSizeMaxValue;
                }
                else {
                    return UnitManager.Instance.TilingAreaHeightMaxValue;
                }
            }
        }

        // Minimum size of Grid Size.
        public double GridSizeMinValue
        {
            // Comes from UnitManager in the current unit, and is one of the bounds GridSize
            // validates against.
            get { return UnitManager.Instance.GridSizeMinValue; }
        }
        // Maximum size of Grid Size.
        public double GridSizeMaxValue
        {
            get { return UnitManager.Instance.GridSizeMaxValue; }
        }

        public Func<double, bool> ShouldUpdateValueOnLostFocusGridSize
        {
            get
            {
                // A predicate the view can call when a field loses focus. It accepts only values
                // inside the grid bounds, inclusive. For example, with bounds 1 and 10 it accepts
                // 1 and 10 but rejects 10.5.
                return (double val) => {
                    return ((GridSizeMinValue <= val) && (val <= GridSizeMaxValue));
                };
            }
        }
        // Step of value
        public double Step
        {
            // Step, Decimal and DisplayUnit all come from UnitManager for the current base unit,
            // and RaisePropertyChangedByUnit re-raises each of them.
            get { return UnitManager.Instance.Step; }
        }

        // numberic decimal format.
        public double Decimal
        {
            get { return UnitManager.Instance.Decimal; }
        }
        // The text of units for display.
        public string DisplayUnit
        {
            get { return UnitManager.Instance.DisplayString; }
        }

        #endregion // Unit property

    }
}

/*
 * Acts as the main window's view model. The constructor builds the canvas, property, object,
 * control and toolbar child view models and wires their float and dock events. It then exposes the
 * menu commands for files, import, export, dialogs, account refresh, app update and firmware
 * update. Keyboard shortcuts and drawing-state receivers are registered only in
 * CanvasViewModel_OnManagerInitialized, because both go through Manager, which is read from the
 * canvas view model. Key presses enter ViewPreviewKeyDownHandler, which picks a registered
 * shortcut or falls back to the current tool. Flags set by begin/end draw messages and the mouse
 * state block shortcuts while drawing. SelectedObjectMode and ObjectShapeSelected decide which
 * object panel is active and which tool runs, and setting one can reset the other.
 */
using BCL.Core.Model;
using BCL.Core.Services;
using BCL.Core.Utils;
using CraftNative.Core.CanvasDrawMessages;
using CraftNative.Core.DisplayObjects;
using CraftNative.Core.Models;
using CraftNative.Core.Models.Canvas;
using CraftNative.Core.MvxMessages;
using CraftNative.Core.Services;
using CraftNative.Core.Utils;
using CraftNative.Resources.Strings;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform;
using ScanCanvas;
using ScanCanvas.Fcmx;
using ScanCanvas.Common;
using System.IO;
using System.Windows.Input;
using BCL.Core.Utils.DebugManager;
using ScanCanvas.Messages;
using ScanCanvas.Rhinestone;
using ScanCanvas.Structures;
using ScanCanvas.Tool;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ScanCanvas.Tiling;
using System.Threading.Tasks;

namespace CraftNative.Core.ViewModels
{
    /// <summary>
    /// ViewPreviewKeyDownHandler and ViewPreviewKeyUpHandler are the public entry points for
    /// keyboard input. Everything else is reached through bound properties, lazily built commands,
    /// and events from the child view models.
    /// </summary>
    public class MainViewModel : MvxViewModel, IKeyCapturableViewModel
    {
        IObjectListService objectListService;
        IMessageDialogService messageDialogService;
        IGoogleAnalyticsService gaService;
        bool objectSplitterIsVisible;
        /// <summary>
        /// These back ControlViewWidth and ObjectViewWidth. The constructor sets them through the
        /// properties, not these fields, so the initial values also raise change notifications.
        /// </summary>
        int controlViewWidth;
        int objectViewWidth;
        bool controlSplitterIsVisible;

        public ObjectViewModel ObjectViewModelInstance { get; set; }
        public ControlViewModel ControlViewModelInstance { get; set; }
        public CanvasViewModel CanvasViewModelInstance { get; set; }
        public ToolBarViewModel ToolBarViewModelInstance { get; set; }
        public PropertyViewModelBase PropertyViewModelInstance { get; set; }
        public ObservableCollection<ObjectModeDisplayObject> ObjectModeCollection { get; set; }

        /// <summary>
        /// Read through on every access rather than stored. Before the canvas view model has
        /// created its manager this can be null, which is why some setters below use ?. on it.
        /// </summary>
        public Manager Manager { get { return CanvasViewModelInstance.CanvasManager; } }

        /// <summary>
        /// Stays null until InitKeyDownBehavior runs from CanvasViewModel_OnManagerInitialized.
        /// Until then no shortcut table exists for ViewPreviewKeyDownHandler to consult.
        /// </summary>
        KeyBehaviorManager keyBehaviorManager;
        /// <summary>
        /// Also created in InitKeyDownBehavior, bound to Manager and this view model. The finalizer
        /// disposes it.
        /// </summary>
        CanvasDrawMessageReceiver canvasDrawMessageReceiver;

        /// <summary>
        /// Each of these three flags is set true by a begin message and false by the matching end
        /// message. CanKeyBehaviorAction refuses shortcuts while any of them is true.
        /// </summary>
        bool isRunningPathInput;
        bool isRunningFreeHandInput;
        bool isRunningDragZoom;
        /// <summary>
        /// Stays true until the next key-down after a key-up. It is shared by all keys and lets the
        /// Space handling tell the first press from auto-repeat.
        /// </summary>
        bool isFirstKeyDownEvent = true;

        /// <summary>
        /// Holds the tool that was active when Space was first pressed, so that releasing Space can
        /// restore it. It starts as the select tool in CanvasViewModel_OnManagerInitialized.
        /// </summary>
        IToolBase PreviousTool;

        /// <summary>
        /// The construction order matters. Every child view model takes CanvasViewModelInstance,
        /// the toolbar also needs the control view model, and createObjectList needs
        /// ObjectViewModelInstance. The remaining startup waits for the canvas's
        /// OnManagerInitialized event.
        /// </summary>
        public MainViewModel()
        {
            // These static events are removed again in the finalizer. While subscribed, every
            // prohibition start and end forbids or allows view updates globally.
            HistoryProhibitManager.ProhibitionStarted += HistoryProhibitManager_ProhibitionStarted;
            HistoryProhibitManager.ProhibitionEnded += HistoryProhibitManager_ProhibitionEnded;

            // Set before any file is loaded, so every later fcmx load in this process uses the
            // non-async mode.
            FcmxFile.IsLoadAsync = false;
            // Set before InitFileState. If its SetFileState call raises FileStateUpdated, the
            // first window title is then built from this name.
            FileStateManager.Instance.NewFileName = CraftNative.Resources.Strings.Resources.TITLE_NEW_FILE;
            InitFileState();
            FontManager.Initialize();

            // The object splitter goes through its property and raises a notification, while the
            // control splitter is written to the field directly without one.
            ObjectSplitterIsVisible = false;
            controlSplitterIsVisible = true;

            // Services come from two containers, Mvx and CDI. Each interface must be registered in
            // the container it is resolved from here.
            objectListService = Mvx.Resolve<IObjectListService>();

            messageDialogService = CDI.Resolve<IMessageDialogService>();
            gaService = CDI.Resolve<IGoogleAnalyticsService>();

            var floatWindowService = Mvx.Resolve<IDockFloatWindowService>();

            // The manager inside this view model may not exist yet. Its OnManagerInitialized event
            // triggers the second half of startup.
            CanvasViewModelInstance = new CanvasViewModel();
            CanvasViewModelInstance.OnManagerInitialized += CanvasViewModel_OnManagerInitialized;
            PropertyViewModelInstance = new PropertyViewModelBase(CanvasViewModelInstance);

            ObjectViewModelInstance = new ObjectViewModel(floatWindowService, CanvasViewModelInstance);
            ObjectViewModelInstance.OnFloat += OnFloatObjectView;
            ObjectViewModelInstance.OnDock += OnDockObjectView;

            ControlViewModelInstance = new ControlViewModel(floatWindowService, CanvasViewModelInstance, PropertyViewModelInstance);
            ControlViewModelInstance.OnFloat += OnFloatControlView;
            ControlViewModelInstance.OnDock += OnDockControlView;

            // Built last among the children because it takes the property and control view models.
            // Its commands are later bound to keys in InitKeyDownBehavior.
            ToolBarViewModelInstance = new ToolBarViewModel(CanvasViewModelInstance, PropertyViewModelInstance, ControlViewModelInstance);

            // Initial pane widths. The properties raise change notifications, so a view bound at
            // this point receives them.
            ObjectViewWidth = 240;
            ControlViewWidth = 250;

            // Must follow the creation of ObjectViewModelInstance. createObjectList sets
            // ObjectShapeSelected, whose setter calls showObjectView on that instance.
            createObjectList();
        }

        // 画面更新を一時的に「禁止」と「許可」する操作イベントは使用箇所が遠いのでBCL側にイベント方式で通知して処理してもらっています
        private void HistoryProhibitManager_ProhibitionStarted() => ViewUpdateTimingManager.Instance.ForbidUpdate();
        private void HistoryProhibitManager_ProhibitionEnded() => ViewUpdateTimingManager.Instance.AllowUpdate();

        /// <summary>
        /// Undoes the subscriptions made in InitFileState, CanvasViewModel_OnManagerInitialized and
        /// the constructor. It also disposes the draw-message receiver created in
        /// InitKeyDownBehavior.
        /// </summary>
        ~MainViewModel()
        {
            FileStateManager.Instance.FileStateUpdated -= Instance_FileStateUpdated;
            CanvasViewModelInstance.ToolModeChanged -= CanvasViewModelInstance_ToolModeChanged;
            HistoryProhibitManager.ProhibitionStarted -= HistoryProhibitManager_ProhibitionStarted;
            HistoryProhibitManager.ProhibitionEnded -= HistoryProhibitManager_ProhibitionEnded;

            canvasDrawMessageReceiver.Dispose();
        }

        /// <summary>
        /// Shortcuts are keyed on a key plus Control and Shift flags. The positional overload reads
        /// AddBehavior(key, isControl, isShift, action), matching the named uses. Commands passed
        /// directly are fetched from their getters now, at registration. Lambdas instead read their
        /// targets each time the key fires.
        /// </summary>
        private void InitKeyDownBehavior()
        {
            keyBehaviorManager = new KeyBehaviorManager();
            // ファイル操作 Command
            keyBehaviorManager.AddBehavior(SCKey.N, isControl: true, action: NewCommand);
            // Ctrl+S and Ctrl+Shift+S are registered separately. Which one a key event matches is
            // decided by KeyBehaviorManager.GetKeyBehavior from the event's modifier state.
            keyBehaviorManager.AddBehavior(SCKey.O, isControl: true, action: OpenFileCommand);
            keyBehaviorManager.AddBehavior(SCKey.S, isControl: true, isShift: true, action: SaveAsCommand);
            keyBehaviorManager.AddBehavior(SCKey.S, isControl: true, action: SaveCommand);
            keyBehaviorManager.AddBehavior(SCKey.E, isControl: true, action: ExportCommand);
            keyBehaviorManager.AddBehavior(SCKey.Q, isControl: true, action: QuitCommand);

            // 操作点位置へ左移動
            // 操作点位置へ下移動
            // 操作点位置へ右移動
            // 操作点位置へ上移動
            keyBehaviorManager.AddBehavior(SCKey.Arrow_Left,  false, false, () => moveByDirection(MovingDir.Left, false));
            keyBehaviorManager.AddBehavior(SCKey.Arrow_Left,  false, true, () => moveByDirection(MovingDir.Left, true));
            keyBehaviorManager.AddBehavior(SCKey.Arrow_Right, false, false, () => moveByDirection(MovingDir.Right, false));
            keyBehaviorManager.AddBehavior(SCKey.Arrow_Right, false, true, () => moveByDirection(MovingDir.Right, true));
            keyBehaviorManager.AddBehavior(SCKey.Arrow_Up,    false, false, () => moveByDirection(MovingDir.Up, false));
            keyBehaviorManager.AddBehavior(SCKey.Arrow_Up,    false, true, () => moveByDirection(MovingDir.Up, true));
            keyBehaviorManager.AddBehavior(SCKey.Arrow_Down,  false, false, () => moveByDirection(MovingDir.Down, false));
            keyBehaviorManager.AddBehavior(SCKey.Arrow_Down,  false, true, () => moveByDirection(MovingDir.Down, true));

            // Undo
            // Redo
            keyBehaviorManager.AddBehavior(SCKey.Z, isControl: true, action: CanvasViewModelInstance.UndoCommand);
            keyBehaviorManager.AddBehavior(SCKey.Y, isControl: true, action: CanvasViewModelInstance.RedoCommand);

            // コピー
            // 切り取り
            // 貼り付け
            keyBehaviorManager.AddBehavior(SCKey.C, isControl: true, action: CanvasViewModelInstance.LayerTreeViewModel.CopyCommand);
            keyBehaviorManager.AddBehavior(SCKey.X, isControl: true, action: CanvasViewModelInstance.LayerTreeViewModel.CutCommand);
            keyBehaviorManager.AddBehavior(SCKey.V, isControl: true, action: CanvasViewModelInstance.LayerTreeViewModel.PasteCommand);

            // すべてを選択
            // 選択を解除
            keyBehaviorManager.AddBehavior(SCKey.A, isControl: true, action: CanvasViewModelInstance.LayerTreeViewModel.SelectAllCommand);
            keyBehaviorManager.AddBehavior(SCKey.A, isControl: true, isShift: true, action: CanvasViewModelInstance.LayerTreeViewModel.SelectionClearCommand);

            // 重なりを処理>合体
            // 重なりを処理>分割
            // 重なりを処理>重複削除
            // 重なりを処理>減算
            // 重なりを処理>クロップ
            keyBehaviorManager.AddBehavior(SCKey.Number1, true, false, () => ControlViewModelInstance.EditViewModelInstance.PathfinderCommand.Execute(PathfinderKind.Weld));
            keyBehaviorManager.AddBehavior(SCKey.Number2, true, false, () => ControlViewModelInstance.EditViewModelInstance.PathfinderCommand.Execute(PathfinderKind.Divide));
            keyBehaviorManager.AddBehavior(SCKey.Number3, true, false, () => ControlViewModelInstance.EditViewModelInstance.PathfinderCommand.Execute(PathfinderKind.OverlapRemove));
            keyBehaviorManager.AddBehavior(SCKey.Number4, true, false, () => ControlViewModelInstance.EditViewModelInstance.PathfinderCommand.Execute(PathfinderKind.Subtract));
            // Ctrl+5 uses the separate CropCommand rather than a PathfinderKind.
            keyBehaviorManager.AddBehavior(SCKey.Number5, true, false, ControlViewModelInstance.EditViewModelInstance.CropCommand);

            // 選択内容を削除
            keyBehaviorManager.AddBehavior(SCKey.Delete, false, false, () => DeleteCommand.Execute());
            keyBehaviorManager.AddBehavior(SCKey.Backspace, false, false, () => DeleteCommand.Execute());

            // 選択中の項目を再表示
            // 選択中の項目を非表示
            // 選択項目をロック
            // すべてをロック解除
            keyBehaviorManager.AddBehavior(SCKey.Comma, true, false, CanvasViewModelInstance.LayerTreeViewModel.ShowSelectedLayerCommand);
            keyBehaviorManager.AddBehavior(SCKey.Comma, true, true, CanvasViewModelInstance.LayerTreeViewModel.HideSelectedLayerCommand);
            keyBehaviorManager.AddBehavior(SCKey.L, true, false, CanvasViewModelInstance.LayerTreeViewModel.LockSelectedLayerCommand);
            keyBehaviorManager.AddBehavior(SCKey.L, true, true, CanvasViewModelInstance.LayerTreeViewModel.UnlockAllLayerCommand);

            // グループ化
            // グループ解除
            keyBehaviorManager.AddBehavior(SCKey.G, true, false, CanvasViewModelInstance.LayerTreeViewModel.GroupCommand);
            keyBehaviorManager.AddBehavior(SCKey.G, true, true, CanvasViewModelInstance.LayerTreeViewModel.UngroupCommand);

            // 重なり順
            // >最前面へ移動
            // >前面へ移動
            // >背面へ移動
            // >最背面へ移動
            keyBehaviorManager.AddBehavior(SCKey.CloseSquareBracket, true, true, CanvasViewModelInstance.LayerTreeViewModel.ArrangeBringToFrontCommand);
            keyBehaviorManager.AddBehavior(SCKey.CloseSquareBracket, true, action: CanvasViewModelInstance.LayerTreeViewModel.ArrangeBringForwardCommand);
            keyBehaviorManager.AddBehavior(SCKey.OpenSquareBracket, true, action: CanvasViewModelInstance.LayerTreeViewModel.ArrangeSendBackwardCommand);
            keyBehaviorManager.AddBehavior(SCKey.OpenSquareBracket, true, true, CanvasViewModelInstance.LayerTreeViewModel.ArrangeSendToBackCommand);

            // ズームイン
            // ズームアウト
            keyBehaviorManager.AddBehavior(SCKey.Plus, true, false, ToolBarViewModelInstance.ZoomInCommand);
            keyBehaviorManager.AddBehavior(SCKey.Minus, true, false, ToolBarViewModelInstance.ZoomOutCommand);

            // ルーラ表示
            // 作業エリア表示
            // グリッド表示
            // グリッド吸着
            keyBehaviorManager.AddBehavior(SCKey.R, true, action: ControlViewModelInstance.EditAreaViewModelInstance.ChangeRulerVisibleCommand);
            keyBehaviorManager.AddBehavior(SCKey.M, true, action: ControlViewModelInstance.EditAreaViewModelInstance.ChangeMatImageVisibleCommand);
            keyBehaviorManager.AddBehavior(SCKey.Semicolon, true, action: ControlViewModelInstance.EditAreaViewModelInstance.ChangeGridVisibleCommand);
            keyBehaviorManager.AddBehavior(SCKey.Semicolon, true, true, ControlViewModelInstance.EditAreaViewModelInstance.ChangeGridSnapCommand);

            // 選択ツール
            // ハンドツール
            // （スペースキー押しながら）ハンドツール
            // ズームツール
            keyBehaviorManager.AddBehavior(SCKey.V, false, action: ToolBarViewModelInstance.PointerCommand);
            keyBehaviorManager.AddBehavior(SCKey.H, false, action: ToolBarViewModelInstance.HandCommand);
            keyBehaviorManager.AddBehavior(SCKey.Space, false, action: ToolBarViewModelInstance.HandCommand);
            keyBehaviorManager.AddBehavior(SCKey.Z, false, action: ToolBarViewModelInstance.ZoomCommand);

            // オブジェクト>文字入力
            // オブジェクト>パス
            // オブジェクト>フリーハンド
            keyBehaviorManager.AddBehavior(SCKey.T, false, action: () =>
            {
                SelectedObjectMode = ObjectModeCollection.Where(e => e.Type == ObjectTypes.Text).FirstOrDefault();
            });
            keyBehaviorManager.AddBehavior(SCKey.P, false, action: () =>
            {
                SelectedObjectMode = ObjectModeCollection.Where(e => e.Type == ObjectTypes.Path).FirstOrDefault();
            });
            keyBehaviorManager.AddBehavior(SCKey.F, false, action: () =>
            {
                SelectedObjectMode = ObjectModeCollection.Where(e => e.Type == ObjectTypes.Freehand).FirstOrDefault();
            });

            // レイヤのテキスト編集モード
            keyBehaviorManager.AddBehavior(SCKey.F2, false, action: () => { CanvasViewModelInstance.LayerTreeCollection.SetLayerTextEditMode(); });

            // DrawMessage レシーバ登録
            canvasDrawMessageReceiver = new CanvasDrawMessageReceiver(Manager, this);
            canvasDrawMessageReceiver.AddReceiverWithValidation<InputPathMessage_BeginInput>(BeginPathInputReceiver, 1400);
            canvasDrawMessageReceiver.AddReceiverWithValidation<InputPathMessage_EndInput>(EndPathInputReceiver, 1401);
            canvasDrawMessageReceiver.AddReceiverWithValidation<InputFreeHandMessage_BeginInput>(BeginFreeHandInputReceiver, 1500);
            canvasDrawMessageReceiver.AddReceiverWithValidation<InputFreeHandMessage_EndInput>(EndFreeHandInputReceiver, 1501);
            canvasDrawMessageReceiver.AddReceiverWithValidation<CanvasMessage_ZoomStart>(BeginDragZoomReceiver, 506);
            canvasDrawMessageReceiver.AddReceiverWithValidation<CanvasMessage_ZoomEnd>(EndDragZoomReceiver, 507);
        }

        /// <summary>
        /// Re-evaluated on every get. While ElementManager reports an active path element, a delete
        /// removes points. Otherwise it deletes the selected layers.
        /// </summary>
        public PropertyBindableCommand DeleteCommand
        {
            get
            {
                if (Manager.ElementManager.IsActive())
                {
                    // 作成編集中のパスの点を削除
                    return ToolBarViewModelInstance.RemovePointCommand;
                }
                else
                {
                    // レイヤの項目を削除
                    return CanvasViewModelInstance.LayerTreeViewModel.DeleteCommand;
                }
            }
        }

        /// <summary>
        /// Converts the direction into a unit step. For example, Left with shift gives x = -10 and
        /// y = 0. The move is then routed by mode (points in path edit, objects otherwise) and by
        /// grid snap.
        /// </summary>
        void moveByDirection(MovingDir dir, bool shiftMove)
        {
            var x = 0.0;
            var y = 0.0;

            switch (dir)
            {
                case MovingDir.Left:    x = -1; break;
                case MovingDir.Up:      y = -1; break;
                case MovingDir.Right:   x = 1;  break;
                case MovingDir.Down:    y = 1;  break;
            }

            // Only the non-snap branches use x and y. With snapping on, just the direction is
            // passed, so Shift makes no difference there.
            x = shiftMove ? x * 10 : x;
            y = shiftMove ? y * 10 : y;

            // Both checks are made on every key press, so toggling edit mode or snap takes effect
            // on the very next arrow key.
            var isPathEditMode = CanvasViewModelInstance.IsPathEditMode();
            var isSnapEnabled  = CanvasSettingManager.Instance.GetGridSnapEnable(Manager);

            if (isPathEditMode)
            {
                if (isSnapEnabled)
                {
                    // 矢印キーで選択点をグリッドとの吸着を優先して操作
                    using (new HistoryProhibitManager(Manager.HistoryManager)) {
                        // Point moves run inside a HistoryProhibitManager scope on the history
                        // manager. This is the same type whose static events the constructor hooks
                        // to forbid and allow view updates.
                        Manager.ElementManager.MovePointToNearestGrid(dir);
                    }
                }
                else
                {
                    // 矢印キーで選択点を操作
                    using (new HistoryProhibitManager(Manager.HistoryManager)) {
                        Manager.ElementManager.MoveElementPointBy(x, y, CanvasViewModel.BaseUnit);
                    }
                }
            }
            else
            {
                // Object moves have no HistoryProhibitManager scope, unlike the point moves above.
                if (isSnapEnabled)
                {
                    // 矢印キーで選択オブジェクトをグリッドとの吸着を優先して操作
                    Manager.SCObjectImpl.MoveToNearestGrid(dir);
                }
                else
                {
                    // 矢印キーで選択オブジェクトを操作
                    Manager.SCObjectImpl.MoveBy(x, y, CanvasViewModel.BaseUnit);
                }
            }
        }

        /// <summary>
        /// These receivers only toggle the flags that CanKeyBehaviorAction reads. The end messages
        /// are what re-enable shortcuts after drawing.
        /// </summary>
        void BeginPathInputReceiver(InputPathMessage_BeginInput msg)
        {
            isRunningPathInput = true;
        }

        void EndPathInputReceiver(InputPathMessage_EndInput msg)
        {
            isRunningPathInput = false;
        }

        void BeginFreeHandInputReceiver(InputFreeHandMessage_BeginInput msg)
        {
            isRunningFreeHandInput = true;
        }

        void EndFreeHandInputReceiver(InputFreeHandMessage_EndInput msg)
        {
            isRunningFreeHandInput = false;
        }

        void BeginDragZoomReceiver(CanvasMessage_ZoomStart msg)
        {
            isRunningDragZoom = true;
        }

        /// <summary>
        /// This is the only begin/end receiver that also logs an analytics event, sent when a drag
        /// zoom finishes.
        /// </summary>
        void EndDragZoomReceiver(CanvasMessage_ZoomEnd msg)
        {
            gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_ZoomDrag);
            // ドラッグズーム中断フラグ：下げる
            isRunningDragZoom = false;
        }

        /// <summary>
        /// Routes each key-down. While drawing or while a mouse button is held, the key goes
        /// straight to the current tool. Otherwise a registered shortcut runs, and an unregistered
        /// key falls back to the tool.
        /// </summary>
        public void ViewPreviewKeyDownHandler(object sender, SCKeyEventArgs e)
        {
            // The flag is cleared before any early return. Every key-down therefore counts as the
            // first, even one sent to the tool. Because the flag is shared, Space pressed while
            // another key is still held counts as a repeat.
            bool wasFirst = isFirstKeyDownEvent;
            isFirstKeyDownEvent = false;
            // When shortcuts are blocked, Space bookkeeping is skipped too, so PreviousTool is
            // left unchanged.
            if (!CanKeyBehaviorAction())
            {
                Manager.ToolManager.KeyDown(e);
                return;
            }

            // スペースキーが何回も押されていたら、先頭の1回だけを判定する
            if (e.Key == SCKey.Space)
            {
                // Only the first Space press records the tool. Auto-repeat presses return here and
                // reach neither the shortcut table nor the tool.
                if (wasFirst) PreviousTool = Manager.ToolManager.Current;
                else return;
            }

            // If no behavior matches, or the matching behavior has no action, the fallback
            // forwards the event to the current tool's KeyDown.
            var action = keyBehaviorManager.GetKeyBehavior(e)?.Action ?? (() => Manager.ToolManager.KeyDown(e));

            action?.Invoke();
        }

        /// <summary>
        /// Shortcuts are refused during path input, freehand input or drag zoom, and while a mouse
        /// button is down.
        /// </summary>
        public bool CanKeyBehaviorAction()
        {
            // 独自のパスやフリーハンド線など作画モード中ならキーによるツールチェンジを受け付けない
            if (isRunningPathInput || isRunningFreeHandInput || isRunningDragZoom)
            {
                return false;
            }

            // マウスボタンが押されている最中であればスルー
            if (isPressingMouse) return false;
            return true;
        }

        /// <summary>
        /// Masks the low two bits of the current tool's InputDeviceStatus. Any set bit counts as a
        /// pressed mouse button.
        /// </summary>
        bool isPressingMouse => (Manager.ToolManager.Current.InputDeviceStatus & 3) != 0;

        public void ViewPreviewKeyUpHandler(object sender, SCKeyEventArgs e)
        {
            // Any key-up re-arms first-press detection, whichever key was released.
            isFirstKeyDownEvent = true;

            // Spaceキーを押下中に、マウス操作でパンした場合、
            // マウスボタンが離された後にSpaceキーが離されると、
            // Previousに記録しておいたツールに戻ってしまうので、
            // マウスボタンが押された状態ならPreviousToolを復元しない
            if (isPressingMouse) return;

            // スペースキーが放される時点で、現在もまだ移動ツールだったら、元のツールに戻す。
            if (e.Key == SCKey.Space && Manager.ToolManager.Current is ToolMove)
            {
                // The tool is restored only if the hand tool is still current. A tool the user
                // picked while holding Space is kept.
                setToolMode(PreviousTool);
            }
        }

        /// <summary>
        /// Goes through the toolbar commands rather than calling ChangeTool, so the toolbar state
        /// follows. Tools with no branch fall back to the pointer; a PreviousTool of ToolInputPath,
        /// for example, ends as the select tool after Space is released.
        /// </summary>
        void setToolMode(IToolBase tool)
        {
            DebugManager.Instance.WriteLine("setToolMode");

            if (tool is ToolSelect) {
                ToolBarViewModelInstance.PointerCommand.Execute();
            }
            else if (tool is ToolMove) {
                ToolBarViewModelInstance.HandCommand.Execute();
            }
            else if (tool is CraftNative.Core.Models.Canvas.Tool.ToolZoomEx) {
                ToolBarViewModelInstance.ZoomCommand.Execute();
            }
            else {
                ToolBarViewModelInstance.PointerCommand.Execute();
            }
        }

        /// <summary>
        /// Each command below is built on first get and cached in its backing field. Bindings and
        /// the key table that fetched it therefore share one instance.
        /// </summary>
        PropertyBindableCommand openFileCommand;

        public PropertyBindableCommand OpenFileCommand
        {
            get
            {
                openFileCommand = openFileCommand ?? new PropertyBindableCommand(() =>
                {
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Open);
                    SelectAndLoadFcmxFile();
                });

                return openFileCommand;
            }
        }

        /// <summary>
        /// Shared by every load path for the generic load failure, and logs the same code to
        /// analytics.
        /// </summary>
        void ShowFailedToLoadFileErrorMessage()
        {
            messageDialogService.ShowError(ErrorCode.E11008);
            gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E11008.ToString());
        }

        void AfterLoadFcmxFile(FcmxManager.FileLoadError result)
        {
            // Only FileLoadError.None resets history and fits the mat. A PerforatingNotActivated
            // result shows E95001 but leaves history and zoom untouched. Values not listed do
            // nothing.
            if (result == FcmxManager.FileLoadError.FailedToLoadFile)
            {
                ShowFailedToLoadFileErrorMessage();
                return;
            }
            else if (result == FcmxManager.FileLoadError.PerforatingNotActivated)
            {
                messageDialogService.ShowError(ErrorCode.E95001);
                gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E95001.ToString());
            }
            else if (result == FcmxManager.FileLoadError.None)
            {
                InitApplicationState();
            }
        }

        /// <summary>
        /// This path does not call ApplicationManager.Instance.CanClose first, unlike LoadFcmxFile.
        /// </summary>
        void SelectAndLoadFcmxFile()
        {
            var ret = FcmxManager.Instance.SelectAndLoadFile(Manager);
            AfterLoadFcmxFile(ret);
        }

        void LoadFcmxFile(string path)
        {
            // If closing the current document is refused, nothing is loaded and no message is
            // shown.
            if (ApplicationManager.Instance.CanClose())
            {
                var ret = FcmxManager.Instance.LoadFile(Manager, path);
                AfterLoadFcmxFile(ret);
            }
        }

        PropertyBindableCommand newCommand;

        public PropertyBindableCommand NewCommand
        {
            get
            {
                newCommand = newCommand ?? new PropertyBindableCommand(() =>
                {
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_New);
                    // The analytics event is sent before this check, so a New that the user
                    // cancels is still counted.
                    if (ApplicationManager.Instance.CanClose())
                    {
                        // The document is created before the file state is reset, and
                        // InitApplicationState comes last. That way the history clear and the mat
                        // fit act on the new document.
                        Manager.CreateNew("");
                        FileStateManager.Instance.SetFileState(true, null);
                        InitApplicationState();
                    }
                });

                return newCommand;
            }
        }

        /// <summary>
        /// Clearing history after a load or New stops undo from stepping back into the previous
        /// document. The mat scale is then fitted to the screen.
        /// </summary>
        void InitApplicationState()
        {
            ClearHistory();
            CanvasSettingManager.Instance.FitMatScaleToScreen(Manager);
        }

        void InitFileState()
        {
            // Subscribing before SetFileState means the initial state change reaches
            // Instance_FileStateUpdated, if SetFileState raises the event.
            FileStateManager.Instance.FileStateUpdated += Instance_FileStateUpdated;
            FileStateManager.Instance.SetFileState(true);
        }

        /// <summary>
        /// Each file-state change refreshes the title and re-raises RecentFilesCollection, which
        /// makes the binding rebuild the menu. It then broadcasts a FileStateUpdatedMessage to
        /// other messenger subscribers.
        /// </summary>
        void Instance_FileStateUpdated()
        {
            UpdateWindowTitle();
            RaisePropertyChanged(() => RecentFilesCollection);
            Mvx.Resolve<IMvxMessenger>().Publish(new FileStateUpdatedMessage(this));
        }

        void ClearHistory()
        {
            Manager.HistoryManager.Clear();
        }

        /// <summary>
        /// For a current file named "card" in a beta build, this builds "card - " +
        /// APP_APPLICATION_NAME + " (beta)". A non-beta build gets no suffix.
        /// </summary>
        void UpdateWindowTitle()
        {
            var betaSuffix = CDI.Resolve<IApplicationEnvironmentService>().IsBetaVersion() ? " (beta)" : "";
            var newWindowTitle = FileStateManager.Instance.CurrentFileNameWithoutExtension + " - " + CraftNative.Resources.Strings.Resources.APP_APPLICATION_NAME + betaSuffix;
            Mvx.Resolve<IMainWindowService>().SetMainWindowTitle(newWindowTitle);
        }

        public List<RecentFilesMenuItem> RecentFilesCollection
        {
            get
            {
                // The static Enumerable.Reverse yields a reversed sequence and leaves the stored
                // settings list in its order. If RecentFiles is a List<T>, the instance Reverse
                // would reorder it in place. The entry stored last is listed first.
                var reversedList = Enumerable.Reverse(ApplicationSettingManager.Instance.Setting.RecentFiles);

                // New menu items and commands are created on every read of this property, each
                // capturing its own path.
                var recentFiles = reversedList
                    .Select(path => new RecentFilesMenuItem(
                        Path.GetFileName(path),
                        path,
                        new PropertyBindableCommand(() =>
                        {
                            gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Open_Recent);
                            // Existence is checked at click time. A file removed since it was
                            // listed shows E11009 instead of attempting a load.
                            if (Mvx.Resolve<IFileService>().ExistFile(path))
                            {
                                LoadFcmxFile(path);
                            }
                            else
                            {
                                gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E11009.ToString());
                                messageDialogService.ShowError(ErrorCode.E11009);
                            }
                        }),
                        true
                    ));

                return recentFiles.ToList();
            }
        }

        PropertyBindableCommand saveCommand;
        public PropertyBindableCommand SaveCommand
        {
            get
            {
                saveCommand = saveCommand ?? new PropertyBindableCommand(() =>
                {
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Save);
                    // A document that has never been saved goes through the file dialog. Otherwise
                    // it is written to the current path without asking.
                    if (FileStateManager.Instance.IsNewCreate)
                    {
                        FcmxManager.Instance.SelectAndSaveFile(Manager);

                    }
                    else
                    {
                        FcmxManager.Instance.SaveFile(Manager, FileStateManager.Instance.CurrentFilePath);
                    }
                });

                return saveCommand;
            }
        }

        PropertyBindableCommand saveAsCommand;

        public PropertyBindableCommand SaveAsCommand
        {
            get
            {
                saveAsCommand = saveAsCommand ?? new PropertyBindableCommand(() =>
                {
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_SaveAs);
                    FcmxManager.Instance.SelectAndSaveFile(Manager);
                });

                return saveAsCommand;
            }
        }

        PropertyBindableCommand importCommand;

        public PropertyBindableCommand ImportCommand
        {
            get
            {
                // 画像取り込み
                importCommand = importCommand ?? new PropertyBindableCommand(() =>
                {
                    // Importing, and the two machine imports below, first switch to the select
                    // tool so that a drawing tool does not remain active over the loaded content.
                    Manager.ToolManager.ChangeTool<ToolSelect>();
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_ImportImage);
                    ImportManager.Instance.SelectAndLoadFile(Manager);
                });
                return importCommand;
            }
        }

        PropertyBindableCommand importFcmFromMachineCommand;

        public PropertyBindableCommand ImportFcmFromMachineCommand
        {
            get
            {
                importFcmFromMachineCommand = importFcmFromMachineCommand ?? new PropertyBindableCommand(() =>
                {
                    Manager.ToolManager.ChangeTool<ToolSelect>();
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_ImportFCMFromMachine);
                    FcmManager.Instance.DownloadAndLoadFCM(Manager);
                });
                return importFcmFromMachineCommand;
            }
        }

        PropertyBindableCommand importScanDataFromMachineCommand;

        public PropertyBindableCommand ImportScanDataFromMachineCommand
        {
            get
            {
                importScanDataFromMachineCommand = importScanDataFromMachineCommand ?? new PropertyBindableCommand(() =>
                {
                    Manager.ToolManager.ChangeTool<ToolSelect>();
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_ImportScanDataFromMachine);
                    FcmManager.Instance.DownloadAndLoadScanData(Manager);
                });
                return importScanDataFromMachineCommand;
            }
        }

        PropertyBindableCommand exportCommand;

        public PropertyBindableCommand ExportCommand
        {
            get
            {
                exportCommand = exportCommand ?? new PropertyBindableCommand(() =>
                {
                    // フリーサイズの場合はエラー
                    if (CanvasSettingManager.Instance.IsFreeSize(Manager))
                    {
                        gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E10011.ToString());
                        messageDialogService.ShowError(ErrorCode.E10011);
                        return;
                    }

                    // FCMファイルを作成してエクスポートダイアログを表示する
                    var fcm = FcmManager.Instance.CreateTempFCM(Manager);
                    // When CreateTempFCM returns null, the command ends without showing the export
                    // dialog and without any message from here.
                    if (fcm != null)
                    {
                        Mvx.Resolve<IBaseDialogService>().ShowExportDialog(fcm);
                    }
                    return;
                });

                return exportCommand;
            }
        }

        PropertyBindableCommand<PDFExportMode> exportPDFCommand;

        public PropertyBindableCommand<PDFExportMode> ExportPDFCommand
        {
            get
            {
                exportPDFCommand = exportPDFCommand ?? new PropertyBindableCommand<PDFExportMode>(mode =>
                {
                    // ロールフィーダーの場合はエラー
                    if (CanvasSettingManager.Instance.IsRollFeeder(Manager))
                    {
                        gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E10008.ToString());
                        messageDialogService.ShowError(ErrorCode.E10008);
                        return;
                    }
                    // フリーサイズの場合はエラー
                    if (CanvasSettingManager.Instance.IsFreeSize(Manager))
                    {
                        gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E10012.ToString());
                        messageDialogService.ShowError(ErrorCode.E10012);
                        return;
                    }

                    // The roll feeder check runs first. A canvas that is both roll feeder and free
                    // size therefore reports only E10008.
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, mode.GetExportPDFAction());
                    // The selection is cleared before the PDF save.
                    Manager.SelectionImpl.ClearSelection();
                    PDFManager.Instance.SelectAndSaveFile(Manager, mode);
                });

                return exportPDFCommand;
            }
        }

        PropertyBindableCommand quitCommand;

        public PropertyBindableCommand QuitCommand
        {
            get
            {
                quitCommand = quitCommand ?? new PropertyBindableCommand(() =>
                {
                    // Only closes the main window; no save prompt is issued from this command
                    // itself.
                    Mvx.Resolve<IMainWindowService>().Close();
                });

                return quitCommand;
            }
        }

        PropertyBindableCommand aboutCommand;

        public PropertyBindableCommand AboutCommand
        {
            get
            {
                aboutCommand = aboutCommand ?? new PropertyBindableCommand(() =>
                {
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_About);
                    Mvx.Resolve<IBaseDialogService>().ShowAboutDialog();
                });

                return aboutCommand;
            }
        }

        PropertyBindableCommand guidanceCommand;

        public PropertyBindableCommand GuidanceCommand
        {
            get
            {
                guidanceCommand = guidanceCommand ?? new PropertyBindableCommand(() =>
                {
                    Mvx.Resolve<IGuidanceDialogService>().ShowWindow();
                });

                return guidanceCommand;
            }
        }

        PropertyBindableCommand licenseCommand;

        public PropertyBindableCommand LicenseCommand
        {
            get
            {
                licenseCommand = licenseCommand ?? new PropertyBindableCommand(() =>
                {
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_License);
                    Mvx.Resolve<IBaseDialogService>().ShowLicenseDialog();
                });

                return licenseCommand;
            }
        }

        PropertyBindableCommand proxyCommand;

        public PropertyBindableCommand ProxyCommand
        {
            get
            {
                proxyCommand = proxyCommand ?? new PropertyBindableCommand(() =>
                {
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_ProxySetting);
                    CDI.Resolve<IProxyDialogService>().ShowProxyDialog();
                });

                return proxyCommand;
            }
        }

        PropertyBindableCommand<HelpURLType> helpURLCommand;

        public PropertyBindableCommand<HelpURLType> HelpURLCommand
        {
            get
            {
                helpURLCommand = helpURLCommand ?? new PropertyBindableCommand<HelpURLType>(type =>
                {
                    // The single help type chooses both the analytics action and the URL that is
                    // opened.
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, type.GetHelpURLAction());
                    CDI.Resolve<IApplicationEnvironmentService>().ShowURL(URLUtil.GetHelpURL(type));
                });

                return helpURLCommand;
            }
        }

        PropertyBindableCommand languageSettingCommand;

        public PropertyBindableCommand LanguageSettingCommand
        {
            get
            {
                languageSettingCommand = languageSettingCommand ?? new PropertyBindableCommand(() =>
                {
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_LanguageSetting);
                    Mvx.Resolve<IBaseDialogService>().ShowLanguageSettingDialog();
                });

                return languageSettingCommand;
            }
        }

        PropertyBindableCommand signOutCommand;

        public PropertyBindableCommand SignOutCommand
        {
            get
            {
                signOutCommand = signOutCommand ?? new PropertyBindableCommand(() =>
                {
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Signout);
                    // Sign-out opens the authentication information dialog rather than signing out
                    // directly.
                    Mvx.Resolve<IBaseDialogService>().ShowAuthentificationInformationDialog();
                });

                return signOutCommand;
            }
        }

        PropertyBindableCommand accountCommand;

        public PropertyBindableCommand AccountCommand
        {
            get
            {
                accountCommand = accountCommand ?? new PropertyBindableCommand(() =>
                {
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_AccountSetting);
                    var dialogService = Mvx.Resolve<IWebViewDialogService>();
                    var viewModel = new AccountManagementDialogViewModel();

                    // The licence data is refreshed only when the account dialog returns true.
                    if (dialogService.ShowAccountManageDialog(viewModel))
                    {
                        updateActivationInfo();
                    }
                });

                return accountCommand;
            }
        }

        PropertyBindableCommand updateAccountInfoCommand;

        public PropertyBindableCommand UpdateAccountInfoCommand
        {
            get
            {
                updateAccountInfoCommand = updateAccountInfoCommand ?? new PropertyBindableCommand(() =>
                {
                    // Logs the same analytics action as AccountCommand, so the two entries cannot
                    // be told apart in the data.
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_AccountSetting);
                    updateActivationInfo();
                });

                return updateAccountInfoCommand;
            }
        }

        /// <summary>
        /// Queries the licence state. Item1 is the HTTP error, Item2 the server result and Item3
        /// the activation info. On full success it stores and applies the info and re-raises every
        /// binding that depends on activation. The warning dialog call runs in both cases.
        /// </summary>
        void updateActivationInfo()
        {
            var result = CanvasAccessUtil.CheckAccessaryInfo(CanvasAccessUtil.AccessCode);
            // Both parts must be success. An HTTP error, or an HTTP success with a non-OK server
            // result, skips the whole refresh.
            if (result.Item1 == HttpErrorKind.None && result.Item2 == CanvasResult.OK)
            {
                if (ApplicationSettingManager.Instance.Setting.SaveAuthInfo)
                {
                    var protectedDataService = CDI.Resolve<IProtectedDataService>();
                    // When SaveAuthInfo is on, the update is started on the thread pool and not
                    // awaited. The UI refresh below does not wait for it.
                    Task.Run(async () =>
                    {
                        await CanvasAccessUtil.updateAccessaryInfo(protectedDataService, result.Item3, ApplicationSettingManager.Instance.Setting.CanvasUser);
                    });
                }
                // ライセンス有効化情報を更新
                CanvasAccessUtil.SetActivateInfo(result.Item3);

                // アクセサリの有効化をチェックしてメニュー表示を更新
                foreach (var item in ObjectViewModelInstance.ObjectCategoryCollection)
                {
                    // The Activated properties here and below are computed on each read and not
                    // cached. Change notifications are the only way bound menus see a new licence,
                    // so a new licence-gated property must be raised here too.
                    item.RaisePropertyChanged(() => item.IsActivated);
                }
                foreach (var item in ControlViewModelInstance.ControlModeCollection)
                {
                    item.RaisePropertyChanged(() => item.IsActivated);
                }
                foreach (var item in ObjectModeCollection)
                {
                    item.RaisePropertyChanged(() => item.IsActivated);
                }
                // ストーンサイズ項目の有効化をチェックして表示を更新
                ToolBarViewModelInstance.RaisePropertyChanged(() => ToolBarViewModelInstance.StoneSizeVisible);
                // 線属性と切込線間隔属性の有効化をチェックしてコンボボックスの中身を更新
                CanvasViewModelInstance.LayerTreeViewModel.UpdateAttributeContextMenuItemCollection();
                PropertyViewModelInstance.UpdateLineAttributeCollection();
                PropertyViewModelInstance.RaisePropertyChanged(() => PropertyViewModelInstance.PierceSpacingIsVisible);
                // 込線属性コンボボックスの有効化の引き金である作業エリアの制限とライセンスの評価値を更新
                ControlViewModelInstance.EditViewModelInstance.RaisePropertyChanged(() => ControlViewModelInstance.EditViewModelInstance.ShouldEnableForWeedingBox);
                ControlViewModelInstance.EditAreaViewModelInstance.RaisePropertyChanged(() => ControlViewModelInstance.EditAreaViewModelInstance.CanvasTypeDisplayCollection);
                ControlViewModelInstance.EditAreaViewModelInstance.RaisePropertyChanged(() => ControlViewModelInstance.EditAreaViewModelInstance.SelectedCanvasAreaType);
                ControlViewModelInstance.EditAreaViewModelInstance.RaisePropertyChanged(() => ControlViewModelInstance.EditAreaViewModelInstance.AreaSizeWidthMaxValue);
                ControlViewModelInstance.EditAreaViewModelInstance.RaisePropertyChanged(() => ControlViewModelInstance.EditAreaViewModelInstance.AreaSizeHeightMaxValue);
                ControlViewModelInstance.EditAreaViewModelInstance.RaisePropertyChanged(() => ControlViewModelInstance.EditAreaViewModelInstance.ShouldShowAreaSizeOption);
                ControlViewModelInstance.EditAreaViewModelInstance.RaisePropertyChanged(() => ControlViewModelInstance.EditAreaViewModelInstance.ShouldShowDirection);
                ControlViewModelInstance.EditAreaViewModelInstance.RaisePropertyChanged(() => ControlViewModelInstance.EditAreaViewModelInstance.ShouldShowPrintMark);
                // ストーンサイズピッカーの表示有効化をチェックして表示を更新
                ControlViewModelInstance.RhinestoneViewModelInstance.RaisePropertyChanged(() => ControlViewModelInstance.RhinestoneViewModelInstance.StoneSizeEnable);
                RaisePropertyChanged(() => ActivatedWeedingBox);
                RaisePropertyChanged(() => ActivatedSticker);
                RaisePropertyChanged(() => ActivatedExportPDF);
                RaisePropertyChanged(() => ActivatedPrintToCut);
                RaisePropertyChanged(() => ActivatedPerforating);
                RaisePropertyChanged(() => ActivatedTiling);
                RaisePropertyChanged(() => ActivatedPremiumMenu);
            }
            // Called whether or not the refresh happened. ShowActivationInfoMessageDialog shows a
            // warning only when the query failed.
            ShowActivationInfoMessageDialog(result.Item1, result.Item2);
        }
        /// <summary>
        /// ダイアログで表示する
        /// </summary>
        void ShowActivationInfoMessageDialog(HttpErrorKind kind, CanvasResult canvasErrorCode)
        {
            // 成功相当にでない場合に表示
            if (kind != HttpErrorKind.None || canvasErrorCode != CanvasResult.OK)
            {
                // A single warning code, N00001, covers both HTTP failures and non-OK server
                // results.
                messageDialogService.ShowWarning(ErrorCode.N00001);
            }
        }

        PropertyBindableCommand stickerCommand;

        public PropertyBindableCommand StickerCommand
        {
            get
            {
                stickerCommand = stickerCommand ?? new PropertyBindableCommand(() =>
                {
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_PrintableSticker);
                    Mvx.Resolve<IBaseDialogService>().ShowStickerDialog();
                });

                return stickerCommand;
            }
        }

        PropertyBindableCommand tilingCommand;

        public PropertyBindableCommand TilingCommand
        {
            get
            {
                tilingCommand = tilingCommand ?? new PropertyBindableCommand(() =>
                {
                    // Analytics and the dialog run only after every tiling precondition has
                    // passed.
                    if (!CheckTilingAvailable()) return;
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Tiling);
                    Mvx.Resolve<IBaseDialogService>().ShowTilingSettingDialog(CanvasViewModelInstance);
                });

                return tilingCommand;
            }
        }

        /// <summary>
        /// Returns true when tiling may start. Workspace problems are collected first and shown
        /// together, with each code at most once in enum order. Three visible pierce objects, for
        /// example, add E10102 once. Only then is the FCM check run.
        /// </summary>
        bool CheckTilingAvailable()
        {
            var set = new SortedSet<ErrorCode>();
            if (Manager.CanvasManager.AlignMarkActuallyVisible)
            {
                set.Add(ErrorCode.E10100);
            }
            // Hidden objects are ignored. A rhinestone that is not a pierce adds E10101, and any
            // pierce adds E10102 whether or not it is also a rhinestone.
            foreach (var obj in Manager.GetAllObjects<IFreeForm>().Where(f => f.Visible))
            {
                if (obj.IsRhinestone && !obj.IsPierce)
                {
                    set.Add(ErrorCode.E10101);
                }

                if (obj.IsPierce)
                {
                    set.Add(ErrorCode.E10102);
                }
            }

            var bounds = TileSetting.GetBoundsForFcm(Manager);

            // Bounds are compared in SC units against the converted maximum tiling size, plus 1 of
            // tolerance. A side must exceed that sum to trigger E10010.
            if (bounds.Width > UnitManager.Instance.ConvertUnitToSC(UnitManager.Instance.TilingAreaWidthMaxValue) + 1 ||
                bounds.Height > UnitManager.Instance.ConvertUnitToSC(UnitManager.Instance.TilingAreaHeightMaxValue) +1) {
                set.Add(ErrorCode.E10010);
            }

            // One analytics event is sent per distinct code. The user then sees one combined
            // message, and the FCM check is skipped.
            if (set.Count > 0)
            {
                foreach (var code in set)
                {
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Error, code.ToString());
                }

                var errorMessage = CanvasWorkspaceError.ConcatErrors(set);

                messageDialogService.ShowError(errorMessage);
                return false;
            }

            var fileExportReturnValue = new FcmxFile(Manager).CheckFcm();
            if (fileExportReturnValue.Errors.Count == 0)
            {
                // W40002 is dropped only when there are no errors. Otherwise it is shown with the
                // errors. Warnings alone do not block tiling.
                fileExportReturnValue.Warnings.Remove(FcmExportReturnValue.WarningCode.W40002);
            }
            FcmManager.Instance.ShowToFCMErrors(fileExportReturnValue);

            return fileExportReturnValue.Errors.Count == 0;
        }
        /// <summary>
        /// Each property reads the current activation state directly. updateActivationInfo raises
        /// their change notifications after a licence refresh.
        /// </summary>
        public bool ActivatedSticker => CanvasAccessUtil.ActivatedSticker;
        public bool ActivatedWeedingBox => ControlViewModelInstance.EditViewModelInstance.ShouldEnableForWeedingBox;
        /// <summary>
        /// PDF export shares the print-to-cut gate. Print-to-cut also needs the support service to
        /// report it as available.
        /// </summary>
        public bool ActivatedExportPDF => ActivatedPrintToCut;
        public bool ActivatedPrintToCut => CanvasAccessUtil.ActivatedPrintToCut && CDI.Resolve<ISupportFunctionService>().IsPrintToCutSupported();
        public bool ActivatedPerforating => CanvasAccessUtil.ActivatedPerforating;
        public bool ActivatedTiling => CanvasAccessUtil.ActivatedVinylBlade;
        /// <summary>
        /// The premium menu is shown if any one of sticker, print-to-cut or tiling is active.
        /// </summary>
        public bool ActivatedPremiumMenu => ActivatedSticker || ActivatedPrintToCut || ActivatedTiling;

        #region "AppUpdateCommand"

        PropertyBindableCommand<bool> appUpdateCommand;
        // With true, the start's check: only a newer version is shown, and no error.
        public PropertyBindableCommand<bool> AppUpdateCommand
        {
            get
            {
                appUpdateCommand = appUpdateCommand ?? new PropertyBindableCommand<bool>(atStart =>
                {
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_CheckVersion);
                    var result = CanvasAccessUtil.CheckServerAppVersion();
                    if (result.Item2 != null)
                    {
                        // isLatest is true when no newer updater version than result.Item2.version
                        // is available.
                        var isLatest = !VersionUtil.IsNewerUpdaterAvailable(result.Item2.version);
                        // At start-up, an app that is already current ends here silently. The
                        // manual check still shows the dialog, telling the user the app is
                        // current.
                        if (atStart && isLatest) return;
                        // ダイアログを表示する
                        var updateResult = CDI.Resolve<ILoginService>().ShowUpdateDialog(false, isLatest);
                        var executeUpdate = updateResult.Item1;

                        // ダイアログの結果を反映
                        ApplicationSettingManager.Instance.Setting.AlwaysCheckUpdate = updateResult.Item2;
                        // The dialog's always-check choice is saved on the thread pool without
                        // awaiting. The update decision below does not wait for the save.
                        Task.Run(async () => await ApplicationSettingManager.Instance.SaveSettingAsync());

                        if (executeUpdate)
                        {
                            gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_SoftwareUpdate, GoogleAnalyticsConsts.GAAction_Update);
                            string installerPath = "";
                            // アップデート処理
                            if (!downloadInstaller(result.Item2, ref installerPath)) return;
                            // Runs only after the installer has downloaded. A failed download has
                            // already shown its error and stopped the command.
                            launchInstaller(installerPath);
                        }
                    }
                    else if (!atStart)
                    {
                        var errorCode = result.Item1.GetAppErrorCode();
                        // Server errors with no specific mapping are reported as E00009 on the
                        // manual check. At start-up, errors show nothing.
                        if (errorCode == ErrorCode.Unknown)
                            errorCode = ErrorCode.E00009;
                        messageDialogService.ShowError(errorCode);
                        gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Error, errorCode.ToString());
                    }
                });

                return appUpdateCommand;
            }
        }

        /// <summary>
        /// Downloads the installer into the application settings folder under the installer's file
        /// name. On failure it shows the mapped error and leaves installerPath as the caller passed
        /// it.
        /// </summary>
        bool downloadInstaller(AppFile appFile, ref string installerPath)
        {
            // ファイルのダウンロード
            var installerName = appFile.GetInstallerFileName();
            var workPath = Path.Combine(CDI.Resolve<IApplicationEnvironmentService>().GetApplicationSettingPath(), installerName);
            var downloadResult = CanvasAccessUtil.DownloadInstaller(appFile.href, workPath);
            if (downloadResult != HttpErrorKind.None)
            {
                messageDialogService.ShowError(downloadResult.GetAppErrorCode());
                return false;
            }
            else installerPath = workPath;
            return true;
        }

        void launchInstaller(string path)
        {
            // このアプリケーションを終了できるかどうかを問い合わせる
            if (!CanvasViewModelInstance.CanCloseFile())
            {
                // If closing is refused, the downloaded installer is deleted and the app keeps
                // running.
                CDI.Resolve<IApplicationEnvironmentService>().RemoveFileIfExists(path);
                return;
            }
            // The check has already passed here, so it is detached from CanCloseFunction before
            // the window close that follows.
            ApplicationManager.Instance.CanCloseFunction -= CanvasViewModelInstance.CanCloseFile;

            // ダウンロードしたファイルを実行し、現在のアプリケーションを終了する
            CDI.Resolve<IApplicationEnvironmentService>().LaunchInstaller(path);
            // The installer is started before the main window is closed.
            Mvx.Resolve<IMainWindowService>().Close();
        }
        #endregion

        #region "FirmwareUpdateCommand"
        PropertyBindableCommand firmwareUpdateCommand;
        public PropertyBindableCommand FirmwareUpdateCommand
        {
            get
            {
                firmwareUpdateCommand = firmwareUpdateCommand ?? new PropertyBindableCommand(() =>
                {
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_CheckMachineUpdate);
                    var updater = new FirmwareUpdater();
                    var status = updater.UpdateFirmwareStatus();
                    // The machine is checked over USB first. A transfer error stops the command
                    // before the server is contacted.
                    if (status != TransferStatus.NoErr)
                    {
                        // マシン側に接続エラーがあった
                        messageDialogService.ShowUsbTransferError(status, TransferKind.Firmware);
                        return;
                    }
                    // A server error is shown through its mapped code and also stops the command.
                    var updateStatus = updater.UpdateServerStatus();
                    if (updateStatus != HttpErrorKind.None)
                    {
                        // サーバー側に出力エラーがあった
                        messageDialogService.ShowError(updateStatus.GetAppErrorCode());
                        return;
                    }
                    // When no update is needed, an informational message is shown instead of an
                    // error.
                    if (!updater.CanUpdate())
                    {
                        // アップデート不要
                        messageDialogService.Show(new MessageData(MessageDialogType.Information,
                                                    CraftNative.Resources.Strings.Resources.MESSAGE_TITLE_FIRM_UPDATE,
                                                    CraftNative.Resources.Strings.Resources.MESSAGE_BODY_FIRM_UP_TO_DATE));
                        return;
                    }
                    // 確認ダイアログを表示
                    var startUpdate = messageDialogService.ShowQuestion(CraftNative.Resources.Strings.Resources.MESSAGE_TITLE_FIRM_UPDATE, CraftNative.Resources.Strings.Resources.MESSAGE_BODY_FIRM_UPDATE_EXIST);
                    if (startUpdate)
                    {
                        // The question dialog is dismissed before updateFirmware runs.
                        messageDialogService.Dismiss(); // ダイアログを消して待たせる
                        updateFirmware(updater);
                    }
                });

                return firmwareUpdateCommand;
            }
        }
        #endregion
        public PropertyBindableCommand endTextEditCommand;

        public PropertyBindableCommand EndTextEditCommand
        {
            get
            {
                endTextEditCommand = endTextEditCommand ?? new PropertyBindableCommand(() =>
                {
                    // Ends text editing on the canvas's text manager. It has no analytics and no
                    // other side effect here.
                    Manager.TextObjectCanvasManager.EndTextEdit();
                });

                return endTextEditCommand;
            }
        }

        /// <summary>
        /// Runs the full update and reports one outcome. A server error takes precedence over the
        /// transfer status, and success is shown only when both are clean.
        /// </summary>
        void updateFirmware(FirmwareUpdater updater)
        {
            //　サーバー通信・USB転送を含めた処理（作業ダイアログ表示）
            var updateResult = updater.Update();
            if (updateResult.Item1 != HttpErrorKind.None)
            {
                // サーバー側に出力エラーがあった
                messageDialogService.ShowError(updateResult.Item1.GetAppErrorCode());
            }
            else
            {
                if (updateResult.Item2 != TransferStatus.NoErr)
                {
                    // マシン側に接続エラーがあった
                    messageDialogService.ShowUsbTransferError(updateResult.Item2, TransferKind.Firmware);
                }
                else
                {
                    // ファームアップデート完了ダイアログを表示
                    messageDialogService.Show(new MessageData(MessageDialogType.Checkmark,
                        CraftNative.Resources.Strings.Resources.LABEL_USB_TRANSFER_FIRM_SUCCESS_TITLE,
                        CraftNative.Resources.Strings.Resources.LABEL_USB_TRANSFER_FIRM_SUCCESS_BODY));
                }
            }
        }

        void CanvasViewModel_OnManagerInitialized()
        {
            // Runs once the canvas manager exists. It hooks tool changes, then raises all
            // properties so that bindings reading Manager refresh. It then loads a command-line
            // file, registers shortcuts and sets the default restore tool.
            CanvasViewModelInstance.ToolModeChanged += CanvasViewModelInstance_ToolModeChanged;
            RaiseAllPropertiesChanged();

            // The command-line file is loaded before InitKeyDownBehavior runs.
            LoadInitializeFileIfNeeded();
            InitKeyDownBehavior();

            // Gives ViewPreviewKeyUpHandler a select-tool fallback before Space has ever been
            // pressed.
            PreviousTool = Manager.ToolManager.GetTool<ToolSelect>();

            if (!CanvasAccessUtil.IsOfflineLaunch &&
                CDI.Resolve<ISupportFunctionService>().IsContentsCatalogSupported())
            {
                // Setting this property to true opens the contents catalog dialog immediately
                // through its setter.
                ContentsCatalogSelected = true;
            }
            // Loading 表示が消えるのを待って、次の表示処理ができるようにBeginInvoke
            Manager.UIContext.BeginInvoke(() =>
            {
                // This runs through UIContext.BeginInvoke so that it happens after the loading
                // display clears. The update check is silent unless an update exists, and it is
                // skipped for offline launches.
                if (!CanvasAccessUtil.IsOfflineLaunch && ApplicationSettingManager.Instance.Setting.AlwaysCheckUpdate)
                {
                    AppUpdateCommand.Execute(true);
                }
                NewsDataManager.Instance.TryShowNewsDialog();
            });
        }

        void CanvasViewModelInstance_ToolModeChanged()
        {
            // Keeps the object-mode selection in step with tools changed elsewhere, such as the
            // toolbar. If the new value equals the current one, the setter does nothing and
            // doObjectAction does not run again.
            if (Manager.ToolManager.Current is ToolInputText)
            {
                SelectedObjectMode = ObjectModeCollection.Where(e => e.Type == ObjectTypes.Text).FirstOrDefault();
            }
            else if (Manager.ToolManager.Current is ToolInputPath)
            {
                SelectedObjectMode = ObjectModeCollection.Where(e => e.Type == ObjectTypes.Path).FirstOrDefault();
            }
            else if (Manager.ToolManager.Current is ToolInputFreeHand)
            {
                SelectedObjectMode = ObjectModeCollection.Where(e => e.Type == ObjectTypes.Freehand).FirstOrDefault();
            }
            else if (Manager.ToolManager.Current is ToolInputRhinestone)
            {
                SelectedObjectMode = ObjectModeCollection.Where(e => e.Type == ObjectTypes.Rhinestone).FirstOrDefault();
            }
            else if (SelectedObjectMode?.Type == ObjectTypes.ImageTrace || SelectedObjectMode?.Type == ObjectTypes.FileImport)
            {
                // 画像取り込みと画像トレースでファイルダイアログを開いているときは自動選択解除
            }
            else
            {
                // Any other tool clears the object mode, except while image trace or file import
                // is selected. Those keep their selection while their file dialog is open.
                SelectedObjectMode = null;
            }
        }

        void LoadInitializeFileIfNeeded()
        {
            var args = CDI.Resolve<IApplicationEnvironmentService>().GetCommandLineArgs();
            string path = GetInitialFilePath(args);

            // Task.Result blocks the calling thread until the existence check finishes. No
            // CanClose check is made here.
            if (path != string.Empty && BXL.FileIO.FileExistsAsync(path).Result)
            {
                var ret = FcmxManager.Instance.LoadFile(Manager, path);
                AfterLoadFcmxFile(ret);
            }
        }

        string GetInitialFilePath(string[] args)
        {
            // The first element is skipped. Given arguments { program, file }, the second one is
            // taken as the file to open, and any further arguments are ignored.
            if (args.Length < 2) return string.Empty;

            return args[1];
        }

        void createObjectList()
        {
            var objects = objectListService.GetObjectList();

            ObjectModeCollection = new ObservableCollection<ObjectModeDisplayObject>();

            foreach (ObjectTypes type in objects)
            {
                // The Null type from the object list service gets no display entry.
                if (type == ObjectTypes.Null) continue;
                ObjectModeCollection.Add(objectListService.GetObjectDisplayObject(type));
            }

            // 初期オブジェクトは図形で
            SelectedObjectMode = null;
            // The ObjectShapeSelected setter calls showObjectView and then uses ?. on Manager. At
            // this point the canvas manager may not exist yet.
            ObjectShapeSelected = true;
            ObjectShapeEnabled = true;
        }

        void doObjectAction(ObjectModeDisplayObject obj)
        {
            var type = obj.Type;
            switch (type)
            {
                case ObjectTypes.Text:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Text);
                    Manager.SelectionImpl.ClearSelection();
                    Manager.ToolManager.ChangeTool<ToolInputText>();
                    return;
                // Unlike the drawing modes, the import entries act once. They open their dialog,
                // deselect every item and reset SelectedObjectMode to null, and
                // ObjectShapeSelected stays false as the setter left it.
                case ObjectTypes.FileImport:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_ImportImageFile);
                    Manager.ToolManager.ChangeTool<ToolSelect>();
                    openWindowFunction(ObjectTypes.FileImport);
                    // FileImportも操作できるが、確実にファイルを開くのが目的なので、戻る
                    foreach (var item in ObjectModeCollection)
                    {
                        // The IsSelected flags are cleared item by item in addition to nulling
                        // SelectedObjectMode.
                        item.IsSelected = false;
                    }
                    SelectedObjectMode = null;
                    return;
                // Image trace follows the same one-shot pattern, but opens the trace file dialog
                // with the canvas view model.
                case ObjectTypes.ImageTrace:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_ImageTrace);
                    Manager.ToolManager.ChangeTool<ToolSelect>();
                    openWindowFunction(ObjectTypes.ImageTrace);
                    // ImageTraceも操作できるが、確実にファイルを開くのが目的なので、戻る
                    foreach (var item in ObjectModeCollection)
                    {
                        item.IsSelected = false;
                    }
                    SelectedObjectMode = null;
                    return;
                case ObjectTypes.Path:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Path);
                    Manager.SelectionImpl.ClearSelection();
                    Manager.ToolManager.ChangeTool<ToolInputPath>();
                    return;
                case ObjectTypes.Freehand:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_FreehandPath);
                    Manager.SelectionImpl.ClearSelection();
                    Manager.ToolManager.ChangeTool<ToolInputFreeHand>();
                    return;
                case ObjectTypes.Rhinestone:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_PlaceRhinestone);
                    Manager.SelectionImpl.ClearSelection();
                    Manager.ToolManager.ChangeTool<ToolInputRhinestone>();
                    return;
            }
        }

        void enterTextInsertMode(ObjectTypes type)
        {
            if (type != ObjectTypes.Text) { return; };
            CanvasViewModelInstance.EnterTextEditMode();
        }

        /// <summary>
        /// Only FileImport and ImageTrace open a window. Any other type does nothing here.
        /// </summary>
        void openWindowFunction(ObjectTypes type)
        {
            switch (type)
            {
                case ObjectTypes.FileImport:
                    ImportManager.Instance.SelectAndLoadFile(Manager);
                    break;
                case ObjectTypes.ImageTrace:
                    Mvx.Resolve<IBaseDialogService>().ShowImageTraceFileSelectDialog(CanvasViewModelInstance);
                    break;
            }
        }

        /// <summary>
        /// The splitter's visibility follows the object panel's.
        /// </summary>
        void showObjectView(bool isVisible)
        {
            ObjectViewModelInstance.IsVisible = isVisible;
            ObjectSplitterIsVisible = isVisible;
        }

        /// <summary>
        /// Floating hides the docked panel and disables and deselects the shape toggle. Docking
        /// back sets ObjectShapeSelected true, whose setter also ends text editing and selects the
        /// select tool.
        /// </summary>
        void floatObjectView(bool isFloat)
        {
            // フロート窓を表示した場合はオブジェクトビューを非表示
            showObjectView(!isFloat);
            ObjectShapeEnabled = !isFloat;
            ObjectShapeSelected = !isFloat;
            if (isFloat)
            {
                // Floating also clears the object mode. Docking leaves it unchanged here, although
                // the ObjectShapeSelected setter clears it.
                this.SelectedObjectMode = null;
            }
        }

        void OnFloatObjectView()
        {
            // The analytics category comes from the currently selected object category.
            // SelectedCategory must be set when the view floats or docks.
            gaService.TrackEvent(ObjectViewModelInstance.SelectedCategory.Type.GetSelectedObjectCategory(), GoogleAnalyticsConsts.GAAction_FloatDock, GoogleAnalyticsConsts.GALabel_Float);
            floatObjectView(true);
        }

        void OnDockObjectView()
        {
            gaService.TrackEvent(ObjectViewModelInstance.SelectedCategory.Type.GetSelectedObjectCategory(), GoogleAnalyticsConsts.GAAction_FloatDock, GoogleAnalyticsConsts.GALabel_Dock);
            floatObjectView(false);
        }

        void OnFloatControlView()
        {
            // フロート窓を表示した場合はコントロールビューを非表示
            ControlViewModelInstance.IsVisible = false;
            // The control view, unlike the object view, only toggles visibility on float and dock.
            // It touches no selection state.
            ControlSplitterIsVisible = false;
        }

        void OnDockControlView()
        {
            // ドックした場合はコントロールビューを表示
            ControlViewModelInstance.IsVisible = true;
            ControlSplitterIsVisible = true;
        }

        ObjectModeDisplayObject selectedObjectMode;

        public ObjectModeDisplayObject SelectedObjectMode
        {
            get
            {
                return selectedObjectMode;
            }
            set
            {
                // The equality check stops the same mode from re-running its tool switch, for
                // example when ToolModeChanged sets the mode that is already chosen.
                if (selectedObjectMode != value)
                {
                    try
                    {
                        // The new value is stored and announced before the action runs. If
                        // doObjectAction throws, the selection stays at the new value.
                        selectedObjectMode = value;
                        RaisePropertyChanged(() => SelectedObjectMode);

                        if (selectedObjectMode != null)
                        {
                            ObjectShapeSelected = false;
                            // A non-null mode first sets ObjectShapeSelected false, which hides
                            // the object panel, and then switches the tool.
                            doObjectAction(selectedObjectMode);
                        }
                    }
                    catch (OutOfMemoryException)
                    {
                        // Out-of-memory errors report E99902, and every other exception from the
                        // action reports E99901. Both are logged and shown instead of propagating.
                        gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E99902.ToString());
                        messageDialogService.ShowError(ErrorCode.E99902);
                    }
                    catch (Exception)
                    {
                        gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E99901.ToString());
                        messageDialogService.ShowError(ErrorCode.E99901);
                    }
                }
            }
        }

        bool objectShapeSelected;

        public bool ObjectShapeSelected
        {
            get
            {
                return objectShapeSelected;
            }
            set
            {
                // No equality check is made, so setting the same value again repeats the panel
                // update and, for true, the reset below.
                objectShapeSelected = value;
                RaisePropertyChanged(() => ObjectShapeSelected);
                showObjectView(objectShapeSelected);

                if (objectShapeSelected)
                {
                    // Selecting shapes clears the object mode, ends any text edit and returns to
                    // the select tool. Setting false only hides the object panel.
                    SelectedObjectMode = null;
                    Manager?.TextObjectCanvasManager?.EndTextEdit();
                    Manager?.ToolManager?.ChangeTool<ToolSelect>(); // 文字入力中だったら、いったん通常モードに戻す
                }
            }
        }

        bool objectShapeEnabled;

        public bool ObjectShapeEnabled
        {
            get
            {
                return objectShapeEnabled;
            }
            set
            {
                objectShapeEnabled = value;
                RaisePropertyChanged(() => ObjectShapeEnabled);
            }
        }

        public int ControlViewWidth
        {
            get { return controlViewWidth; }
            set
            {
                controlViewWidth = value;
                RaisePropertyChanged(() => ControlViewWidth);
            }
        }

        public int ObjectViewWidth
        {
            get { return objectViewWidth; }
            set
            {
                objectViewWidth = value;
                RaisePropertyChanged(() => ObjectViewWidth);
            }
        }

        public bool ObjectSplitterIsVisible
        {
            get
            {
                return objectSplitterIsVisible;
            }
            set
            {
                objectSplitterIsVisible = value;
                RaisePropertyChanged(() => ObjectSplitterIsVisible);
            }
        }

        public bool ControlSplitterIsVisible
        {
            get
            {
                return controlSplitterIsVisible;
            }
            set
            {
                controlSplitterIsVisible = value;
                RaisePropertyChanged(() => ControlSplitterIsVisible);
            }
        }

        private void OnCloseContentsCatalog()
        {
            // This writes the field rather than the property. That skips the setter's
            // CloseContentsCatalogDialog call for a dialog that is already reporting its own
            // close.
            contentsCatalogSelected = false;
            RaisePropertyChanged(() => ContentsCatalogSelected);
        }
        bool contentsCatalogSelected;
        IWebViewDialogService contentsCatalogService;
        public bool ContentsCatalogSelected
        {
            get
            {
                return contentsCatalogSelected;
            }
            set
            {
                contentsCatalogSelected = value;
                RaisePropertyChanged(() => ContentsCatalogSelected);
                if (contentsCatalogSelected)
                {
                    // Each true assignment resolves the service and builds a new dialog view
                    // model. It hooks OnClose so that the property resets when the dialog closes.
                    contentsCatalogService = Mvx.Resolve<IWebViewDialogService>();
                    var viewModel = new ContentsCatalogDialogViewModel(CanvasViewModelInstance);
                    viewModel.OnClose += OnCloseContentsCatalog;
                    contentsCatalogService.ShowContentsCatalogDialog(viewModel);
                    Manager?.TextObjectCanvasManager?.EndTextEdit(); // 日本国外の場合、初回起動時にダイアログが表示されキャンバスのツールがテキスト入力になっているため
                }
                else
                {
                    // Closes through the service stored by the last true assignment.
                    contentsCatalogService.CloseContentsCatalogDialog();
                }
            }
        }
    }
}

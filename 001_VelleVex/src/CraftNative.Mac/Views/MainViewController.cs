/*
 * Runs the main window. It swaps the placeholder object, control and toolbar panels for child view
 * controllers built from sub-view-models, and it wires the canvas manager, the mode collections,
 * the main menu and a canvas context menu. A three-pane split view is opened and collapsed in
 * code: the update*PanelVisible methods set one-shot flags that the nested split view delegate
 * reads in CanCollapse. Key monitors and view-model event handlers are added in ViewWillAppear and
 * removed in ViewWillDisappear. Canvas mouse messages, arriving through the manager's message
 * center, pop up the context menu.
 */
using System;

using AppKit;
using Foundation;
using CraftNative.Core.MvxMessages;
using CraftNative.Core.Models;
using CraftNative.Mac.Utils;
using CraftNative.Core.ViewModels;
using CraftNative.Resources.Strings;
using ScanCanvas;
using ScanCanvas.Canvas;
using ScanCanvas.Messages;
using ScanCanvas.InputDevices;
using CraftNative.Core.Services;
using CraftNative.Mac.Views.Cell;
using CraftNative.Core.DisplayObjects;
using ScanCanvas.Structures;
using WebKit;
using System.Collections.Generic;
using CraftNative.Mac.Views.Base;
using MvvmCross.Commands;
using CoreGraphics;
using System.Threading.Tasks;
using CraftNative.Mac.Bridge;
using MvvmCross.Binding.BindingContext;

namespace CraftNative.Mac.Views
{
    [Register("MainViewController")]
    public class MainViewController : ViewControllerBase
    {
        /// <summary>
        /// Child controllers are held in fields for the window's lifetime. vcToolBar stays null if
        /// the toolbar placeholder could not be replaced.
        /// </summary>
        NSViewController vcToolBar;
        NSViewController vcObject;
        NSViewController vcControl;

        /// <summary>
        /// Throws InvalidCastException if the nib's root view is not a MainView.
        /// </summary>
        public new MainView View => (MainView)base.View;
        public new MainViewModel ViewModel
        {
	        get
	        {
                return (MainViewModel)base.ViewModel;
			}
            set
            {
                base.ViewModel = value;
            }
        }

        /// <summary>
        /// Read through the canvas view model on each access, so it returns whatever manager the
        /// view model holds at that moment.
        /// </summary>
        ScanCanvas.Manager Manager => ViewModel.CanvasViewModelInstance.CanvasManager;

        /// <summary>
        /// Every constructor path calls Initialize, whether the controller comes from a native
        /// handle, from a coder or from the MainView nib in the main bundle.
        /// </summary>
        public MainViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public MainViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public MainViewController() : base("MainView", NSBundle.MainBundle)
        {
            Initialize();
        }

        void Initialize()
        {
        }

        /// <summary>
        /// On every layout pass, focus goes back to the window unless a text view, a web view or a
        /// modal window should keep key input, as shouldIgnoreKeyEvent decides.
        /// </summary>
        public override void ViewWillLayout()
        {
            base.ViewWillLayout();
            if(!(View.Window.FirstResponder is MainWindow) && !shouldIgnoreKeyEvent())
            {
                View.Window.MakeFirstResponder(View.Window);
            }
        }

        protected override void InitializeViews()
        {
            View.BackgroundColor = ColorUtil.PanelBackgroundColor;

            //領域ごとのView
            DataSource.ShapeImageDatas.CreateAllShapeList(ViewModel.ObjectViewModelInstance);

            // The object panel replaces its placeholder. Frame and autoresizing mask are copied,
            // and width constraints are recreated on the new view. It is inserted at index 0
            // before the placeholder is removed, so it ends up at Subviews[0], where CanCollapse
            // and updateObjectPanelVisible look for it.
            vcObject = ViewUtil.CreateViewController<ObjectViewModel>(ViewModel.ObjectViewModelInstance);

            vcObject.View.Frame = objectView.Frame;
            vcObject.View.AutoresizingMask = objectView.AutoresizingMask;
            // Only the placeholder's width constraints are carried over. Each one is rebuilt with
            // the new view as its only item and is added to the split view.
            foreach (NSLayoutConstraint constraint in objectView.Constraints)
            {
                if (constraint.FirstAttribute == NSLayoutAttribute.Width)
                {
		            splitView.AddConstraint(NSLayoutConstraint.Create(vcObject.View,
                                                                      constraint.FirstAttribute,
                                                                      constraint.Relation,
                                                                      constraint.Multiplier,
                                                                      constraint.Constant));
                }
            }
            splitView.InsertArrangedSubview(vcObject.View, 0);
            splitView.RemoveArrangedSubview(objectView);

	        ((CanvasBaseView)canvasView).ObjectViewModel = ViewModel.ObjectViewModelInstance;
            // The handler is attached before ViewLoadedCommand runs, so an OnViewLoaded raised by
            // the command reaches CreateManager.
            ViewModel.CanvasViewModelInstance.OnViewLoaded += () =>
            {
                ((CanvasBaseView)canvasView).CreateManager(ViewModel.CanvasViewModelInstance);
            };
            ViewModel.CanvasViewModelInstance.ViewLoadedCommand.Execute();

            // Queued on the manager's UI context, so fitting the mat to the screen and showing the
            // canvas run after this setup returns, not in the middle of it.
            Manager.UIContext.BeginInvoke(() =>
            {
                CanvasSettingManager.Instance.FitMatScaleToScreen(Manager);
                Manager.CanvasManager.Show();
            });

            // Same replacement as the object panel. Inserting at index 2 and then removing the
            // placeholder leaves the control panel at Subviews[2], where updateControlPanelVisible
            // and CanCollapse read it.
            vcControl = ViewUtil.CreateViewController<ControlViewModel>(ViewModel.ControlViewModelInstance);
            vcControl.View.Frame = controlView.Frame;
            vcControl.View.AutoresizingMask = controlView.AutoresizingMask;
            foreach (NSLayoutConstraint constraint in controlView.Constraints)
            {
                if (constraint.FirstAttribute == NSLayoutAttribute.Width)
                {
                    splitView.AddConstraint(NSLayoutConstraint.Create(vcControl.View,
                                                                      constraint.FirstAttribute,
                                                                      constraint.Relation,
                                                                      constraint.Multiplier,
                                                                      constraint.Constant));
                }
            }
            splitView.InsertArrangedSubview(vcControl.View, 2);
            splitView.RemoveArrangedSubview(controlView);

            // When replacement succeeds, autoresizing translation is turned off so that only the
            // explicit constraints apply. The toolbar is then pinned to its superview's top, right
            // and left edges with zero offset.
            vcToolBar = ReplacePlaceHolderViewAndConstraintsWithViewModel<ToolBarViewModel>(toolbarView, ViewModel.ToolBarViewModelInstance);
            if (vcToolBar != null)
            {
                var parent = vcToolBar.View.Superview;
                vcToolBar.View.TranslatesAutoresizingMaskIntoConstraints = false;
                ViewUtil.addConstraint(vcToolBar.View,
                                       parent,
                                       NSLayoutAttribute.Top,
                                       NSLayoutAttribute.Top,
                                       NSLayoutRelation.Equal,
                                       1,
                                       0);
                ViewUtil.addConstraint(vcToolBar.View,
                                       parent,
                                       NSLayoutAttribute.Right,
                                       NSLayoutAttribute.Right,
                                       NSLayoutRelation.Equal,
                                       1,
                                       0);
                ViewUtil.addConstraint(vcToolBar.View,
                                       parent,
                                       NSLayoutAttribute.Left,
                                       NSLayoutAttribute.Left,
                                       NSLayoutRelation.Equal,
                                       1,
                                       0);
            }

            // The delegate holds this controller so it can read and reset the collapse flags.
            splitView.Delegate = new MainSplitViewDelegate(this);

            // Both collections create their items from ControlItemController under the
            // "ControlItem" identifier. Their data sources and delegates are fed by the control
            // view model and the main view model.
            controlModeCollection.RegisterClassForItem(typeof(ControlItemController), "ControlItem");
            controlModeCollection.DataSource = new DataSource.ControlDataSource(ViewModel.ControlViewModelInstance);
            controlModeCollection.Delegate = new DataSource.ControlModeDelegate(ViewModel.ControlViewModelInstance, controlModeCollection);

            objectModeCollection.RegisterClassForItem(typeof(ControlItemController), "ControlItem");
            objectModeCollection.DataSource = new DataSource.ObjectDataSource(ViewModel);
            objectModeCollection.Delegate = new DataSource.ObjectModeDelegate(ViewModel, objectModeCollection);

            //ボタンカタログ
            buttonCatalog.ToggledState = ViewModel.ContentsCatalogSelected;
            buttonCatalog.ToolTip = CraftNative.Resources.Strings.Resources.TOOLTIP_CONTENTS;
            // Kept in a field for the controller's lifetime. Every DockFloatMessage reloads the
            // control collection.
            messageReceiver = new MvxMessageReceiver<DockFloatMessage>(message => UpdateFloatableViews(message));


            //オブジェクト切替ボタン
            buttonShape.ToggledState = ViewModel.ObjectShapeSelected;
            buttonShape.ToolTip = CraftNative.Resources.Strings.Resources.TOOLTIP_SHAPES;

            // メインメニューセットアップ
            MainMenuUtils.SetMainMenuTarget(this);
            // The menu target and hidden items are set first. After that the splash is closed
            // through the login service and all main menu items are enabled.
            MainMenuUtils.SetHiddenForMainMenu(ViewModel);

            // Close splash screen
            CDI.Resolve<ILoginService>().CloseSplash();
            MainMenuUtils.SetEnableForAllMainMenu(true);

            // Three canvas message handlers are registered, each for its own list of message ids.
            Manager.MessageCenter.AddReceiver(localRightMouseDown, new int[]{
                503, 206, 602
            });
            Manager.MessageCenter.AddReceiver(localRightMouseUp, new int[]{
                207, 504, 603
            });
            Manager.MessageCenter.AddReceiver(localLeftMouseUp, new int[]{
                209, 501, 604
            });

            // The `as` cast gives null if the scroll view is not a ScrollViewerWrapper, and
            // reading MenuDelegate then throws.
            canvasContextMenu.Delegate = ((Manager.CanvasManager.ScrollView) as ScrollViewerWrapper).MenuDelegate;
        }

        /// <summary>
        /// One-shot permissions. An update*PanelVisible method sets a flag just before moving a
        /// divider to hide a panel, and CanCollapse clears it when it allows that single collapse.
        /// Other collapse requests are refused.
        /// </summary>
        bool CanCollapseObjectDivider { get; set; }
        bool CanCollapseControlDivider { get; set; }

        /// <summary>
        /// Looked up again on each access, first by tag 10001 in the main menu and then by tag
        /// 10002 in that item's submenu. It throws if either item or the submenu is missing.
        /// </summary>
        NSMenuItem RecentFileMenuItem => NSApplication.SharedApplication.MainMenu.ItemWithTag(10001).Submenu.ItemWithTag(10002);

        /// <summary>
        /// The only binding here keeps buttonShape.Enabled in step with ObjectShapeEnabled. Apply
        /// is what starts it.
        /// </summary>
        protected override void SetBindings()
        {
            var set = this.CreateBindingSet<MainViewController, MainViewModel>();
            set.Bind(buttonShape).For(v => v.Enabled).To(vm => vm.ObjectShapeEnabled);
            set.Apply();
        }

        /// <summary>
        /// Panels and the object list are synced to the current view-model state before handlers
        /// and key monitors are added. ViewWillDisappear removes exactly these.
        /// </summary>
        public override void ViewWillAppear()
        {
            base.ViewWillAppear();

            updateObjectPanelVisible();
            updateControlPanelVisible();

            ViewModel.PropertyChanged += ViewModel_PropertyChanged;

	        ViewModel.CanvasViewModelInstance.ToolModeChanged += CanvasViewModel_ToolModeChanged;

            // Local monitors see only this application's key events. Each returns the event, or
            // null to swallow it. The tokens are kept for RemoveMonitor.
            keyDownObj = NSEvent.AddLocalMonitorForEventsMatchingMask(NSEventMask.KeyDown, localKeyDown);
            keyUpObj = NSEvent.AddLocalMonitorForEventsMatchingMask(NSEventMask.KeyUp, localKeyUp);

            //ターゲットモード設定
            updateObjectList();

            //最近使ったファイル
            updateRecentFilesSubmenu(RecentFileMenuItem, ViewModel.RecentFilesCollection);
        }

        public override void ViewWillDisappear()
        {
            NSEvent.RemoveMonitor(keyDownObj);
            NSEvent.RemoveMonitor(keyUpObj);

            ViewModel.CanvasViewModelInstance.ToolModeChanged -= CanvasViewModel_ToolModeChanged;

            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            base.ViewWillDisappear();
        }

        #region NSSplitViewDelegate

        /// <summary>
        /// Decides collapse rights by position: index 0 is the object panel and index 2 the control
        /// panel.
        /// </summary>
        class MainSplitViewDelegate : NSSplitViewDelegate
        {
            MainViewController parent;
            public MainSplitViewDelegate(MainViewController vc)
            {
                parent = vc;
            }

            /// <summary>
            /// Returns true once after the matching flag is set and resets it. So a panel collapses
            /// only through the programmatic hide path, not by dragging its divider.
            /// </summary>
            public override bool CanCollapse(NSSplitView splitView, NSView subview)
            {
                if (subview.IsEqual(splitView.Subviews[0]) && parent.CanCollapseObjectDivider)
                {
                    parent.CanCollapseObjectDivider = false;
                    return true;
                }
                if (subview.IsEqual(splitView.Subviews[2]) && parent.CanCollapseControlDivider)
                {
                    parent.CanCollapseControlDivider = false;
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Every divider is hidden, whatever its index.
            /// </summary>
            public override bool ShouldHideDivider(NSSplitView splitView, nint dividerIndex)
            {
                return true;
            }
        }
        #endregion

        #region ViewModel event

        /// <summary>
        /// Dispatches on the property name. Every branch but the last returns, and two names share
        /// the last branch, which refreshes hidden main menu items.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ObjectSplitterIsVisible")
            {
                updateObjectPanelVisible();
				return;
            }

            if (e.PropertyName == "ControlSplitterIsVisible")
            {
                updateControlPanelVisible();
                return;
            }

            if (e.PropertyName == "SelectedObjectMode")
            {
                updateObjectList();
                return;
            }

            //最近使ったファイル
            if (e.PropertyName == "RecentFilesCollection")
            {
                updateRecentFilesSubmenu(RecentFileMenuItem, ViewModel.RecentFilesCollection);
                return;
            }

            if (e.PropertyName == "ContentsCatalogSelected")
            {
                buttonCatalog.ToggledState = ViewModel.ContentsCatalogSelected;
                return;
            }

            if (e.PropertyName == "ActivatedPremiumMenu" || e.PropertyName == "ActivatedExportPDF")
            {
                MainMenuUtils.SetHiddenForMainMenu(ViewModel);
            }
        }

	    /// <summary>
	    /// With a selected mode, the shape button is toggled on only for the Shape type. With no
	    /// mode, the collection's selection is cleared. The collection reloads in both cases.
	    /// </summary>
	    private void updateObjectList()
	    {
		    if (ViewModel.SelectedObjectMode != null)
		    {
			    buttonShape.ToggledState = ViewModel.SelectedObjectMode.Type == ObjectTypes.Shape;
		    }
		    else
		    {
			    objectModeCollection.SelectionIndexes = new NSIndexSet();
		    }
		    objectModeCollection.ReloadData();
	    }

	    /// <summary>
	    /// Reloads the object mode items whenever the canvas tool mode changes.
	    /// </summary>
	    private void CanvasViewModel_ToolModeChanged()
	    {
		    objectModeCollection.ReloadData();
	    }

	    /// <summary>
	    /// Example: hiding a 240-point-wide panel stores 240 and moves divider 0 to 0, and
	    /// CanCollapse then allows the collapse. Showing it again moves divider 0 back to 240. If
	    /// the panel is shown before it was ever hidden, the stored width is still 0.
	    /// </summary>
	    private void updateObjectPanelVisible()
        {
            if (ViewModel.ObjectSplitterIsVisible)
            {
				splitView.SetPositionOfDivider(latestObjectPanelWidth, 0);
                buttonShape.ToggledState = true;
			}
			else
			{
                // An already collapsed panel would report its collapsed width, so returning here
                // keeps the stored width from being overwritten.
                if (splitView.IsSubviewCollapsed(splitView.Subviews[0])) return;

                CanCollapseObjectDivider = true;
                latestObjectPanelWidth = splitView.Subviews[0].Bounds.Width;
				splitView.SetPositionOfDivider(0, 0);
                buttonShape.ToggledState = false;
			}
        }
        
	    /// <summary>
	    /// Divider 1 is placed from the right edge. With a split view 1200 points wide and a stored
	    /// width of 300, showing puts it at 900. Hiding stores the current width and pushes the
	    /// divider to the full width.
	    /// </summary>
	    private void updateControlPanelVisible()
	    {
		    if (ViewModel.ControlSplitterIsVisible)
		    {
				splitView.SetPositionOfDivider(splitView.Bounds.Width - latestControlPanelWidth, 1);
			}
			else
			{
                if (splitView.IsSubviewCollapsed(splitView.Subviews[2])) return;

                CanCollapseControlDivider = true;
			    latestControlPanelWidth = splitView.Subviews[2].Bounds.Width;
				splitView.SetPositionOfDivider(splitView.Bounds.Width, 1);
			}
	    }

	    #endregion

        /// <summary>
        /// Default to 0 and are updated only when a panel is hidden.
        /// </summary>
        nfloat latestObjectPanelWidth;
        nfloat latestControlPanelWidth;

		#region key event

        NSObject keyDownObj;
        NSObject keyUpObj;

        /// <summary>
        /// Delete counts as point removal only while the element manager is active and point
        /// control can run. Such a key is sent to the view model and then swallowed by returning
        /// null. Other special keys are sent too but still pass on to the responder chain. Ignored
        /// contexts send nothing and swallow nothing.
        /// </summary>
        NSEvent localKeyDown(NSEvent theEvent)
        {
            var removePoint = !shouldIgnoreKeyEvent() && isRemovePoint(theEvent);
            if (!shouldIgnoreKeyEvent())
            {
                if (removePoint || isSpecialKey(theEvent))
                {
                    if (shouldSendKeyEvent(theEvent))
                    {
                        ViewModel.ViewPreviewKeyDownHandler(this, createKeyEventArgs(theEvent, true));
                    }
                }
            }

            if (removePoint) return null;

            return theEvent;
        }

		/// <summary>
		/// Key-up events are always passed on. Only special keys that are not ignored reach the
		/// view model.
		/// </summary>
		NSEvent localKeyUp(NSEvent theEvent)
        {
            if (!shouldIgnoreKeyEvent() && isSpecialKey(theEvent) && shouldSendKeyEvent(theEvent))
			{
				ViewModel.ViewPreviewKeyUpHandler(this, createKeyEventArgs(theEvent, false));
			}
			return theEvent;
		}

        /// <summary>
        /// KeyDown/KeyUp通知で無視するパターンか判定する.
        /// </summary>
        /// <returns><c>true</c>, if KeyEvent をハンドルすべきではないと判定したとき, <c>false</c> otherwise.</returns>
        private bool shouldIgnoreKeyEvent()
        {
            // Keys typed into a text view or web view, or while any modal window is open, belong
            // to those controls, not to the canvas.
            if (NSApplication.SharedApplication.KeyWindow?.FirstResponder is NSTextView) return true;
            if (NSApplication.SharedApplication.KeyWindow?.FirstResponder is WKWebView) return true;

            if (NSApplication.SharedApplication.ModalWindow != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Singule-Structureのデータ点除去をキャンセルする必要があるかを判定する
        /// </summary>
        /// <returns><c>true</c>, if キャンセルが必要だと判断したとき, <c>false</c> otherwise.</returns>
        /// <param name="theEvent">該当するEvent.</param>
	    private bool isRemovePoint(NSEvent theEvent)
	    {
            return Manager.ElementManager.IsActive()
                && ViewModel.ToolBarViewModelInstance.CanExecutePointControl
                && theEvent.KeyCode == (ushort)KeyCodeMap.keyCode_Delete;
	    }

        /// <summary>
        /// 特殊なキーコードかを判定する.
        /// </summary>
        /// <returns><c>true</c>, if the key is a special key, <c>false</c> otherwise.</returns>
        /// <param name="theEvent">Event value.</param>
        private bool isSpecialKey(NSEvent theEvent)
        {
            // Example: Shift+Up returns true, Cmd+Left or Shift+A returns false as a shortcut, and
            // plain Left is left to KeyCodeUtil. Control is not tested here, so Control
            // combinations also fall through to KeyCodeUtil.
            NSEventModifierMask mask = theEvent.ModifierFlags;

            if ((mask & NSEventModifierMask.ShiftKeyMask) != 0)
            {
                // Shift+矢印キーは特殊キーとして扱う
                var keyCode = theEvent.KeyCode;
                if (keyCode == (ushort)KeyCodeMap.keyCode_Left
                || keyCode == (ushort)KeyCodeMap.keyCode_Right
                || keyCode == (ushort)KeyCodeMap.keyCode_Down
                || keyCode == (ushort)KeyCodeMap.keyCode_Up)
                {
                    return true;
                }
            }

            if ((mask & NSEventModifierMask.ShiftKeyMask) != 0
                || (mask & NSEventModifierMask.CommandKeyMask) != 0
                || (mask & NSEventModifierMask.AlternateKeyMask) != 0)
            {
                // shortcut key
                return false;
            }
                  
            return KeyCodeUtil.IsSpecifiedKeyCode(theEvent.KeyCode);
        }

        /// <summary>
        /// プレビュー用のキーイベントを送信すべきかを判定する.
        /// 
        /// 条件:
        /// - SPACEキーがマウスボタン押下中に押された場合を除く
        /// </summary>
        /// <returns><c>true</c>, if プレビュー用のキーイベントだと判定したとき, <c>false</c> otherwise.</returns>
        /// <param name="theEvent">Event.</param>
        bool shouldSendKeyEvent(NSEvent theEvent)
        {
            // Bit 0 of CurrentPressedMouseButtons is the primary button and bit 1 the secondary
            // one.
            if (theEvent.KeyCode == (ushort)KeyCodeMap.keyCode_Space &&
                ((NSEvent.CurrentPressedMouseButtons & (1 << 0)) != 0 ||
                (NSEvent.CurrentPressedMouseButtons & (1 << 1)) != 0))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A left button release opens the context menu only when InputDevices.Keyboard.RawControl
        /// is set.
        /// </summary>
        private void localLeftMouseUp(SCMessageBase msg)
        {
            if (InputDevices.Keyboard.RawControl)
            {
                showCanvasContextMenuIfNeeded(NSEvent.CurrentMouseLocation);
            }
        }

        /// <summary>
        /// A right button release always tries to open the context menu.
        /// </summary>
        private void localRightMouseUp(SCMessageBase msg)
        {
            showCanvasContextMenuIfNeeded(NSEvent.CurrentMouseLocation);
        }

        private void localRightMouseDown(SCMessageBase msg)
        {
        }

		/// <summary>
		/// The point is the screen mouse location at the time of the call. The menu is built and
		/// shown 100 ms later on the main thread, so its items reflect ContextMenuItemCollection
		/// after that delay.
		/// </summary>
		void showCanvasContextMenuIfNeeded(CGPoint point)
        {
            Task.Run(showCanvasContextMenu);
            
            async Task showCanvasContextMenu()
            {
                await Task.Delay(100);
                
                InvokeOnMainThread(() => {
                    // The shared menu is emptied and rebuilt on every pop-up. With a null view,
                    // PopUpMenu reads the point in screen coordinates.
                    canvasContextMenu.RemoveAllItems();
                    CommonUtil.MakeMenuListFromList(ViewModel.CanvasViewModelInstance.ContextMenuItemCollection, canvasContextMenu, null);
                    canvasContextMenu.PopUpMenu(null, point, null);
                });
            }
        }

        /// <summary>
        /// Maps the AppKit key code through KeyCodeConverter. It passes isDown and its inverse as a
        /// pair, then the Shift, Command and Option flags from the modifier mask.
        /// </summary>
        SCKeyEventArgs createKeyEventArgs(NSEvent theEvent, bool isDown)
        {
            NSEventModifierMask mask = theEvent.ModifierFlags;

            return new ScanCanvas.Structures.SCKeyEventArgs
                (ScanCanvas.Structures.KeyCodeConverter.ToSCKey(theEvent.KeyCode),
                 isDown,
                 !isDown,
                 ((mask & NSEventModifierMask.ShiftKeyMask) != 0),
                 ((mask & NSEventModifierMask.CommandKeyMask) != 0),
                 ((mask & NSEventModifierMask.AlternateKeyMask) != 0));
        }

		#endregion

        #region MvxMessage

        MvxMessageReceiver<DockFloatMessage> messageReceiver;

        /// <summary>
        /// Ignores the message contents. Any dock or float change just reloads the control items.
        /// </summary>
        void UpdateFloatableViews(DockFloatMessage message)
        {
            controlModeCollection.ReloadData();
        }
        #endregion

        #region Main menu

        /// <summary>
        /// Senders that are not menu items are ignored. The key window's first responder and
        /// whether a modal window is open are passed along so MainMenuUtils can decide per item.
        /// </summary>
        [Action("MainMenuItemClicked:")]
        public void MainMenuItemClicked(NSObject sender)
        {
            var item = sender as NSMenuItem;
            if (item != null)
            {
                MainMenuUtils.Execute(ViewModel, item, NSApplication.SharedApplication.KeyWindow?.FirstResponder, NSApplication.SharedApplication.ModalWindow != null);
            }
        }

        /// <summary>
        /// AppKit calls this before it shows or acts on an item targeting this controller. The
        /// label is updated first, then the enabled state is returned.
        /// </summary>
        [Export("validateMenuItem:")]
        public bool ValidateMenuItem(NSMenuItem item)
        {
            MainMenuUtils.UpdateLabelText(ViewModel, item);
            return MainMenuUtils.GetEnabled(ViewModel, item, NSApplication.SharedApplication.KeyWindow?.FirstResponder, NSApplication.SharedApplication.ModalWindow != null);
        }

        /// <summary>
        /// Lets AppKit send menu actions here even while a modal window runs. Per-item decisions
        /// still get the modal flag.
        /// </summary>
        [Preserve]
        [Export("worksWhenModal")]
        public bool WorksWhenModal => true;

        /// <summary>
        /// Created once with the controller and reused. Its delegate is assigned in
        /// InitializeViews.
        /// </summary>
        NSMenu canvasContextMenu = new NSMenu();

        /// <summary>
        /// Closing the main window quits the whole application.
        /// </summary>
        protected override void OnWindowClose()
        {
            base.OnWindowClose();
            NSApplication.SharedApplication.Terminate(this);
        }

        //最近使ったファイル
        static void updateRecentFilesSubmenu(NSMenuItem item, List<RecentFilesMenuItem> recentFiles)
        {
            // An empty list removes the submenu and disables the item. Otherwise the existing
            // submenu is cleared, or a new one is made, and each file gets an item running its own
            // Command. A null list throws.
            if (recentFiles.Count > 0)
            {
                if (item.HasSubmenu)
                {
                    item.Submenu.RemoveAllItems();
                }
                else
                {
                    item.Submenu = new NSMenu();
                }

                foreach (var recentFile in recentFiles)
                {
                    // The foreach variable is captured once per iteration, so each item's action
                    // runs its own file's command.
                    var subItem = new NSMenuItem(recentFile.DisplayName, "", (o, e) =>
                    {
                        recentFile.Command.Execute();
                    })
                    { ToolTip = recentFile.ToolTip };

                    item.Submenu.AddItem(subItem);
                }

                item.Enabled = true;
            }
            else
            {
                item.Submenu = null;
                item.Enabled = false;
            }
        }

        #endregion

        #region Buttons
        //カタログの切り替えボタン
        [Action("buttonCatalogPushed:")]
        void buttonCatalogPushed(NSObject sender)
        {
            // The analytics event is sent before the state changes.
            CDI.Resolve<IGoogleAnalyticsService>().TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_CanvasProject, "", 1);

            // The button flips itself and then pushes the new state. The view model's
            // ContentsCatalogSelected change then sets the same state on the button again.
            buttonCatalog.ToggledState = !buttonCatalog.ToggledState;
            ViewModel.ContentsCatalogSelected = buttonCatalog.ToggledState;
        }

        //オブジェクト切り替えボタン
        [Action("buttonShapePushed:")]
        void buttonShapePushed(NSObject sender)
        {
            // The object collection is reloaded only when the shape panel is switched on.
            buttonShape.ToggledState = !buttonShape.ToggledState;
            ViewModel.ObjectShapeSelected = buttonShape.ToggledState;
            if (buttonShape.ToggledState)
            {
                objectModeCollection.ReloadData();
            }
        }

        #endregion

        #region Outlets

        /// <summary>
        /// Outlets are connected from the nib and are valid from InitializeViews onward.
        /// </summary>
        [Outlet]
        ToggleButton buttonCatalog { get; set; }

        [Outlet]
        ToggleButton buttonShape { get; set; }

        [Outlet]
        NSView canvasView { get; set; }

        [Outlet]
        NSCollectionView controlModeCollection { get; set; }

        [Outlet]
        NSView controlView { get; set; }

        [Outlet]
        NSCollectionView objectModeCollection { get; set; }

        [Outlet]
        NSView objectView { get; set; }

        [Outlet]
        NSSplitView splitView { get; set; }

        [Outlet]
        NSView toolbarView { get; set; }

        /// <summary>
        /// Disposes each outlet that is set and nulls it, so a repeated call skips ones already
        /// released.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (buttonCatalog != null)
            {
                buttonCatalog.Dispose();
                buttonCatalog = null;
            }

            if (buttonShape != null)
            {
                buttonShape.Dispose();
                buttonShape = null;
            }

            if (canvasView != null)
            {
                canvasView.Dispose();
                canvasView = null;
            }

            if (controlModeCollection != null)
            {
                controlModeCollection.Dispose();
                controlModeCollection = null;
            }

            if (controlView != null)
            {
                controlView.Dispose();
                controlView = null;
            }

            if (objectModeCollection != null)
            {
                objectModeCollection.Dispose();
                objectModeCollection = null;
            }

            if (objectView != null)
            {
                objectView.Dispose();
                objectView = null;
            }

            if (splitView != null)
            {
                splitView.Dispose();
                splitView = null;
            }

            if (toolbarView != null)
            {
                toolbarView.Dispose();
                toolbarView = null;
            }
        }

        #endregion
    }
}

/*
 * Moves panels between the main window and separate floating windows, choosing the panel by the
 * view model's runtime type. Each panel kind has one FloatDialogController field that is created
 * on its first float and then reused; docking only closes that window and leaves the field set.
 * The object panel gets its own view controller marked as floated and is placed at the main
 * window's left edge past the sidebar. The other five panels are wrapped in a
 * ControlFloatViewModel that holds this service and are placed at the right edge. View models of
 * any other type are ignored by both entry points.
 */
using AppKit;
using CoreGraphics;
using MvvmCross.Core.ViewModels;
using CraftNative.Core.Services;
using CraftNative.Core.ViewModels;
using CraftNative.Mac.Utils;
using CraftNative.Mac.Views;
using CraftNative.Mac.Views.Windows;
using AppResources = CraftNative.Resources.Strings.Resources;
using Foundation;

namespace CraftNative.Mac.Services
{
    internal class DockFloatWindowService : DialogServiceBase, IDockFloatWindowService
    {
        /// <summary>
        /// One cached controller per panel kind, null until that panel is floated for the first
        /// time.
        /// </summary>
        private FloatDialogController windowObject;
        private FloatDialogController windowProperty;
        private FloatDialogController windowEdit;
        private FloatDialogController windowRhinestone;
        private FloatDialogController windowLayer;
        private FloatDialogController windowEditArea;

        const int minObjectWidth = 270; // リボンの最大幅+padding 10+10+1(divider)
        const int minControlWidth = 256; // リボン最小幅+padding 10+10+1(divider)
        /// <summary>
        /// Minimum height shared by every floating panel, applied again on each float together with
        /// the minimum width for that kind.
        /// </summary>
        const int minWindowHeight = 500;

        /// <summary>
        /// Distance kept between a floated panel and the main window's left or right edge when the
        /// panel is positioned.
        /// </summary>
        const int sideBarWidth = 48;

        public void ShowFloatWindow(MvxViewModel vm, double height, double width)
        {
            // Type tests run in order and the first match wins; a view model that matches none of
            // them leaves every window as it is.
            if (vm is ObjectViewModel)
            {
                floatObjectView((ObjectViewModel) vm, height, width);
                return;
            }
            if (vm is PropertyViewModel)
            {
                floatControlView(ref windowProperty, vm, height, width, AppResources.TITLE_PROPERTY);
                return;
            }
            if (vm is EditViewModel)
            {
                floatControlView(ref windowEdit, vm, height, width, AppResources.TITLE_EDIT);
                return;
            }
            if (vm is RhinestoneViewModel)
            {
                floatControlView(ref windowRhinestone, vm, height, width, AppResources.TITLE_RHINESTONE);
                return;
            }
            if (vm is LayerViewModel)
            {
                floatControlView(ref windowLayer, vm, height, width, AppResources.TITLE_LAYER);
                return;
            }
            if (vm is EditAreaViewModel)
            {
                floatControlView(ref windowEditArea, vm, height, width, AppResources.TITLE_ARTBOARD);
                return;
            }
        }

        public void CloseFloatWindow(MvxViewModel vm)
        {
            if (vm is ObjectViewModel)
            {
                dockObjectView((ObjectViewModel)vm);
                return;
            }
            if (vm is PropertyViewModel)
            {
                dockControlView(windowProperty);
                return;
            }
            if (vm is EditViewModel)
            {
                dockControlView(windowEdit);
                return;
            }
            if (vm is RhinestoneViewModel)
            {
                dockControlView(windowRhinestone);
                return;
            }
            if (vm is LayerViewModel)
            {
                dockControlView(windowLayer);
                return;
            }
            if (vm is EditAreaViewModel)
            {
                dockControlView(windowEditArea);
                return;
            }
        }

        /// <summary>
        /// Closes the floated object panel's window if one was ever created; the controller stays
        /// in windowObject and is shown again on the next float.
        /// </summary>
        private void dockObjectView(MvxViewModel vm)
        {
            if (windowObject is not null)
            {
                windowObject.Window.Close();
            }
        }

        private void floatObjectView(ObjectViewModel vm, double height, double width)
        {
            // Only the first float builds the view controller; later floats reposition and show
            // the same window.
            if (windowObject is null)
            {
                var objVc = ViewUtil.CreateViewController(vm) as ObjectViewController;
                objVc.IsFloatedView = true;
                windowObject = new FloatDialogController(objVc);
            }

            // Without a main window the frame is not set, and the window keeps whatever frame it
            // already had.
            if (MainWindow is not null)
            {
                // Example: a main frame X of 100 gives x 148, so the panel starts just past the
                // 48-point sidebar; y equals the main frame's Y, so the two bottoms line up in
                // AppKit's bottom-left coordinates.
                var x = MainWindow.Frame.X + sideBarWidth;
                var y = MainWindow.Frame.Y;
                windowObject.Window.SetFrame(new CGRect(x, y, width, height), true);
            }
            windowObject.Window.MinSize = new CGSize(minObjectWidth, minWindowHeight);
            windowObject.ShowWindow(null);
        }

        private void dockControlView(FloatDialogController window)
        {
            if (window is not null)
            {
                window.Close();
            }
        }

        /// <summary>
        /// window is passed by ref so that a controller created here is stored back into the
        /// caller's field, such as windowProperty.
        /// </summary>
        private void floatControlView(ref FloatDialogController window, MvxViewModel vm, double height, double width, string title)
        {
            if (window is null)
            {
                // The panel's view model is wrapped together with this service before a view
                // controller is built for it.
                var cfvm = new ControlFloatViewModel(vm, this);
                var targetVc = ViewUtil.CreateViewController(cfvm);
                window = new FloatDialogController(targetVc);
                window.Window.Title = targetVc.Title;
            }

            if (MainWindow is not null)
            {
                // Right-aligns the panel: a main X of 100, a main width of 1200 and a panel width
                // of 300 give x 952, so the panel's right edge at 1252 sits 48 points inside the
                // main window's right edge at 1300.
                var x = (MainWindow.Frame.X + MainWindow.Frame.Width) - sideBarWidth - width;
                var y = MainWindow.Frame.Y;
                window.Window.SetFrame(new CGRect(x, y, width, height), true);
            }
            window.Window.MinSize = new CGSize(minControlWidth, minWindowHeight);
            window.ShowWindow(null);
        }
    }
}

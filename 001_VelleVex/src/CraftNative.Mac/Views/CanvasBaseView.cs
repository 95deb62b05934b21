/*
 * Hosts the drawing canvas and accepts drag-and-drop. CreateManager sets up the main canvas
 * manager for a given view model, registers this view for dragged objects and keeps the view model
 * in canvasViewModel. Releasing either mouse button clears keyboard focus in every window.
 * DraggingEntered decides whether an incoming drag is accepted, and getObjectData maps a dragged
 * item's Section and Position to an entry of the selected category.
 */
using System;
using System.Linq;
using Foundation;
using AppKit;
using ObjCRuntime;
using CraftNative.Core.ViewModels;
using CraftNative.Core.DisplayObjects;
using CraftNative.Mac.Views.Cell;
using ScanCanvas;
using ScanCanvas.InputDevices;
using ScanCanvas.Canvas;
using ScanCanvas.Geometry.UnitConverter;
using ScanCanvas.Text;
using CraftNative.Mac.Utils;

namespace CraftNative.Mac.Views
{
    [Register("CanvasBaseView")]
    public partial class CanvasBaseView : SCLFlippedView
    {
        /// <summary>
        /// Set on each DraggingEntered call: true only when the pasteboard can supply a
        /// DraggedObject.
        /// </summary>
        bool receivingDrag = false;
        public CanvasBaseView (IntPtr handle) : base (handle)
        {
			Initialize();
        }

		[Export("initWithCoder:")]
        public CanvasBaseView (Foundation.NSCoder coder) : base (coder)
        {
			Initialize();
        }

		void Initialize()
		{
        }

        public ObjectViewModel ObjectViewModel { get; set; }

        public CanvasViewModel canvasViewModel;

        public void CreateManager(CanvasViewModel viewModel)
		{
            // The main manager gets a canvas of 6 by 12 inches and a selector size of 0.04359.
            var manager = viewModel.AddNewManager(
                creator: new CanvasCreator(view: this),
                diService: new DependencyInjectionService(),
                canvasSize: new UnitVec2(6d, 12d, Unit.Inch),
                managerType: DrawableViewModel.ManagerType.Main,
                selectorSize: 0.04359f
                );
            // These two modifier-key combinations both turn on multiple selection of element
            // points.
            manager.ElementManager.ElementPointMultipleSelectionConfig.Register(new ModifierKeyCombination(false, false, true, false));
            manager.ElementManager.ElementPointMultipleSelectionConfig.Register(new ModifierKeyCombination(false, false, false, true));

            TextPath.OS = OsType.macOS;
            // Drag registration comes last, so drops are accepted only after the manager exists.
            StartCaptureDrag(viewModel);
		}
        public override void MouseUp(NSEvent theEvent)
        {
            base.MouseUp(theEvent);
            EndEditing();
        }

        public override void RightMouseUp(NSEvent theEvent)
        {
            base.RightMouseUp(theEvent);
            EndEditing();
        }

        void EndEditing()
        {
            var windows = WindowManager.Windows;
            foreach (NSWindow window in windows)
            {
                // Passing null makes the window itself the first responder, which ends any text
                // editing in progress.
                window.MakeFirstResponder(null);
            }
        }

        public void StartCaptureDrag(CanvasViewModel vm)
        {
            RegisterForDraggedTypes(DraggedObject.DraggedObjectType);
            canvasViewModel = vm;
        }

        public override NSDragOperation DraggingEntered(NSDraggingInfo sender)
        {
            Class[] classType = new Class[] { new Class("DraggedObject") };
            // The pasteboard is asked only whether it can read the class; nothing is read from it
            // yet.
            this.receivingDrag = sender.DraggingPasteboard.CanReadObjectForClasses(classType, null);

            return receivingDrag ? NSDragOperation.Copy : NSDragOperation.None;
        }

        ObjectData getObjectData(DraggedObject obj)
        {
            // First throws if no category has the selected category's type.
            var category = ObjectViewModel.ObjectCategoryCollection.First(x => x.Type == ObjectViewModel.SelectedCategory.Type);

            return category?.SubCategories[obj.Section].ObjectDatas[obj.Position];
        }
    }
}

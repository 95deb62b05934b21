/*
 * Creates the canvas manager for the sticker dialog, sized to a portrait sheet of the view model's
 * page size.
 */
using System;
using CraftNative.Core.Models;
using CraftNative.Core.ViewModels;
using CraftNative.Core.ViewModels.Sticker;
using Foundation;
using ScanCanvas;
using ScanCanvas.Canvas;
using ScanCanvas.Geometry.UnitConverter;

namespace CraftNative.Mac.Views
{
    // The sticker dialog's canvas: the sheet of the chosen page size.
    [Register("StickerCanvasView")]
    public class StickerCanvasView : SCLFlippedView
    {
        public StickerCanvasView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public StickerCanvasView(NSCoder coder) : base(coder)
        {
        }

        public void CreateManager(StickerCanvasViewModel viewModel)
        {
            // The page size is turned into a portrait mat type, and that mat's default size gives
            // the width and height used in pixels below.
            var page = CanvasManager.DefaultSize(CanvasAreaSizeManager.Instance.ConvertToCanvasMatType(viewModel.PageSize, CanvasAreaDirection.Portrait));
            viewModel.AddNewManager(new CanvasCreator(this), new DependencyInjectionService(), new UnitVec2(page.W, page.H, Unit.PX), DrawableViewModel.ManagerType.Empty, null);
        }
    }
}

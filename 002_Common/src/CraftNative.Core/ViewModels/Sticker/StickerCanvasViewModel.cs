using CraftNative.Core.Models;

namespace CraftNative.Core.ViewModels.Sticker
{
    // The sticker sheet: a page of the chosen size, with the print marks the machine finds the printed sheet by.
    public class StickerCanvasViewModel : DrawableViewModel
    {
        CanvasAreaType pageSize = CanvasAreaType.A4;

        public CanvasAreaType PageSize
        {
            get { return pageSize; }
            set
            {
                pageSize = value;
                if (Manager != null) InitializeManager();
            }
        }

        protected override void InitializeManager()
        {
            CanvasSettingManager.Instance.SetCanvasType(Manager, CanvasAreaSizeManager.Instance.ConvertToCanvasMatType(pageSize, CanvasAreaDirection.Portrait));
            Manager.CanvasManager.AlignMarkVisible = true;
            Manager.CanvasManager.FitToScreen();
        }
    }
}

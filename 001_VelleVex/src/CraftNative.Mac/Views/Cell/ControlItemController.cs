/*
 * Shows one collection item as an image view that also reports the pointer. LoadView creates an
 * ItemView for the item, and the image, tooltip text and enabled state all read and write that
 * view. A tooltip window given through SetCustomTooltip is shown when the pointer enters and
 * hidden when it leaves.
 */
using AppKit;
using CraftNative.Mac.Views.CustomTooltip;
using Foundation;

namespace CraftNative.Mac.Views.Cell
{
    // An icon of the mode and panel collections: enabled or not, with its tooltip, or a custom tooltip shown while the pointer is over it.
    [Register("ControlItemController")]
    public class ControlItemController : NSCollectionViewItem
    {
        CustomTooltipWindowController customTooltip;

        public override void LoadView()
        {
            // Image and IsEnabled cast View to NSImageView, which holds because the view made here
            // is an ItemView; the Item back reference lets its mouse handlers reach customTooltip.
            View = new ItemView { Item = this };
        }

        NSImageView ImageView => (NSImageView)View;

        public NSImage Image
        {
            get => ImageView.Image;
            set => ImageView.Image = value;
        }

        public string Tooltip
        {
            get => View.ToolTip;
            set => View.ToolTip = value;
        }

        public bool IsEnabled
        {
            get => ImageView.Enabled;
            set => ImageView.Enabled = value;
        }

        public void SetCustomTooltip(CustomTooltipWindowController tooltip)
        {
            customTooltip = tooltip;
        }

        class ItemView : NSImageView
        {
            public ControlItemController Item { get; set; }

            /// <summary>
            /// With no window set through SetCustomTooltip, the null-conditional call makes both
            /// pointer handlers do nothing.
            /// </summary>
            public override void MouseEntered(NSEvent theEvent) => Item.customTooltip?.ShowTooltip(this);

            public override void MouseExited(NSEvent theEvent) => Item.customTooltip?.HideTooltip();
        }
    }
}

/*
 * Collection view item for one tiling entry: file name, warning icon and thumbnail. Its three
 * outlets come from the interface file, and SetTileContent fills them from a
 * TilingFCMDisplayObject.
 */
using System;

using Foundation;
using AppKit;
using CraftNative.Core.DisplayObjects;

namespace CraftNative.Mac.Views.Cell
{
    [Register ("TilingSettingCollectionItemView")]
    public class TilingSettingCollectionItemView : NSCollectionViewItem
    {
        public TilingSettingCollectionItemView (IntPtr handle) : base (handle) 
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public TilingSettingCollectionItemView(NSCoder coder) : base (coder)
        {
            Initialize();
        }

        void Initialize()
        {
            
        }

        /// <summary>
        /// Needs the outlets connected; it overwrites all three each time, so reused items keep
        /// nothing from an earlier tile.
        /// </summary>
        public void SetTileContent(TilingFCMDisplayObject tile)
        {
            labelFileName.StringValue = tile.FileName;
            imageWarning.Hidden = !tile.HasWarning;
            // Cleared first, so a tile with no thumbnail shows nothing rather than the previous
            // tile's image.
            imageThumbnail.Image = null;
            if (!string.IsNullOrEmpty(tile.ThumbnailImage))
            {
                // ThumbnailImage holds Base64 text, and characters outside the Base64 alphabet are
                // skipped while decoding.
                NSImage img = new NSImage(new NSData(tile.ThumbnailImage, NSDataBase64DecodingOptions.IgnoreUnknownCharacters));
                imageThumbnail.Image = img;
            }
        }

        [Outlet]
        AppKit.NSImageView imageThumbnail { get; set; }

        [Outlet]
        AppKit.NSImageView imageWarning { get; set; }

        [Outlet]
        AppKit.NSTextField labelFileName { get; set; }
        
        /// <summary>
        /// Disposes and nulls each outlet; none may be used afterwards.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (imageThumbnail != null) {
                imageThumbnail.Dispose ();
                imageThumbnail = null;
            }

            if (imageWarning != null) {
                imageWarning.Dispose ();
                imageWarning = null;
            }

            if (labelFileName != null) {
                labelFileName.Dispose ();
                labelFileName = null;
            }
        }
    }
}

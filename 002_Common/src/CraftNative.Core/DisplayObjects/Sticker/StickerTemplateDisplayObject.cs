using CraftNative.Core.Models.Sticker;
using MvvmCross.Core.ViewModels;

namespace CraftNative.Core.DisplayObjects.Sticker
{
    // A sticker template: its background image (base64) and the text the user writes on it, in points of the image.
    public class StickerTemplateDisplayObject : MvxNotifyPropertyChanged
    {
        public string ImageData { get; set; }

        public double ImageWidth { get; set; }

        public double ImageHeight { get; set; }

        string text;
        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                RaisePropertyChanged(() => Text);
            }
        }

        public StickerFontFamily FontFamily { get; set; }

        public StickerFontStyle FontStyle { get; set; }

        public double FontSize { get; set; }

        public string FontColor { get; set; }

        public double TextX { get; set; }

        public double TextY { get; set; }

        public double TextOffsetX { get; set; }

        public double TextOffsetY { get; set; }

        // Degrees, counterclockwise.
        public double TextAngle { get; set; }

        // Horizontal scale of the text.
        public double TextStretch { get; set; } = 1;

        // The finished sticker as a base64 PNG, set by the view that draws it.
        public string OutputData { get; set; }
    }
}

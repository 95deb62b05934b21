using System;
using MvvmCross.Core.ViewModels;

namespace CraftNative.Core.DisplayObjects
{
    // An item shown as an icon: its image name and its tooltip, plain or with a title.
    public class ImageTextDisplayObject : MvxNotifyPropertyChanged
    {
        public string Icon { get; set; }

        public string ToolTip { get; set; }

        public string ToolTipTitle { get; set; }

        public bool IsStandardToolTip => string.IsNullOrEmpty(ToolTipTitle);

        bool isItemEnabled = true;
        public bool IsItemEnabled
        {
            get { return isItemEnabled; }
            set
            {
                isItemEnabled = value;
                RaisePropertyChanged(() => IsItemEnabled);
            }
        }
    }

    // An item the user can drag onto the canvas, or press to place it there.
    public class DraggableImageTextDisplayObject : ImageTextDisplayObject
    {
        public Action PressedAction { get; set; }

        // Dropped on the canvas's view at the point (view coordinates).
        public Action<double, double> DroppedAction { get; set; }
    }
}

/*
 * Collection view item built around one button outlet. It sets the button's image and tooltip, and
 * for a DraggableButton also the section and position stored on that button. A click on the button
 * is forwarded to ClickAction, which is null-safe when unset.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using CraftNative.Mac.Views.CustomControl;

namespace CraftNative.Mac.Views.Cell
{
    [Register ("ShapeItemView")]
    public class ShapeItemView : NSCollectionViewItem
    {
        public ShapeItemView (IntPtr handle) : base (handle) 
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ShapeItemView(NSCoder coder) : base (coder)
        {
            Initialize();
        }

        void Initialize()
        {
            
        }

        /// <summary>
        /// Connected from the interface file; it is null before loading and after
        /// ReleaseDesignerOutlets.
        /// </summary>
        [Outlet]
        NSButton buttonShape { get; set; }

        public Action ClickAction{ get;set;}

        [Action("onClickButtonShape:")]
        void onClickButtonShape(NSObject sender)
        {
            ClickAction?.Invoke();
        }

        /// <summary>
        /// Blanks the title that SetImage sets, so a recycled item shows no title until SetImage
        /// runs again.
        /// </summary>
        [Export("prepareForReuse")]
        public void PrepareForReuse()
        {
            buttonShape.Title = "";
        }

        public void SetImage(NSImage image)
        {
            this.buttonShape.Image = image;
            // The title is set to "." together with every image.
            this.buttonShape.Title = ".";
        }

        public void SetTooltip(string tooltip)
        {
            this.buttonShape.ToolTip = tooltip;
        }

        /// <summary>
        /// Ignored unless the outlet is a DraggableButton; only then are the coordinates stored on
        /// the button.
        /// </summary>
        public void SetObjectInfo(int section, int position)
        {
            if(buttonShape is Views.CustomControl.DraggableButton)
            {
                ((Views.CustomControl.DraggableButton)buttonShape).Section = section;
                ((Views.CustomControl.DraggableButton)buttonShape).Position = position;
            }
        }

        /// <summary>
        /// Disposes the outlet and clears it, so nothing may use buttonShape afterwards.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (buttonShape != null) {
                buttonShape.Dispose ();
                buttonShape = null;
            }
        }
    }
}

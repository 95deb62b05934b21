/*
 * Table cell for one layer row. It copies a LayerDisplayObject_Mac into observable properties for
 * its bindings: thumbnail, visibility, lock, cut-draw image and tooltips. Clicks and name edits go
 * back to the layer's OriginalObject. Setting Content subscribes to the layer's OnPropertyChanged,
 * so each change reruns updateContent, and the previous content is unsubscribed first.
 * IsTextFieldEditing keeps the cell's edit flag and OriginalObject.IsEditing in step. A
 * TextFieldDelegate calls applyStringValue when editing ends; that commits the name and raises
 * OnEndEditing. NSArrayExtension pairs each NSArray element with its index.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AppKit;
using CoreGraphics;
using CraftNative.Core.DisplayObjects;
using CraftNative.Mac.Utils;
using Foundation;
using ImageIO;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Core.Platform;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using CraftNative.Mac.Views.CustomControl;
using CraftNative.Resources.Strings;

namespace CraftNative.Mac.Views.Cell
{
    internal static class NSArrayExtension
    {
		/// <summary>
		/// Yields lazily in index order from 0 to Count - 1, casting each element through
		/// GetItem&lt;T&gt;.
		/// </summary>
		public static IEnumerable<Tuple<T, nuint>> Enumerate<T>(this NSArray array) where T : NSObject
        {
            for (nuint i = 0; i < array.Count; i++)
                yield return Tuple.Create(array.GetItem<T>(i), i);
        }
    }

    [Register ("LayerTableCellView")]
    public class LayerTableCellView : NSTableCellView
    {
        NSMenu menuAttribute;
		/// <summary>
		/// While true, a focus that starts editing also queues ForceEndEditing, so any edit begun
		/// while a context menu is up is ended at once.
		/// </summary>
		public bool IsContextMenuAppearing = false;
		LayerDisplayObject_Mac _content;
        /// <summary>
        /// Invoked by both applyStringValue and ForceEndEditing. ForceEndEditing also ends the
        /// field's editing on the window, which can reach applyStringValue through the delegate.
        /// </summary>
        public Action OnEndEditing;

        public LayerTableCellView (IntPtr handle) : base (handle) 
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public LayerTableCellView(NSCoder coder) : base (coder)
        {
            Initialize();
        }

        void Initialize()
        {
            // A single menu per cell that is reused: OnClickButtonAttribute empties and refills it
            // on every click.
            menuAttribute = new NSMenu();
        }

        public LayerDisplayObject_Mac Content
        {
            get { return _content; }
            set
            {
                // Detach from the old layer first; otherwise its changes would keep rewriting this
                // cell after the cell has been reused for another layer.
                if (_content != null)
                {
                    _content.OnPropertyChanged -= propertyChanged;
                }
                _content = value;
                // value must not be null, because Content is dereferenced here and throughout
                // updateContent.
                Content.OnPropertyChanged += propertyChanged;
                // Only this custom text field reports gaining focus; when it is used, focus runs
                // startEditing.
                if (TextField is Views.CustomControl.TextFieldWithBecomeKeyNotificationView)
                {
                    ((TextFieldWithBecomeKeyNotificationView)TextField).OnFocused = startEditing;
                }
                // A new delegate on each assignment, so ending an edit writes to whichever layer
                // is current.
                TextField.Delegate = new TextFieldDelegate(applyStringValue);
                // Fills the cell from the new layer immediately instead of waiting for its first
                // property change.
                updateContent();
            }
        }

        /// <summary>
        /// Unsubscribes if the cell is collected while it still holds content.
        /// </summary>
        ~LayerTableCellView()
        {
            if(Content != null)
            {
                Content.OnPropertyChanged -= propertyChanged;
            }
        }

        void propertyChanged(LayerDisplayObject_Mac obj)
        {
            updateContent();
        }

        /// <summary>
        /// Selects the layer and marks it as editing. When a context menu is showing,
        /// ForceEndEditing is sent through a thread-pool task back to the main thread. It therefore
        /// runs after the current focus event instead of inside it.
        /// </summary>
        void startEditing()
        {
            Content.OriginalObject.IsSelected = true;
            IsTextFieldEditing = true;
            if (IsContextMenuAppearing)
            {
                Task.Run(()=>{
                    InvokeOnMainThread(()=>{ForceEndEditing();});
                });
            }
        }

        /// <summary>
        /// Runs when the field's editing ends. It commits the typed text as the layer name, then
        /// clears the editing flag on the cell and the layer before notifying listeners.
        /// </summary>
        void applyStringValue()
        {
            Content.OriginalObject.Name = TextField.StringValue;
            IsTextFieldEditing = false;
            OnEndEditing?.Invoke();
        }

        /// <summary>
        /// Does nothing unless an edit is active. The flag is cleared before EndEditingFor is
        /// called.
        /// </summary>
        public void ForceEndEditing()
        {
            if (IsTextFieldEditing)
            {
                IsTextFieldEditing = false;
                OnEndEditing?.Invoke();
                Window?.EndEditingFor(TextField);
            }
        }

        /// <summary>
        /// Synchronizes every displayed property with the layer. It is called on each layer
        /// property change and once when Content is set.
        /// </summary>
        void updateContent()
        {
            // The thumbnail and its canvas are refreshed only when the layer asks for it through
            // ShouldUpdateThumbnail.
            if(Content.OriginalObject.ShouldUpdateThumbnail)
            {
                ThumbnailImage = Content.ThumbnailImage;
                // The canvas behind the thumbnail is hidden only for white-foreground layers.
                HiddenCanvasForThumbnail = Content.OriginalObject.LayerType == LayerTypes.LAYER_WHITE_FOREGROUND;
            }

            // OriginalObject.IsEditing can change outside this cell. A mismatch means an edit must
            // start or stop here.
            if (IsTextFieldEditing != Content.OriginalObject.IsEditing)
            {
                // The cell was editing but the layer no longer is: end the edit on the window and
                // show the layer's current name.
                if (IsTextFieldEditing)
                {
                    Window?.EndEditingFor(TextField);
                    TextField.StringValue = Content.OriginalObject.Name;
                }
                else
                {
                    // The layer entered editing from elsewhere, so focus the field to let the user
                    // type.
                    TextField.BecomeFirstResponder();                    
                }
                // Assigning through the property also writes back to OriginalObject.IsEditing,
                // which already holds this value.
                IsTextFieldEditing = Content.OriginalObject.IsEditing;
            }
            else
            {
                TextField.StringValue = Content.OriginalObject.Name;                
            }

            // Button enabled states come from the commands' CanExecute, so they follow whatever
            // conditions those commands apply.
            EnabledVisibility = Content.OriginalObject.VisibilityButtonCommand.CanExecute();
            EnabledLock       = Content.OriginalObject.LockButtonCommand.CanExecute();
            CutDrawImage      = Content.CutDrawImage;
            VisibilityImage   = Content.VisibilityImage;
            LockImage         = Content.LockImage;
            CutDrawTooltip    = Content.OriginalObject.CutDrawTooltip;
        }

        /// <summary>
        /// Each exported property wraps its assignment in WillChangeValue/DidChangeValue with its
        /// exported key, so bindings observing that key update.
        /// </summary>
        private string cutDrawTooltip;
        [Export("ToolTipCutDraw")]
        public string CutDrawTooltip
        {
            get { return cutDrawTooltip; }
            set
            {
                WillChangeValue("ToolTipCutDraw");
                cutDrawTooltip = value;
                DidChangeValue("ToolTipCutDraw");
            }
        }

        /// <summary>
        /// Computed with no storage: true when no cut-draw image is set. The CutDrawImage setter
        /// therefore also raises notices for this key.
        /// </summary>
        [Export("CutDrawVisible")]
        public bool CutDrawVisible
        {
            get { return CutDrawImage == null; }
        }

        /// <summary>
        /// Fixed localized strings that raise no change notices.
        /// </summary>
        [Export("ToolTipLock")]
        public string ToolTipLock
        {
            get { return Resources.Strings.Resources.TEXT_TOGGLE_LOCK; }
        }
        [Export("ToolTipShow")]
        public string ToolTipShow
        {
            get { return Resources.Strings.Resources.TEXT_TOGGLE_VISIBILITY; }
        }


        private NSImage cutDrawImage;
        [Export("CutDrawImage")]
        public NSImage CutDrawImage
        {
            get
            {
                return cutDrawImage;
            }
            set
            {
                WillChangeValue("CutDrawImage");
                WillChangeValue("CutDrawVisible");
                cutDrawImage = value;
                DidChangeValue("CutDrawImage");
                DidChangeValue("CutDrawVisible");
            }
        }

        private NSImage thumbnailImage;
        [Export("ThumbnailImage")]
        public NSImage ThumbnailImage
        {
            get
            {
                return thumbnailImage;
            }
            set
            {
                WillChangeValue("ThumbnailImage");
                thumbnailImage = value;
                DidChangeValue("ThumbnailImage");
            }
        }

        private NSImage visibilityImage;
        [Export("VisibilityImage")]
        public NSImage VisibilityImage
        {
            get
            {
                return visibilityImage;
            }
            set
            {
                WillChangeValue("VisibilityImage");
                visibilityImage = value;
                DidChangeValue("VisibilityImage");
            }
        }

        private NSImage lockImage;
        [Export("LockImage")]
        public NSImage LockImage
        {
            get
            {
                return lockImage;
            }
            set
            {
                WillChangeValue("LockImage");
                lockImage = value;
                DidChangeValue("LockImage");
            }
        }

        private bool enabledVisibility;
        [Export("EnabledVisibility")]
        public bool EnabledVisibility
        {
            get { return enabledVisibility; }
            set
            {
                WillChangeValue("EnabledVisibility");
                enabledVisibility = value;
                DidChangeValue("EnabledVisibility");
            }
        }

        private bool enabledLock;
        [Export("EnabledLock")]
        public bool EnabledLock
        {
            get { return enabledLock; }
            set
            {
                WillChangeValue("EnabledLock");
                enabledLock = value;
                DidChangeValue("EnabledLock");
            }
        }

        private bool hiddenCanvasForThumbnail;
        [Export("HiddenCanvasForThumbnail")]
        public bool HiddenCanvasForThumbnail
        {
            get { return hiddenCanvasForThumbnail; }
            set
            {
                WillChangeValue("HiddenCanvasForThumbnail");
                hiddenCanvasForThumbnail = value;
                DidChangeValue("HiddenCanvasForThumbnail");
            }
        }


        /// <summary>
        /// Rebuilds the menu from the layer's current attribute items on every click, then pops it
        /// up at the screen mouse location with no positioning item or view.
        /// </summary>
        [Export("OnClickButtonAttribute")]
        public void OnClickButtonAttribute()
        {
            menuAttribute.RemoveAllItems();
            CraftNative.Mac.Utils.CommonUtil.MakeMenuListFromList(Content.OriginalObject.AttributeContextMenuItemCollection, menuAttribute, Content.OriginalObject);
            menuAttribute.PopUpMenu(null, NSEvent.CurrentMouseLocation, null);
        }

        [Export("OnClickVisibility")]
        public void OnClickVisibility()
        {
            // Runs the command directly, without checking CanExecute here.
            Content.OriginalObject.VisibilityButtonCommand.Execute();
        }

        [Export("OnClickLock")]
        public void OnClickLock()
        {
            Content.OriginalObject.LockButtonCommand.Execute();
        }

		/// <summary>
		/// The setter mirrors the value into OriginalObject.IsEditing, so Content must be set
		/// before it is used.
		/// </summary>
		private bool isTextFieldEditing;
        public bool IsTextFieldEditing
        {
            get { return isTextFieldEditing; }
            set
            {
                isTextFieldEditing = value;
                Content.OriginalObject.IsEditing = value;
            }
        }
    }

    /// <summary>
    /// Holds one callback and runs it each time the field's editing ends.
    /// </summary>
    public class TextFieldDelegate : NSTextFieldDelegate
    {
        Action onFinishEditing;

        public TextFieldDelegate(Action actFinish)
        {
            onFinishEditing = actFinish;
        }

        public override void EditingEnded(Foundation.NSNotification notification)
        {
            onFinishEditing?.Invoke();
        }
    }
}

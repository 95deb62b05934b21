using System;
using CraftNative.Core.Models;
using CraftNative.Core.Services;
using CraftNative.Core.Utils;
using MvvmCross.Core.ViewModels;

namespace CraftNative.Core.ViewModels
{
    // The user's account page of the server, shown in a web view.
    public class AccountManagementDialogViewModel : MvxViewModel
    {
        public string Url => URLUtil.GetAccountURL();
    }

    // The server's contents catalog, shown beside the canvas: a content the user picks there goes onto the canvas.
    public class ContentsCatalogDialogViewModel : MvxViewModel
    {
        readonly CanvasViewModel canvasViewModel;

        public ContentsCatalogDialogViewModel(CanvasViewModel canvasViewModel)
        {
            this.canvasViewModel = canvasViewModel;
        }

        // Raised when the user closes the catalog.
        public event Action OnClose;

        public string Url => URLUtil.GetContentsCatalogURL();

        PropertyBindableCommand closeCommand;
        public PropertyBindableCommand CloseCommand
        {
            get { return closeCommand ?? (closeCommand = new PropertyBindableCommand(() => OnClose?.Invoke())); }
        }

        // The content's SVG document onto the canvas; false when it holds no shape.
        public bool LoadContent(string svg)
        {
            return ImportManager.Instance.LoadSvg(canvasViewModel.CanvasManager, svg);
        }
    }
}

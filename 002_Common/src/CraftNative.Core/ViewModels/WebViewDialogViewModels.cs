using System;
using CraftNative.Core.Models;
using CraftNative.Core.Services;
using CraftNative.Core.Utils;
using MvvmCross.Core.ViewModels;

namespace CraftNative.Core.ViewModels
{
    // A page of the server shown in a web view, signed in with the access code.
    public abstract class WebViewDialogViewModel : MvxViewModel
    {
        public abstract string Url { get; }

        // "Name: value" of the request header that signs the page in (WebViewNavigationDelegate).
        public string AuthHeader => "Authorization: Bearer " + CanvasAccessUtil.AccessCode;
    }

    // The user's account page.
    public class AccountManagementDialogViewModel : WebViewDialogViewModel
    {
        public override string Url => URLUtil.GetAccountURL();
    }

    // The server's contents catalog, shown beside the canvas: a content the user picks there goes onto the canvas.
    public class ContentsCatalogDialogViewModel : WebViewDialogViewModel
    {
        readonly CanvasViewModel canvasViewModel;

        public ContentsCatalogDialogViewModel(CanvasViewModel canvasViewModel)
        {
            this.canvasViewModel = canvasViewModel;
        }

        // Raised when the user closes the catalog.
        public event Action OnClose;

        public override string Url => URLUtil.GetContentsCatalogURL();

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

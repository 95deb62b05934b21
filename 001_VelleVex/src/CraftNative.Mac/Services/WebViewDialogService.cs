/*
 * Shows web pages in WebViewDialogController windows. The account page runs modally. The contents
 * catalog is kept in a field so that only one catalog is open at a time and it can be closed from
 * outside.
 */
using AppKit;
using CoreGraphics;
using CraftNative.Core.Services;
using CraftNative.Core.ViewModels;
using CraftNative.Mac.Views.Windows;

namespace CraftNative.Mac.Services
{
    using Resources = CraftNative.Resources.Strings.Resources;

    public class WebViewDialogService : DialogServiceBase, IWebViewDialogService
    {
        NSWindow contentsCatalog;

        // Modal until the user closes the page.
        public bool ShowAccountManageDialog(AccountManagementDialogViewModel viewModel)
        {
            // Trailing dots are trimmed from the menu title, so "Account..." becomes "Account"; no
            // close callback is given.
            ShowWindow(new WebViewDialogController(viewModel, Resources.FILE_MENU_ACCOUNT.TrimEnd('.'), null).Window);
            // Always true, since the modal run gives no result.
            return true;
        }

        // Beside the main window, until the user closes it (its CloseCommand runs) or CloseContentsCatalogDialog.
        public void ShowContentsCatalogDialog(ContentsCatalogDialogViewModel viewModel)
        {
            // Opening a catalog first closes any earlier one.
            CloseContentsCatalogDialog();
            contentsCatalog = new WebViewDialogController(viewModel, Resources.TOOLTIP_CONTENTS, () => viewModel.CloseCommand.Execute()).Window;
            if (MainWindow != null)
            {
                // Placed with its left edge on the main window's right edge and its bottom level
                // with the main window's bottom.
                contentsCatalog.SetFrame(new CGRect(new CGPoint(MainWindow.Frame.GetMaxX(), MainWindow.Frame.Y), contentsCatalog.Frame.Size), false);
            }
            // Not modal, so the method returns and the main window stays usable.
            ShowWindow(contentsCatalog, false);
        }

        public void CloseContentsCatalogDialog()
        {
            contentsCatalog?.Close();
            contentsCatalog = null;
        }
    }
}

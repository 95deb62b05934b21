using System;
using CraftNative.Core.Models;
using CraftNative.Core.ViewModels;
using MvvmCross.Core.ViewModels;

namespace CraftNative.Core.Services
{
    // A window a service shows; Dismiss closes the one it shows now.
    public interface IWindowService
    {
        void Dismiss();
    }

    // Show runs the dialog modally: it returns once a button was pressed.
    public interface IMessageDialogService : IWindowService
    {
        void Show(MessageData messageData);

        void ShowError(ErrorCode code);

        void ShowMultiLine(MessageData messageData);
    }

    public interface IBaseDialogService : IWindowService
    {
        void ShowAboutDialog();

        void ShowLicenseDialog();

        // LanguageSettingDialogViewModel.
        void ShowLanguageSettingDialog();

        // AuthenticationInformationViewModel (sign out).
        void ShowAuthentificationInformationDialog();

        // StickerDialogViewModel.
        void ShowStickerDialog();

        // The file is the cutting data made for the machine (ExportDialogViewModel).
        void ShowExportDialog(string fcmFilePath);

        // TilingSettingDialogViewModel over the canvas.
        void ShowTilingSettingDialog(CanvasViewModel canvasViewModel);

        // ImageTraceDialogViewModel: an image file is chosen in it and traced onto the canvas.
        void ShowImageTraceFileSelectDialog(CanvasViewModel canvasViewModel);

        // The dialogs that change the selected objects of the canvas.
        void ShowOffsetDialog(CanvasViewModel canvasViewModel);

        void ShowShapeStretchDialog(CanvasViewModel canvasViewModel);

        void ShowWeedingBoxDialog(CanvasViewModel canvasViewModel);
    }

    public interface IIndicatorDialogService : IWindowService
    {
        void Show(string message);

        // Shows the message while the action runs, and returns when it is done.
        void ShowSynchronously(string message, Action action);
    }

    public interface IWebViewDialogService
    {
        // True once the user closes the page (the account may have changed).
        bool ShowAccountManageDialog(AccountManagementDialogViewModel viewModel);

        // Shown beside the main window until closed by the user (CloseCommand) or by CloseContentsCatalogDialog.
        void ShowContentsCatalogDialog(ContentsCatalogDialogViewModel viewModel);

        void CloseContentsCatalogDialog();
    }

    public interface IDockFloatWindowService
    {
        void ShowFloatWindow(MvxViewModel vm, double height, double width);

        void CloseFloatWindow(MvxViewModel vm);
    }

    public interface IGeneralWindowService : IWindowService
    {
        void Show(MvxViewModel viewmodel, float w, float h, string title = "");

        void Show(MvxViewModel viewmodel, WindowTypes type, float w, float h, string title = "");
    }

    public interface IFileDialogService
    {
        // The folder chosen, or null when the user cancels.
        string ShowFolderBrowserDialog(string initialFolder, string title);

        // An open or save panel for the file's types (the first one is the default when saving):
        // the path chosen, or null when the user cancels.
        string ShowFileDialog(SelectableFile file, string defaultFileName = null);
    }

    public interface IColorPickerService
    {
        bool ShowColorPicker(out uint valueARGB, uint intialARGB);
    }

    // What the user gives on the splash's sign-in form.
    public class LoginInfo
    {
        public string UserName { get; set; }

        public string Password { get; set; }

        // Keep signed in: the details are saved for the next start.
        public bool SaveAuthInfo { get; set; }
    }

    public interface ILoginService
    {
        void ShowSplash();

        void CloseSplash();

        // Shows the sign-in form on the splash with the message (none when null) and waits: the user's details, or null when the user quits.
        LoginInfo ShowLoginForm(string message);

        // Item1: the user chose to update; Item2: the user's "always check for updates" choice.
        Tuple<bool, bool> ShowUpdateDialog(bool isMandatoryUpdate, bool isLatest);

        void CloseUpdateDialog();
    }

    public interface IMainWindowService
    {
        void SetMainWindowTitle(string title);

        void Close();
    }

    public interface IGuidanceDialogService
    {
        void ShowWindow();
    }

    public interface IProxyDialogService
    {
        void ShowProxyDialog();
    }
}

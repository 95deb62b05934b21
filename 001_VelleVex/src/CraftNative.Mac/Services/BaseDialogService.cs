/*
 * Opens the main window's dialogs. About and License go through IMessageDialogService. Every other
 * method builds its view model, passes it this service, wraps it with DialogWindow and shows it
 * modally through ShowWindow, so each Show call returns only after its dialog closes.
 */
using System.Collections.Generic;
using CraftNative.Core.Models;
using CraftNative.Core.Services;
using CraftNative.Core.Utils;
using CraftNative.Core.ViewModels;

namespace CraftNative.Mac.Services
{
    using Resources = CraftNative.Resources.Strings.Resources;

    // The dialogs of the main window's commands, each modal in a window with its view controller and view model.
    public class BaseDialogService : DialogServiceBase, IBaseDialogService
    {
        // The libraries the program is built on, with their licences.
        static readonly Dictionary<string, string> Licenses = new Dictionary<string, string>
        {
            { "Newtonsoft.Json", "MIT License" },
            { "SkiaSharp", "MIT License" },
            { "Unity Container", "Apache License 2.0" },
        };

        public void ShowAboutDialog()
        {
            // The body is the product name followed by the current version.
            CDI.Resolve<IMessageDialogService>().Show(new MessageData(MessageDialogType.Information, Resources.FILE_MENU_ABOUT, "CraftNative " + VersionUtil.CurrentVersion));
        }

        public void ShowLicenseDialog()
        {
            // The message text is null; the lines come from Licenses as library name and licence
            // pairs.
            CDI.Resolve<IMessageDialogService>().ShowMultiLine(new MessageData(MessageDialogType.Information, Resources.FILE_MENU_LICENSE, null) { Messages = Licenses });
        }

        /// <summary>
        /// The view model gets this service so it can close its own window through Dismiss.
        /// </summary>
        public void ShowLanguageSettingDialog() => ShowWindow(DialogWindow(new LanguageSettingDialogViewModel(this)));

        public void ShowAuthentificationInformationDialog() => ShowWindow(DialogWindow(new AuthenticationInformationViewModel(this)));

        public void ShowStickerDialog() => ShowWindow(DialogWindow(new StickerDialogViewModel(this)));

        /// <summary>
        /// The export view model is given the path of the file to export.
        /// </summary>
        public void ShowExportDialog(string fcmFilePath) => ShowWindow(DialogWindow(new ExportDialogViewModel(this, fcmFilePath)));

        /// <summary>
        /// Each canvas dialog gets the canvas view model it reads and changes.
        /// </summary>
        public void ShowTilingSettingDialog(CanvasViewModel canvasViewModel) => ShowWindow(DialogWindow(new TilingSettingDialogViewModel(this, canvasViewModel)));

        public void ShowOffsetDialog(CanvasViewModel canvasViewModel) => ShowWindow(DialogWindow(new OffsetDialogViewModel(this, canvasViewModel)));

        public void ShowShapeStretchDialog(CanvasViewModel canvasViewModel) => ShowWindow(DialogWindow(new ShapeStretchDialogViewModel(this, canvasViewModel)));

        public void ShowWeedingBoxDialog(CanvasViewModel canvasViewModel) => ShowWindow(DialogWindow(new WeedingBoxDialogViewModel(this, canvasViewModel)));

        public void ShowImageTraceFileSelectDialog(CanvasViewModel canvasViewModel) => ShowWindow(DialogWindow(new ImageTraceDialogViewModel(this, canvasViewModel)));
    }
}

/*
 * The dialog works on an already written cutting data file, given by its path. It offers export,
 * transfer and cancel, and each of the first two closes the dialog only when it succeeds. A
 * failure shows an error and leaves the dialog open, so the user can try the other way or try
 * again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CraftNative.Core.Models;
using CraftNative.Core.Services;
using CraftNative.Core.Utils;
using MvvmCross.Platform;

namespace CraftNative.Core.ViewModels
{
    using Resources = CraftNative.Resources.Strings.Resources;

    // The cutting data made for the machine: saved as a file the user chooses, or sent to the machine through the server.
    public class ExportDialogViewModel : BaseDialogViewModel
    {
        readonly IBaseDialogService service;
        readonly string fcmFilePath;
        readonly List<BaseDialogButton> buttons;

        public ExportDialogViewModel(IBaseDialogService service, string fcmFilePath)
        {
            this.service = service;
            this.fcmFilePath = fcmFilePath;
            buttons = new List<BaseDialogButton>
            {
                new BaseDialogButton(Resources.BUTTON_TITLE_EXPORT, SaveToFile, BaseDialogButton.BaseDialogButtonStyleKind.Positive),
                new BaseDialogButton(Resources.BUTTON_TITLE_TRANSFER, Transfer),
                new BaseDialogButton(Resources.BUTTON_TITLE_CANCEL, service.Dismiss),
            };
        }

        public override List<BaseDialogButton> CommonButtonList => buttons;

        void SaveToFile()
        {
            // The file name without its extension is offered as the default name. A null path
            // means the user cancelled the save dialog, and the export dialog then stays open.
            var path = Mvx.Resolve<IFileDialogService>().ShowSaveDialog(FileType.Fcm, Path.GetFileNameWithoutExtension(fcmFilePath));
            if (path == null) return;
            try
            {
                // Overwrites an existing file at the chosen path, since the save dialog is where
                // the user decides about replacing it.
                File.Copy(fcmFilePath, path, true);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                // Only I/O and access errors are caught and shown; any other exception from the
                // copy propagates.
                CDI.Resolve<IMessageDialogService>().ShowError(ErrorCode.E10034);
                return;
            }
            service.Dismiss();
        }

        void Transfer()
        {
            var messageDialog = CDI.Resolve<IMessageDialogService>();
            var result = FcmManager.Instance.TransferFCM(fcmFilePath);
            // Any result other than None is mapped to an application error code for the message.
            if (result != HttpErrorKind.None)
            {
                messageDialog.ShowError(result.GetAppErrorCode());
                return;
            }
            messageDialog.Show(new MessageData(MessageDialogType.Checkmark, Resources.FILE_MENU_EXPORT_TRANSFER, Resources.MESSAGE_BODY_TRANSFER_SUCCESS));
            // Dismissed only after the success message has been shown.
            service.Dismiss();
        }
    }
}

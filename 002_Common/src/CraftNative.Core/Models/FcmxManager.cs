/*
 * Opens and saves the document through FcmxFile and records the result in FileStateManager. A
 * successful load or save also moves the path to the end of the recent files. SelectAndLoadFile
 * first asks ApplicationManager.CanClose, then shows the open dialog, then calls LoadFile.
 * SelectAndSaveFile shows the save dialog, then calls SaveFile.
 */
using System;
using System.IO;
using System.Linq;
using CraftNative.Core.Services;
using CraftNative.Core.Utils;
using MvvmCross.Platform;
using ScanCanvas;
using ScanCanvas.Fcmx;

namespace CraftNative.Core.Models
{
    // Opening and saving the document in the engine's own format; the file state and recent files follow.
    public class FcmxManager
    {
        public enum FileLoadError
        {
            None,
            Canceled,
            FailedToLoadFile,
            PerforatingNotActivated,
        }

        static FcmxManager instance;

        public static FcmxManager Instance => instance ?? (instance = new FcmxManager());

        FcmxManager()
        {
        }

        public FileLoadError SelectAndLoadFile(Manager manager)
        {
            // If any CanCloseFunction handler returns false, the dialog is never shown.
            if (!ApplicationManager.Instance.CanClose()) return FileLoadError.Canceled;
            var path = Mvx.Resolve<IFileDialogService>().ShowOpenDialog(FileType.Fcmx);
            return path == null ? FileLoadError.Canceled : LoadFile(manager, path);
        }

        // A file with perforation lines opens only when the perforation kit is activated.
        public FileLoadError LoadFile(Manager manager, string path)
        {
            bool loaded;
            try
            {
                // Any exception while loading counts as a failed load.
                loaded = new FcmxFile(manager).Load(path);
            }
            catch (Exception)
            {
                loaded = false;
            }
            // Perforation lines are checked only when the file loaded.
            var pierced = loaded && !CanvasAccessUtil.ActivatedPerforating && manager.GetAllObjects<IFreeForm>().Any(f => f.IsPierce);
            if (!loaded || pierced)
            {
                // What was read of it goes: the canvas is a new document.
                if (manager.FileName == path)
                {
                    manager.CreateNew("");
                    FileStateManager.Instance.SetFileState(true);
                }
                // A file that loaded but holds perforation lines reports PerforatingNotActivated.
                return loaded ? FileLoadError.PerforatingNotActivated : FileLoadError.FailedToLoadFile;
            }
            FileStateManager.Instance.SetFileState(false, path);
            return FileLoadError.None;
        }

        public bool SaveFile(Manager manager, string path)
        {
            var messageDialog = CDI.Resolve<IMessageDialogService>();
            // A path such as ".fcmx" has an empty name, so E10104 is shown and nothing is written.
            if (string.IsNullOrWhiteSpace(Path.GetFileNameWithoutExtension(path)))
            {
                messageDialog.ShowError(ErrorCode.E10104);
                return false;
            }
            try
            {
                new FcmxFile(manager).Save(path);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                messageDialog.ShowError(ErrorCode.E10034);
                return false;
            }
            FileStateManager.Instance.SetFileState(false, path);
            return true;
        }

        public bool SelectAndSaveFile(Manager manager)
        {
            var path = Mvx.Resolve<IFileDialogService>().ShowSaveDialog(FileType.Fcmx, FileStateManager.Instance.CurrentFileNameWithoutExtension);
            // A cancelled dialog returns null, which gives false without saving.
            return path != null && SaveFile(manager, path);
        }
    }
}

using System;
using System.IO;
using System.Threading.Tasks;

namespace CraftNative.Core.Models
{
    // The document being edited: new or from a file, and whether it changed since it was opened or saved.
    public class FileStateManager
    {
        const int RecentFilesMaxCount = 10;

        static FileStateManager instance;

        public static FileStateManager Instance => instance ?? (instance = new FileStateManager());

        FileStateManager()
        {
        }

        // Raised whenever the file, its name or its modified flag changes.
        public event Action FileStateUpdated;

        // The name a new document shows.
        public string NewFileName { get; set; } = "";

        public bool IsNewCreate { get; private set; } = true;

        public string CurrentFilePath { get; private set; }

        public string CurrentFileNameWithoutExtension => IsNewCreate ? NewFileName : Path.GetFileNameWithoutExtension(CurrentFilePath);

        bool isModified;
        public bool IsModified
        {
            get { return isModified; }
            set
            {
                if (isModified == value) return;
                isModified = value;
                FileStateUpdated?.Invoke();
            }
        }

        // A new document, or the file just opened or saved, which also becomes the most recent file.
        public void SetFileState(bool isNewCreate, string filePath = null)
        {
            IsNewCreate = isNewCreate || string.IsNullOrEmpty(filePath);
            CurrentFilePath = IsNewCreate ? null : filePath;
            isModified = false;
            if (!IsNewCreate)
            {
                var recentFiles = ApplicationSettingManager.Instance.Setting.RecentFiles;
                recentFiles.Remove(filePath);
                recentFiles.Add(filePath);
                if (recentFiles.Count > RecentFilesMaxCount)
                {
                    recentFiles.RemoveAt(0);
                }
                Task.Run(async () => await ApplicationSettingManager.Instance.SaveSettingAsync());
            }
            FileStateUpdated?.Invoke();
        }
    }
}

/*
 * Loads one settings object of type T from an XML file in the settings folder when the derived
 * singleton is built, and writes it back through SaveSettingAsync. Setting is the shared object
 * that callers change before they save.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using BXL;
using CraftNative.Core.Services;

namespace CraftNative.Core.Models
{
    // A settings file in the settings folder, as DeviceUUIDSettingManager keeps its own: read when first used, written on request.
    public abstract class SettingManager<T> where T : new()
    {
        readonly string fileName;

        // Saves run one at a time: several callers save without waiting.
        readonly SemaphoreSlim saving = new SemaphoreSlim(1, 1);

        protected SettingManager(string fileName)
        {
            // This is set before the read because SettingFilePath combines it with the folder.
            this.fileName = fileName;
            // The async calls are blocked on here. A missing file, unreadable XML or any other
            // exception leaves the defaults of new T().
            try
            {
                Setting = FileIO.FileExistsAsync(SettingFilePath).Result
                    ? CDI.Resolve<IXmlSerializeService>().DeserializeAsync<T>(SettingFilePath).Result
                    : new T();
            }
            catch
            {
                Setting = new T();
            }
        }

        public T Setting { get; private set; }

        string SettingFolderPath => CDI.Resolve<IApplicationEnvironmentService>().GetSettingFilePath();

        string SettingFilePath => Path.Combine(SettingFolderPath, fileName);

        /// <summary>
        /// Creates the folder when it is missing and overwrites the file. It returns true on
        /// success and false when any step throws, without passing the exception on.
        /// </summary>
        public async Task<bool> SaveSettingAsync()
        {
            await saving.WaitAsync();
            try
            {
                if (!await FileIO.FolderExistsAsync(SettingFolderPath))
                {
                    await FileIO.CreateFolderAsync(SettingFolderPath);
                }
                await CDI.Resolve<IXmlSerializeService>().SerializeAsync(SettingFilePath, Setting);
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                saving.Release();
            }
        }
    }
}

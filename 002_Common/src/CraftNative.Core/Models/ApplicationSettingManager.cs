using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using BXL;
using CraftNative.Core.Services;
using ScanCanvas.Geometry.UnitConverter;

namespace CraftNative.Core.Models
{
    // The user's application settings, kept in the settings folder as DeviceUUIDSettingManager keeps its own.
    public class ApplicationSettingManager
    {
        [DataContract]
        public class ApplicationSetting
        {
            // A culture name; empty until the language is first chosen.
            [DataMember]
            public string Language { get; set; } = "";

            [DataMember]
            public Unit Unit { get; set; } = Unit.MM;

            // Oldest first.
            [DataMember]
            public List<string> RecentFiles { get; set; } = new List<string>();

            [DataMember]
            public bool AlwaysCheckUpdate { get; set; } = true;

            // Whether the sign-in details are kept for the next start.
            [DataMember]
            public bool SaveAuthInfo { get; set; }

            // The login ID of the user signed in.
            [DataMember]
            public string CanvasUser { get; set; } = "";

            // The CanvasWorkspace server: its web pages and services.
            [DataMember]
            public string ServerURL { get; set; } = "http://localhost:8650/";
        }

        const string SettingFileName = "ApplicationSetting.xml";

        static ApplicationSettingManager instance;

        // Saves run one at a time: several callers save without waiting.
        readonly SemaphoreSlim saving = new SemaphoreSlim(1, 1);

        public static ApplicationSettingManager Instance => instance ?? (instance = new ApplicationSettingManager());

        public ApplicationSetting Setting { get; private set; }

        string SettingFolderPath => CDI.Resolve<IApplicationEnvironmentService>().GetSettingFilePath();

        string SettingFilePath => Path.Combine(SettingFolderPath, SettingFileName);

        ApplicationSettingManager()
        {
            try
            {
                Setting = FileIO.FileExistsAsync(SettingFilePath).Result
                    ? CDI.Resolve<IXmlSerializeService>().DeserializeAsync<ApplicationSetting>(SettingFilePath).Result
                    : new ApplicationSetting();
            }
            catch
            {
                Setting = new ApplicationSetting();
            }
        }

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

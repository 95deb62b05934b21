/*
 * Keeps one device UUID setting that is loaded from and saved to a file in the application's
 * setting folder. The single instance is created on first access to Instance, and its constructor
 * waits synchronously for the async file check and deserialization. A missing or unreadable file
 * leaves a setting with an empty UUID. Callers change Setting.DeviceUUID and call
 * SaveSettingAsync, which creates the folder if needed and writes the whole setting back through
 * IXmlSerializeService.
 */
using System;
using System.IO;
using Newtonsoft.Json;

using System.Runtime.Serialization;

using System.Threading.Tasks;
using System.Xml.Serialization;
using MvvmCross.Platform;

using CraftNative.Core.Services;

using BXL;


namespace CraftNative.Core.Models
{
    public class DeviceUUIDSettingManager
    {

        /// <summary>
        /// DataContract and DataMember mark DeviceUUID as the single member for contract-based
        /// serializers.
        /// </summary>
        [DataContract]
        public class DeviceUUIDSetting
        {
            [DataMember]
            public string DeviceUUID { get; set; }

            public DeviceUUIDSetting()
            {
                // Starts empty, so a new or unreadable setting never carries a null UUID.
                DeviceUUID = "";
            }
        }



        private static DeviceUUIDSettingManager instance = null;

        private static readonly string settingFileName = "DeviceUUIDSetting.xml";

        public DeviceUUIDSetting Setting { get; private set; }

        public static DeviceUUIDSettingManager Instance
        { 
            get
            {
                if (instance == null)
                    return instance = new DeviceUUIDSettingManager ();
                return instance;
            }
        }

        private string settingFilePath
        {
            get
            {
                return Path.Combine (settingFolderPath, settingFileName);
            }
        }

        /// <summary>
        /// Resolved from the environment service on every access, so each read of settingFilePath
        /// asks the service again.
        /// </summary>
        private string settingFolderPath
        {
            get
            {
                var envService = CDI.Resolve<IApplicationEnvironmentService> ();
                return envService.GetSettingFilePath ();
            }
        }

        private DeviceUUIDSettingManager ()
        {
            // Blocks on the async check and load through Result. Any exception during
            // deserialization, including one wrapped in an AggregateException, is caught and
            // replaced by a default setting.
            if (FileIO.FileExistsAsync (settingFilePath).Result)
            {
                try
                {
                    var xmlService = CDI.Resolve<IXmlSerializeService> ();
                    Setting = xmlService.DeserializeAsync<DeviceUUIDSetting> (settingFilePath).Result;
                }
					catch
                {
                    InitSetting ();
                }
            } 
			else
            {
                InitSetting ();
            }
        }

        private void InitSetting ()
        {
            Setting = new DeviceUUIDSetting ();
        }

        /// <summary>
        /// Reports failure as false instead of throwing, so a caller must check the result to know
        /// whether the UUID was saved.
        /// </summary>
        public async Task<bool> SaveSettingAsync ()
        {
            try
            {
                var folderExist = await FileIO.FolderExistsAsync (settingFolderPath);

                if (!folderExist)
                {
                    await FileIO.CreateFolderAsync (settingFolderPath);
                }
                var xmlService = CDI.Resolve<IXmlSerializeService>();
                await xmlService.SerializeAsync<DeviceUUIDSetting> (settingFilePath, Setting);

                return true;
            }
			catch
            {
                return false;
            }

        }
    }
}

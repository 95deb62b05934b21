using System.Collections.Generic;
using System.Runtime.Serialization;
using ScanCanvas.Geometry.UnitConverter;

namespace CraftNative.Core.Models
{
    // The user's application settings.
    public class ApplicationSettingManager : SettingManager<ApplicationSettingManager.ApplicationSetting>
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

        static ApplicationSettingManager instance;

        public static ApplicationSettingManager Instance => instance ?? (instance = new ApplicationSettingManager());

        ApplicationSettingManager() : base("ApplicationSetting.xml")
        {
        }
    }
}

/*
 * Changes settings and a recent file through the process-wide ApplicationSettingManager and saves
 * them. It then builds a second manager through its non-public constructor to stand for the next
 * start, and checks that it reads the same values back.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using CraftNative.Core.Models;
using ScanCanvas.Geometry.UnitConverter;
using Xunit;

namespace CraftNative.Tests.Core
{
    [Collection("Core singletons")]
    public class SettingsTests
    {
        [Fact]
        public async Task SettingsAreSavedInTheSettingsFolderAndReadBackAtTheNextStart()
        {
            var setting = ApplicationSettingManager.Instance.Setting;
            // An empty Language lets InitLanguageSettingAsync take the current culture, which is
            // fr-FR during that call.
            setting.Language = "";
            setting.Unit = Unit.INCH;
            setting.AlwaysCheckUpdate = false;
            FileStateManager.Instance.SetFileState(false, "/designs/Flower.fcmx");

            // The first start takes the system's language and saves it, as the app does.
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
            try
            {
                await LanguageManager.InitLanguageSettingAsync();
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
                // The default thread cultures are reset along with the current one, so fr-FR does
                // not carry over to later tests in the same process.
                CultureInfo.DefaultThreadCurrentCulture = null;
                CultureInfo.DefaultThreadCurrentUICulture = null;
            }
            Assert.True(await ApplicationSettingManager.Instance.SaveSettingAsync());

            var next = (ApplicationSettingManager)Activator.CreateInstance(typeof(ApplicationSettingManager), nonPublic: true);
            Assert.Equal("fr-FR", next.Setting.Language);
            Assert.Equal(Unit.INCH, next.Setting.Unit);
            Assert.False(next.Setting.AlwaysCheckUpdate);
            // [^1] reads the last entry of the recent list, where the path given to SetFileState
            // is expected to appear.
            Assert.Equal("/designs/Flower.fcmx", next.Setting.RecentFiles[^1]);
        }
    }
}

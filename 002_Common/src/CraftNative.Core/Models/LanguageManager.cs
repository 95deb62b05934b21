/*
 * Sets up and stores the app's display language. On first run, when the saved Language is empty,
 * it picks the system culture if that culture's two-letter prefix is in LanguageList, or "en"
 * otherwise, and saves the setting. It then applies the saved culture to the resource strings and
 * to the environment service. SetLanguage only stores and saves a new value, so the culture is
 * applied at the next InitLanguageSettingAsync.
 */
using System.Collections.Generic;
using System.Globalization;
using CraftNative.Core.Services;
using CraftNative.Resources.Strings;

namespace CraftNative.Core.Models
{
    /// <summary>
    /// 言語管理クラス
    /// </summary>
    public static class LanguageManager
    {
        #region Constants

        /// <summary>
        /// サポート言語一覧
        /// </summary>
        public static List<string> LanguageList { get; private set; } = new List<string>
        {
            "en",
            "de",
            "fr",
            "nl",
            "it",
            "ja",
            "es",
            "pt",
            "ru"
        };

        #endregion

        #region Fields

        /// <summary>
        /// 既定の言語設定
        /// </summary>
        static string defaultLanguage = "en";

        #endregion

        /// <summary>
        /// 言語設定初期化処理
        /// </summary>
        public async static System.Threading.Tasks.Task InitLanguageSettingAsync()
        {
            if (ApplicationSettingManager.Instance.Setting.Language == "")
            {
                // Only the first two characters are compared: a system culture of "fr-CA" gives
                // "fr", which is in the list.
                if (LanguageList.Contains(CultureInfo.CurrentCulture.Name.Substring(0, 2)))
                {
                    // The full culture name ("fr-CA") is stored, not the matched prefix.
                    ApplicationSettingManager.Instance.Setting.Language = CultureInfo.CurrentCulture.Name;
                }
                else
                {
                    ApplicationSettingManager.Instance.Setting.Language = defaultLanguage;
                }
                // Save Language settings
                await ApplicationSettingManager.Instance.SaveSettingAsync();
            }

            var culture = new CultureInfo(ApplicationSettingManager.Instance.Setting.Language);
            CraftNative.Resources.Strings.Resources.Culture = culture;
            // The same culture object goes to both the string resources and the environment
            // service, so the two stay in step.
            CDI.Resolve<IApplicationEnvironmentService>().SetAppCultureInfo(culture);
        }

        /// <summary>
        /// 言語設定
        /// </summary>
        /// <param name="language">言語名</param>
        public static void SetLanguage(string language)
        {
            ApplicationSettingManager.Instance.Setting.Language = language;
            // The save runs on a thread-pool task and is not awaited, so this method returns
            // before the setting is written.
            System.Threading.Tasks.Task.Run(async () =>
                    await ApplicationSettingManager.Instance.SaveSettingAsync().ConfigureAwait(false));
        }

        /// <summary>
        /// 現在設定されている言語を取得する。
        /// </summary>
        public static string GetCurrentLanguage()
        {
            // Returns the two-letter prefix, so "ja-JP" gives "ja".
            return ApplicationSettingManager.Instance.Setting.Language.Substring(0, 2);
        }
    }
}

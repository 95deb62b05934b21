/*
 * Builds web page addresses from the ServerURL setting, a page path and the current language,
 * which goes in as the lang query value. Help pages take their paths from a fixed table keyed by
 * HelpURLType.
 */
using System.Collections.Generic;
using CraftNative.Core.Models;

namespace CraftNative.Core.Utils
{
    // Pages of the server's web site, in the user's language.
    public static class URLUtil
    {
        /// <summary>
        /// The alias members of HelpURLType share values with these keys, so HelpURLType.Rhinestone
        /// finds the same entry as RHINESTONE. A value with no entry here throws
        /// KeyNotFoundException.
        /// </summary>
        static readonly Dictionary<HelpURLType, string> HelpPages = new Dictionary<HelpURLType, string>
        {
            { HelpURLType.QUICK_START_GUIDE, "help/quick-start-guide" },
            { HelpURLType.VIDEO_TURORIAL_PAGE, "help/video-tutorials" },
            { HelpURLType.RHINESTONE, "help/rhinestone" },
            { HelpURLType.STICKER, "help/sticker" },
            { HelpURLType.EIT, "help/image-trace" },
            { HelpURLType.ROLLFEEDER, "help/roll-feeder" },
            { HelpURLType.PERFORATING, "help/perforating" },
            { HelpURLType.PRINT_TO_CUT, "help/print-to-cut" },
            { HelpURLType.VINYL_BACKING_KIT, "help/vinyl-backing-kit" },
            { HelpURLType.SUPPONT_PAGE, "support" },
        };

        public static string GetHelpURL(HelpURLType type) => GetPageURL(HelpPages[type]);

        public static string GetReleaseNoteURL() => GetPageURL("release-notes");

        public static string GetAccountURL() => GetPageURL("account");

        public static string GetContentsCatalogURL() => GetPageURL("contents");

        static string GetPageURL(string page)
        {
            // Trailing slashes are trimmed before the join. A ServerURL ending in '/' with the
            // page 'support' therefore gives a single '/' before support, then ?lang= and the
            // language.
            var server = ApplicationSettingManager.Instance.Setting.ServerURL.TrimEnd('/');
            return $"{server}/{page}?lang={LanguageManager.GetCurrentLanguage()}";
        }
    }
}

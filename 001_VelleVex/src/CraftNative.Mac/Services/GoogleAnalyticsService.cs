/*
 * Sends views, events and exceptions to one tracker shared by every instance. The tracker is built
 * on first use, with its log under the settings folder.
 */
using System.IO;
using CraftNative.Core.Models;
using CraftNative.Core.Services;
using GoogleAnalyticsTracker.Core;

namespace CraftNative.Mac.Services
{
    // Analytics hits, recorded by the tracker in Logs/analytics.log of the settings folder.
    public class GoogleAnalyticsService : IGoogleAnalyticsService
    {
        static Tracker tracker;

        /// <summary>
        /// Built lazily, so the settings path is resolved only when the first hit arrives.
        /// </summary>
        static Tracker Tracker => tracker ??= new Tracker(Path.Combine(CDI.Resolve<IApplicationEnvironmentService>().GetSettingFilePath(), "Logs", "analytics.log"));

        public void TrackView(string viewName) => Tracker.Track("view", viewName);

        public void TrackEvent(string category, string action, string label = "", int value = 0) => Tracker.Track("event", category, action, label, value);

        /// <summary>
        /// isFatal chooses between the "fatal exception" and "exception" hit types.
        /// </summary>
        public void TrackException(string description, bool isFatal) => Tracker.Track(isFatal ? "fatal exception" : "exception", description);
    }
}

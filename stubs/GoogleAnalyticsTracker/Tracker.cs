// Stand-in for GoogleAnalyticsTracker.Core (not served): analytics is not rebuilt; a tracker only records each hit as a line of its log file.
using System;
using System.IO;
using System.Linq;

namespace GoogleAnalyticsTracker.Core
{
    public class Tracker
    {
        readonly string logPath;

        public Tracker(string logPath)
        {
            this.logPath = logPath;
        }

        public void Track(string hitType, params object[] fields)
        {
            var line = string.Join("\t", new object[] { DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), hitType }.Concat(fields)).Replace('\n', ' ').Replace("\r", "");
            lock (this)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(logPath));
                File.AppendAllText(logPath, line + Environment.NewLine);
            }
        }
    }
}

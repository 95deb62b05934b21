// Stand-in for Foundation's NSTimer (macOS host): timers fired by the main loop between the user's actions.
using System;
using Xamarin.Mac.Host;

namespace Foundation
{
    public class NSTimer : NSObject
    {
        NSTimer(double seconds, bool repeats, Action<NSTimer> block)
        {
            Interval = Math.Max(seconds, 0.0001);
            Repeats = repeats;
            Block = block;
            FireDate = DateTime.UtcNow.AddSeconds(Interval);
        }

        internal double Interval { get; }
        internal bool Repeats { get; }
        internal Action<NSTimer> Block { get; }
        internal DateTime FireDate { get; set; }
        public bool IsValid { get; private set; } = true;
        public static NSTimer CreateScheduledTimer(double seconds, Action<NSTimer> block) => CreateScheduledTimer(seconds, false, block);

        public static NSTimer CreateScheduledTimer(double seconds, bool repeats, Action<NSTimer> block)
        {
            var timer = new NSTimer(seconds, repeats, block);
            MainLoop.Schedule(timer);
            return timer;
        }

        public void Invalidate() => IsValid = false;
    }
}

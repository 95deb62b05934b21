/*
 * Counts nested ForbidUpdate calls so that views redraw only once the outermost forbid ends.
 */
using System;

namespace CraftNative.Core.Models
{
    // While updates are forbidden the views hold their redrawing; UpdateAllowed tells them to catch up.
    public class ViewUpdateTimingManager
    {
        static ViewUpdateTimingManager instance;

        public static ViewUpdateTimingManager Instance => instance ?? (instance = new ViewUpdateTimingManager());

        int forbidCount;

        ViewUpdateTimingManager()
        {
        }

        public event Action UpdateAllowed;

        public bool IsUpdateForbidden => forbidCount > 0;

        public void ForbidUpdate()
        {
            forbidCount++;
        }

        /// <summary>
        /// Extra calls at zero are ignored. The event fires only on the step from one to zero, so
        /// two forbids need two allows.
        /// </summary>
        public void AllowUpdate()
        {
            if (forbidCount == 0) return;
            if (--forbidCount == 0)
            {
                UpdateAllowed?.Invoke();
            }
        }
    }
}

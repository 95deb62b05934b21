// Stand-in for Foundation's NSObject (macOS host): a handle per object, main-thread calls, key-value observing for xib bindings.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Xamarin.Mac.Host;

namespace Foundation
{
    public class NSObject : IDisposable
    {
        static long lastHandle;
        static readonly Dictionary<IntPtr, WeakReference<NSObject>> live = new Dictionary<IntPtr, WeakReference<NSObject>>();
        Dictionary<string, List<Action>> observers;

        public NSObject() : this(IntPtr.Zero)
        {
        }

        public NSObject(NSCoder coder) : this(IntPtr.Zero)
        {
        }

        // A zero handle gets a new one; a known handle keeps pointing at the object first made with it.
        public NSObject(IntPtr handle)
        {
            Register(handle);
        }

        public IntPtr Handle { get; private set; }
        internal List<XibBinding> XibBindings { get; set; }
        internal Dictionary<string, string> RuntimeAttributes { get; set; }

        void Register(IntPtr handle)
        {
            // Handles are counter values rather than addresses of native objects, and serve here
            // only as keys of the live table.
            Handle = handle == IntPtr.Zero ? (IntPtr)Interlocked.Increment(ref lastHandle) : handle;
            lock (live)
            {
                if (Lookup(Handle) == null)
                {
                    live[Handle] = new WeakReference<NSObject>(this);
                }
                if (live.Count % 4096 == 0)
                {
                    live.Where(p => !p.Value.TryGetTarget(out _)).Select(p => p.Key).ToList().ForEach(h => live.Remove(h));
                }
            }
        }

        internal static NSObject Lookup(IntPtr handle)
        {
            lock (live)
            {
                return live.TryGetValue(handle, out var known) && known.TryGetTarget(out var target) ? target : null;
            }
        }

        public virtual void AwakeFromNib()
        {
        }

        public void InvokeOnMainThread(Action action) => MainLoop.Invoke(action);
        public void BeginInvokeOnMainThread(Action action) => MainLoop.BeginInvoke(action);
        public virtual bool IsEqual(NSObject anObject) => Equals(anObject);

        public virtual NSObject Copy()
        {
            // Any object can be copied here by a shallow field copy, whereas Foundation's copy
            // needs NSCopying and raises an exception otherwise.
            var copy = (NSObject)MemberwiseClone();
            copy.observers = null;
            copy.XibBindings = null;
            copy.Register(IntPtr.Zero);
            return copy;
        }

        // Observers here ask for the new value only, so nothing is told before the change.
        public void WillChangeValue(string forKey)
        {
        }

        public void DidChangeValue(string forKey)
        {
            List<Action> told;
            lock (this)
            {
                told = observers != null && observers.TryGetValue(forKey, out var list) ? list.ToList() : null;
            }
            told?.ForEach(o => o());
        }

        internal void Observe(string key, Action changed)
        {
            lock (this)
            {
                observers ??= new Dictionary<string, List<Action>>();
                if (!observers.TryGetValue(key, out var list))
                {
                    observers[key] = list = new List<Action>();
                }
                list.Add(changed);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposing only drops the handle from the live table; no native reference is released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            lock (live)
            {
                if (Lookup(Handle) == this)
                {
                    live.Remove(Handle);
                }
            }
        }
    }
}

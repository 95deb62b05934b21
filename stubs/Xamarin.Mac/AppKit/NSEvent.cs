// Stand-in for AppKit's NSEvent (macOS host): the key and mouse events made from the user's actions, the mouse state, and local event monitors.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public class NSEvent : NSObject
    {
        static readonly List<Monitor> monitors = new List<Monitor>();

        internal NSEvent(NSEventType type, NSEventModifierMask modifierFlags, NSWindow window)
        {
            Type = type;
            ModifierFlags = modifierFlags;
            Window = window;
        }

        public NSEventType Type { get; }
        public NSEventModifierMask ModifierFlags { get; }
        public NSWindow Window { get; }
        public ushort KeyCode { get; internal set; }
        /// <summary>
        /// Characters and CharactersIgnoringModifiers read as empty for a mouse event in this stub,
        /// while AppKit raises an exception when a non-key event is asked for either.
        /// </summary>
        public string Characters { get; internal set; } = "";
        public string CharactersIgnoringModifiers { get; internal set; } = "";
        public CGPoint LocationInWindow { get; internal set; }

        // In screen coordinates.
        public static CGPoint CurrentMouseLocation { get; internal set; }

        // Bit 0 for the left button.
        public static nuint CurrentPressedMouseButtons { get; internal set; }

        public static NSObject AddLocalMonitorForEventsMatchingMask(NSEventMask mask, Func<NSEvent, NSEvent> handler)
        {
            var monitor = new Monitor(mask, handler);
            lock (monitors)
            {
                monitors.Add(monitor);
            }
            return monitor;
        }

        public static void RemoveMonitor(NSObject eventMonitor)
        {
            lock (monitors)
            {
                monitors.Remove(eventMonitor as Monitor);
            }
        }

        // Passes the event through the local monitors; a monitor that returns null swallows it.
        internal static NSEvent Monitored(NSEvent theEvent)
        {
            List<Monitor> active;
            lock (monitors)
            {
                active = monitors.ToList();
            }
            var bit = (NSEventMask)(1UL << (int)theEvent.Type);
            foreach (var monitor in active.Where(m => (m.Mask & bit) != 0))
            {
                theEvent = monitor.Handler(theEvent);
                if (theEvent == null)
                {
                    return null;
                }
            }
            return theEvent;
        }

        sealed class Monitor : NSObject
        {
            public Monitor(NSEventMask mask, Func<NSEvent, NSEvent> handler)
            {
                Mask = mask;
                Handler = handler;
            }

            public NSEventMask Mask { get; }

            public Func<NSEvent, NSEvent> Handler { get; }
        }
    }
}

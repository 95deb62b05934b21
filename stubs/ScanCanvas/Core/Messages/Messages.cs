// Stand-in for the maker's drawing engine ScanCanvas: the messages a canvas sends and their ids.
using System;
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.InputDevices;
using ScanCanvas.Structures;

namespace ScanCanvas.Messages
{
    public class SCMessageBase
    {
        public int Id { get; }

        public SCMessageBase(int id)
        {
            Id = id;
        }
    }

    // Document-level notices.
    public class CanvasMessage_SelectionChanged : SCMessageBase
    {
        public CanvasMessage_SelectionChanged() : base(100) { }
    }

    public class CanvasMessage_ObjectsChanged : SCMessageBase
    {
        public CanvasMessage_ObjectsChanged() : base(101) { }
    }

    public class CanvasMessage_HistoryChanged : SCMessageBase
    {
        public CanvasMessage_HistoryChanged() : base(102) { }
    }

    public class CanvasMessage_ToolChanged : SCMessageBase
    {
        public CanvasMessage_ToolChanged() : base(103) { }
    }

    public class CanvasMessage_SettingChanged : SCMessageBase
    {
        public CanvasMessage_SettingChanged() : base(104) { }
    }

    public class CanvasMessage_ZoomChanged : SCMessageBase
    {
        public CanvasMessage_ZoomChanged() : base(505) { }
    }

    public class CanvasMessage_ZoomStart : SCMessageBase
    {
        public CanvasMessage_ZoomStart() : base(506) { }
    }

    public class CanvasMessage_ZoomEnd : SCMessageBase
    {
        public CanvasMessage_ZoomEnd() : base(507) { }
    }

    // A mouse button going down or up under a tool; the id says which tool and which button
    // (select tool 206-209, hand tool 500-504, zoom tool 601-604).
    public class MouseMessage : SCMessageBase
    {
        public MouseButton Button { get; }
        public bool IsDown { get; }
        public Point Position { get; }

        public MouseMessage(int id, MouseButton button, bool isDown, Point position) : base(id)
        {
            Button = button;
            IsDown = isDown;
            Position = position;
        }
    }

    public class InputPathMessage_BeginInput : SCMessageBase
    {
        public InputPathMessage_BeginInput() : base(1400) { }
    }

    public class InputPathMessage_EndInput : SCMessageBase
    {
        public InputPathMessage_EndInput() : base(1401) { }
    }

    public class InputFreeHandMessage_BeginInput : SCMessageBase
    {
        public InputFreeHandMessage_BeginInput() : base(1500) { }
    }

    public class InputFreeHandMessage_EndInput : SCMessageBase
    {
        public InputFreeHandMessage_EndInput() : base(1501) { }
    }

    public class MessageCenter
    {
        readonly List<Tuple<Action<SCMessageBase>, int[]>> receivers = new List<Tuple<Action<SCMessageBase>, int[]>>();

        public bool Enabled { get; set; } = true;

        public void AddReceiver(Action<SCMessageBase> receiver, int[] ids)
        {
            receivers.Add(Tuple.Create(receiver, ids));
        }

        public void RemoveReceiver(Action<SCMessageBase> receiver)
        {
            receivers.RemoveAll(r => r.Item1 == receiver);
        }

        public void Send(SCMessageBase message)
        {
            if (!Enabled) return;
            foreach (var receiver in receivers.Where(r => r.Item2.Contains(message.Id)).ToList())
            {
                receiver.Item1(message);
            }
        }
    }
}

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
        public const int ID = 100;
        public CanvasMessage_SelectionChanged() : base(ID) { }
    }

    public class CanvasMessage_ObjectsChanged : SCMessageBase
    {
        public const int ID = 101;
        public CanvasMessage_ObjectsChanged() : base(ID) { }
    }

    public class CanvasMessage_HistoryChanged : SCMessageBase
    {
        public const int ID = 102;
        public CanvasMessage_HistoryChanged() : base(ID) { }
    }

    public class CanvasMessage_ToolChanged : SCMessageBase
    {
        public const int ID = 103;
        public CanvasMessage_ToolChanged() : base(ID) { }
    }

    public class CanvasMessage_SettingChanged : SCMessageBase
    {
        public const int ID = 104;
        public CanvasMessage_SettingChanged() : base(ID) { }
    }

    public class CanvasMessage_ZoomChanged : SCMessageBase
    {
        public const int ID = 505;
        public CanvasMessage_ZoomChanged() : base(ID) { }
    }

    public class CanvasMessage_ZoomStart : SCMessageBase
    {
        public const int ID = 506;
        public CanvasMessage_ZoomStart() : base(ID) { }
    }

    public class CanvasMessage_ZoomEnd : SCMessageBase
    {
        public const int ID = 507;
        public CanvasMessage_ZoomEnd() : base(ID) { }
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
        public const int ID = 1400;
        public InputPathMessage_BeginInput() : base(ID) { }
    }

    public class InputPathMessage_EndInput : SCMessageBase
    {
        public const int ID = 1401;
        public InputPathMessage_EndInput() : base(ID) { }
    }

    public class InputFreeHandMessage_BeginInput : SCMessageBase
    {
        public const int ID = 1500;
        public InputFreeHandMessage_BeginInput() : base(ID) { }
    }

    public class InputFreeHandMessage_EndInput : SCMessageBase
    {
        public const int ID = 1501;
        public InputFreeHandMessage_EndInput() : base(ID) { }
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

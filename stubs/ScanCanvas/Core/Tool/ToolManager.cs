// Stand-in for the maker's drawing engine ScanCanvas: the tools of a canvas and the input routed to them.
using System;
using System.Collections.Generic;
using ScanCanvas.InputDevices;
using ScanCanvas.Messages;
using ScanCanvas.Structures;
using SkiaSharp;

namespace ScanCanvas.Tool
{
    public interface IToolBase
    {
        // Mouse buttons held down (MouseButton bits).
        int InputDeviceStatus { get; }
    }

    public abstract class ToolBase : IToolBase
    {
        public Manager Manager { get; internal set; }
        public int InputDeviceStatus { get; internal set; }

        // Ids of the mouse messages this tool sends: left down, left up, right down, right up (0: none).
        protected virtual int[] MouseMessageIds => new[] { 0, 0, 0, 0 };

        // Pick distance in engine units: the selector size on the screen.
        protected double Tolerance => Manager.SelectorSize * Global.DeviceParameter.ScreenDpi / Manager.CanvasManager.Scale;

        protected internal virtual void OnActivated() { }
        protected internal virtual void OnDeactivated() { }
        protected internal virtual void OnMouseDown(MouseButton button, Point p, ModifierKeyCombination keys) { }
        protected internal virtual void OnMouseDrag(Point p, ModifierKeyCombination keys) { }
        protected internal virtual void OnMouseUp(MouseButton button, Point p, ModifierKeyCombination keys) { }
        protected internal virtual void OnKeyDown(SCKeyEventArgs e) { }
        protected internal virtual void DrawPreview(SKCanvas canvas, float px) { }

        internal void SendMouseMessage(MouseButton button, bool isDown, Point p)
        {
            var id = MouseMessageIds[(button == MouseButton.Left ? 0 : 2) + (isDown ? 0 : 1)];
            if (id != 0) Manager.MessageCenter.Send(new MouseMessage(id, button, isDown, p));
        }

        protected Point Snap(Point p) => Manager.CanvasManager.GridSnap ? Manager.CanvasManager.SnapToGrid(p) : p;
    }

    public class ToolManager
    {
        readonly Manager manager;
        readonly Dictionary<Type, ToolBase> tools = new Dictionary<Type, ToolBase>();

        internal ToolManager(Manager manager)
        {
            this.manager = manager;
            CurrentTool = GetTool<ToolSelect>();
        }

        public IToolBase Current => CurrentTool;
        internal ToolBase CurrentTool { get; private set; }

        public T GetTool<T>() where T : ToolBase, new()
        {
            if (!tools.TryGetValue(typeof(T), out var tool))
            {
                tool = new T { Manager = manager };
                tools[typeof(T)] = tool;
            }
            return (T)tool;
        }

        public T ChangeTool<T>() where T : ToolBase, new()
        {
            var tool = GetTool<T>();
            if (tool == CurrentTool) return tool;
            CurrentTool.OnDeactivated();
            CurrentTool.InputDeviceStatus = 0;
            CurrentTool = tool;
            tool.OnActivated();
            manager.MessageCenter.Send(new CanvasMessage_ToolChanged());
            manager.Invalidate();
            return tool;
        }

        // Mouse input in view coordinates (pixels from the view's top-left corner).
        public void MouseDown(MouseButton button, double x, double y, ModifierKeyCombination keys)
        {
            var tool = CurrentTool;
            var p = Input(x, y, keys);
            tool.InputDeviceStatus |= (int)button;
            tool.SendMouseMessage(button, true, p);
            tool.OnMouseDown(button, p, keys);
        }

        public void MouseDrag(double x, double y, ModifierKeyCombination keys)
        {
            CurrentTool.OnMouseDrag(Input(x, y, keys), keys);
        }

        public void MouseUp(MouseButton button, double x, double y, ModifierKeyCombination keys)
        {
            var tool = CurrentTool;
            var p = Input(x, y, keys);
            tool.InputDeviceStatus &= ~(int)button;
            tool.OnMouseUp(button, p, keys);
            tool.SendMouseMessage(button, false, p);
        }

        public void KeyDown(SCKeyEventArgs e)
        {
            CurrentTool.OnKeyDown(e);
        }

        Point Input(double x, double y, ModifierKeyCombination keys)
        {
            InputDevices.InputDevices.Keyboard.Update(keys ?? ModifierKeyCombination.None);
            return manager.CanvasManager.ViewToCanvas(x, y);
        }
    }
}

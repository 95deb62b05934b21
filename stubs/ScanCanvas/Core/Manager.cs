// Stand-in for the maker's drawing engine ScanCanvas: one canvas with its document, tools, history and view.
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Canvas;
using ScanCanvas.Figure;
using ScanCanvas.Geometry.UnitConverter;
using ScanCanvas.Messages;
using ScanCanvas.Rhinestone;
using ScanCanvas.Tool;
using SkiaSharp;

namespace ScanCanvas
{
    public interface IManager
    {
        CanvasManager CanvasManager { get; }
        HistoryManager HistoryManager { get; }
        MessageCenter MessageCenter { get; }
        LayerManager LayerManager { get; }
        SelectionImpl SelectionImpl { get; }
        SCObjectImpl SCObjectImpl { get; }
        ThumbnailCreator ThumbnailCreator { get; }
        UIContext UIContext { get; }

        void ClearSelection();
        IEnumerable<T> GetAllObjects<T>() where T : IScanCanvasObject;
        IEnumerable<T> GetAllObjectsOnLayer<T>() where T : IScanCanvasObject;
    }

    public class Manager : IManager
    {
        readonly ICanvasCreator creator;

        public Manager(ICanvasCreator creator, DependencyInjectionService diService, UnitVec2 canvasSize, double? selectorSize)
        {
            this.creator = creator;
            DIService = diService;
            SelectorSize = selectorSize ?? 0.04;
            UIContext = new UIContext();
            MessageCenter = new MessageCenter();
            LayerManager = new LayerManager(this);
            CanvasManager = new CanvasManager(this, creator, canvasSize.XSC, canvasSize.YSC);
            SelectionImpl = new SelectionImpl(this);
            SCObjectImpl = new SCObjectImpl(this);
            HistoryManager = new HistoryManager(this);
            ElementManager = new ElementManager(this);
            TextObjectCanvasManager = new TextObjectCanvasManager(this);
            RhinestoneManager = new RhinestoneManager(this);
            ThumbnailCreator = new ThumbnailCreator(this);
            ToolManager = new ToolManager(this);
            creator?.Attach(this);
        }

        public DependencyInjectionService DIService { get; }
        // Size of the selection handles, in inches on the screen.
        public double SelectorSize { get; }
        public UIContext UIContext { get; }
        public MessageCenter MessageCenter { get; }
        public LayerManager LayerManager { get; }
        public CanvasManager CanvasManager { get; }
        public SelectionImpl SelectionImpl { get; }
        public SCObjectImpl SCObjectImpl { get; }
        public HistoryManager HistoryManager { get; }
        public ElementManager ElementManager { get; }
        public TextObjectCanvasManager TextObjectCanvasManager { get; }
        public RhinestoneManager RhinestoneManager { get; }
        public ThumbnailCreator ThumbnailCreator { get; }
        public ToolManager ToolManager { get; }

        public string FileName { get; set; } = "";

        public void CreateNew(string name)
        {
            TextObjectCanvasManager.EndTextEdit();
            ElementManager.End();
            SelectionImpl.ClearSelection();
            LayerManager.Reset();
            FileName = name ?? "";
            HistoryManager.Clear();
            NotifyChanged();
        }

        public void ClearSelection() => SelectionImpl.ClearSelection();

        public IEnumerable<T> GetAllObjects<T>() where T : IScanCanvasObject
        {
            return LayerManager.Layers.SelectMany(l => Flatten(l.Items)).OfType<T>();
        }

        public IEnumerable<T> GetAllObjectsOnLayer<T>() where T : IScanCanvasObject
        {
            return Flatten(LayerManager.Selected.Items).OfType<T>();
        }

        // Draws the mat, the visible objects and the selection at the current zoom and scroll.
        public void Draw(SKCanvas canvas)
        {
            CanvasRenderer.Draw(this, canvas);
        }

        internal static IEnumerable<IScanCanvasObject> Flatten(ObjectCollection items)
        {
            foreach (var item in items.Items)
            {
                yield return item;
                var group = item.AsGroup();
                if (group == null) continue;
                foreach (var child in Flatten(group.Items)) yield return child;
            }
        }

        // The collection (layer or group) that holds the object.
        internal ObjectCollection ParentOf(IScanCanvasObject obj)
        {
            foreach (var layer in LayerManager.Layers)
            {
                if (layer.Items.Items.Contains(obj)) return layer.Items;
                var group = Flatten(layer.Items).OfType<IGroup>().FirstOrDefault(g => g.Items.Items.Contains(obj));
                if (group != null) return group.Items;
            }
            return null;
        }

        // After a change of the document: records an undo step (unless prohibited) and tells the receivers.
        internal void Commit()
        {
            HistoryManager.Record();
            NotifyChanged();
        }

        internal void NotifyChanged()
        {
            MessageCenter.Send(new CanvasMessage_ObjectsChanged());
            Invalidate();
        }

        internal void Invalidate()
        {
            creator?.Invalidate();
        }
    }

    public class Layer
    {
        public string Name { get; set; }
        public bool Visible { get; set; } = true;
        public ObjectCollection Items { get; } = new ObjectCollection();
    }

    public class LayerManager
    {
        readonly Manager manager;

        internal LayerManager(Manager manager)
        {
            this.manager = manager;
            Reset();
        }

        public List<Layer> Layers { get; } = new List<Layer>();

        // The layer new objects go to.
        public Layer Selected { get; set; }

        public Layer Create(string name)
        {
            var layer = new Layer { Name = name };
            Layers.Add(layer);
            return layer;
        }

        public void Remove(Layer layer)
        {
            Layers.Remove(layer);
            if (Layers.Count == 0) Create("Layer 1");
            if (!Layers.Contains(Selected)) Selected = Layers[0];
            manager.SelectionImpl.Retain();
            manager.NotifyChanged();
        }

        internal void Reset()
        {
            Layers.Clear();
            Selected = Create("Layer 1");
        }
    }

    public class SelectionImpl
    {
        readonly Manager manager;
        readonly List<IScanCanvasObject> items = new List<IScanCanvasObject>();

        internal SelectionImpl(Manager manager)
        {
            this.manager = manager;
        }

        public IReadOnlyList<IScanCanvasObject> SelectedItems => items;
        public bool HasSelection => items.Count > 0;
        public Structures.Rect Bounds => items.Aggregate(new Structures.Rect(), (r, o) => Structures.Rect.Union(r, o.Bounds));

        public void Select(IScanCanvasObject obj) => Set(new[] { obj });

        public void Add(IScanCanvasObject obj)
        {
            if (!items.Contains(obj)) Set(items.Concat(new[] { obj }).ToList());
        }

        public void Remove(IScanCanvasObject obj) => Set(items.Where(i => i != obj).ToList());

        public void ClearSelection() => Set(new IScanCanvasObject[0]);

        // Every visible, unlocked object at the top of the layers.
        public void SelectAll()
        {
            Set(manager.LayerManager.Layers.Where(l => l.Visible).SelectMany(l => l.Items.Items).Where(o => o.Visible && !o.Locked).ToList());
        }

        // The front-most selectable object at the point (canvas unit), or null.
        public IScanCanvasObject HitTest(Structures.Point p, double tolerance)
        {
            foreach (var layer in Enumerable.Reverse(manager.LayerManager.Layers).Where(l => l.Visible))
            {
                var hit = Enumerable.Reverse(layer.Items.Items)
                    .FirstOrDefault(o => o.Visible && !o.Locked && Hits(o, p, tolerance));
                if (hit != null) return hit;
            }
            return null;
        }

        static bool Hits(IScanCanvasObject obj, Structures.Point p, double tolerance)
        {
            var group = obj.AsGroup();
            if (group != null) return group.Items.Items.Any(i => i.Visible && Hits(i, p, tolerance));
            var figure = obj.AsFreeForm().Figure;
            if (figure.IsImage || figure.IsText) return Structures.Rect.Inflate(obj.Bounds, tolerance).Contains(p);
            if (figure.Path.Contains((float)p.X, (float)p.Y)) return true;
            using (var paint = new SKPaint { Style = SKPaintStyle.Stroke, StrokeWidth = (float)(tolerance * 2) })
            using (var outline = paint.GetFillPath(figure.Path))
            {
                return outline.Contains((float)p.X, (float)p.Y);
            }
        }

        internal void Set(IEnumerable<IScanCanvasObject> objects)
        {
            var list = objects.Distinct().ToList();
            if (list.SequenceEqual(items)) return;
            items.Clear();
            items.AddRange(list);
            manager.MessageCenter.Send(new CanvasMessage_SelectionChanged());
            manager.Invalidate();
        }

        // Drops selected objects that are no longer on the canvas.
        internal void Retain()
        {
            var all = manager.GetAllObjects<IScanCanvasObject>().ToList();
            Set(items.Where(all.Contains).ToList());
        }
    }
}

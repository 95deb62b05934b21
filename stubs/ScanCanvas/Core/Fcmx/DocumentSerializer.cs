// Stand-in for the maker's drawing engine ScanCanvas: the engine's own document format (JSON, paths as SVG path data).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using ScanCanvas.Figure;
using ScanCanvas.Figure.LineProperty;
using SkiaSharp;

namespace ScanCanvas.Fcmx
{
    public class DocumentData
    {
        public int Version { get; set; } = 1;
        public string CanvasType { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public List<LayerData> Layers { get; set; } = new List<LayerData>();
    }

    public class LayerData
    {
        public string Name { get; set; }
        public bool Visible { get; set; } = true;
        public List<ObjectData> Objects { get; set; } = new List<ObjectData>();
    }

    public class ObjectData
    {
        public string Kind { get; set; }
        public string Name { get; set; }
        public bool Visible { get; set; } = true;
        public bool Locked { get; set; }
        public string CutDraw { get; set; }
        public bool Rhinestone { get; set; }
        public bool GuideLine { get; set; }
        public uint Fill { get; set; }
        public uint Stroke { get; set; }
        public string Path { get; set; }
        public string FillType { get; set; }
        public string Text { get; set; }
        public string Font { get; set; }
        public string FontStyle { get; set; }
        public double FontSize { get; set; }
        public string Image { get; set; }
        public float[] ImageMatrix { get; set; }
        public List<ObjectData> Items { get; set; }
    }

    public static class DocumentSerializer
    {
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull };

        public static string Write(Manager manager)
        {
            var data = ToData(manager);
            var size = manager.CanvasManager.CanvasBack.CurrentSizeInfo.AllSizeSC;
            data.CanvasType = manager.CanvasManager.Type.ToString();
            data.Width = size.W;
            data.Height = size.H;
            return JsonSerializer.Serialize(data, new JsonSerializerOptions(Options) { WriteIndented = true });
        }

        public static void Read(Manager manager, string json)
        {
            var data = JsonSerializer.Deserialize<DocumentData>(json);
            if (data.CanvasType != null)
            {
                manager.CanvasManager.SetCanvasType((CanvasMatType)Enum.Parse(typeof(CanvasMatType), data.CanvasType), data.Width, data.Height);
            }
            FromData(manager, data);
        }

        // The layers and objects only, as the undo history keeps them.
        public static string WriteObjects(Manager manager) => JsonSerializer.Serialize(ToData(manager), Options);

        public static void ReadObjects(Manager manager, string json) => FromData(manager, JsonSerializer.Deserialize<DocumentData>(json));

        public static string WriteList(IEnumerable<IScanCanvasObject> objects) => JsonSerializer.Serialize(objects.Select(ToData).ToList(), Options);

        public static List<SCObject> ReadList(string json) => JsonSerializer.Deserialize<List<ObjectData>>(json).Select(FromData).ToList();

        static DocumentData ToData(Manager manager)
        {
            var data = new DocumentData();
            foreach (var layer in manager.LayerManager.Layers)
            {
                data.Layers.Add(new LayerData { Name = layer.Name, Visible = layer.Visible, Objects = layer.Items.Items.Select(ToData).ToList() });
            }
            return data;
        }

        static void FromData(Manager manager, DocumentData data)
        {
            var selectedIndex = Math.Max(0, manager.LayerManager.Layers.IndexOf(manager.LayerManager.Selected));
            manager.LayerManager.Layers.Clear();
            foreach (var layerData in data.Layers)
            {
                var layer = manager.LayerManager.Create(layerData.Name);
                layer.Visible = layerData.Visible;
                layer.Items.Items.AddRange(layerData.Objects.Select(FromData));
            }
            if (manager.LayerManager.Layers.Count == 0) manager.LayerManager.Create("Layer 1");
            manager.LayerManager.Selected = manager.LayerManager.Layers[Math.Min(selectedIndex, manager.LayerManager.Layers.Count - 1)];
        }

        static ObjectData ToData(IScanCanvasObject obj)
        {
            var data = new ObjectData { Name = obj.Name, Visible = obj.Visible, Locked = obj.Locked };
            var group = obj.AsGroup();
            if (group != null)
            {
                data.Kind = "group";
                data.Items = group.Items.Items.Select(ToData).ToList();
                return data;
            }
            var freeForm = obj.AsFreeForm();
            var figure = freeForm.Figure;
            data.Kind = figure.IsImage ? "image" : figure.IsText ? "text" : "path";
            data.CutDraw = freeForm.LineProp.CutDraw.ToString();
            data.Rhinestone = freeForm.IsRhinestone;
            data.GuideLine = freeForm.IsGuideLine;
            data.Fill = freeForm.FillColor;
            data.Stroke = freeForm.StrokeColor;
            data.Path = figure.Path.ToSvgPathData();
            data.FillType = figure.Path.FillType.ToString();
            data.Text = figure.Text;
            data.Font = figure.FontName;
            data.FontStyle = figure.FontStyle;
            data.FontSize = figure.FontSize;
            if (figure.IsImage)
            {
                data.Image = Convert.ToBase64String(figure.ImageData);
                data.ImageMatrix = figure.ImageMatrix.Values;
            }
            return data;
        }

        static SCObject FromData(ObjectData data)
        {
            SCObject obj;
            if (data.Kind == "group")
            {
                var group = new Group();
                group.Items.Items.AddRange(data.Items.Select(FromData));
                obj = group;
            }
            else
            {
                var path = SKPath.ParseSvgPathData(data.Path ?? "") ?? new SKPath();
                if (Enum.TryParse<SKPathFillType>(data.FillType, out var fillType)) path.FillType = fillType;
                var figure = new SCFigure { Path = path, Text = data.Text, FontName = data.Font, FontStyle = data.FontStyle, FontSize = data.FontSize };
                if (data.Image != null)
                {
                    figure.ImageData = Convert.FromBase64String(data.Image);
                    figure.ImageMatrix = new SKMatrix(data.ImageMatrix);
                }
                var freeForm = new FreeForm(figure)
                {
                    IsRhinestone = data.Rhinestone,
                    IsGuideLine = data.GuideLine,
                    FillColor = data.Fill,
                    StrokeColor = data.Stroke,
                };
                freeForm.LineProp.CutDraw = (CutDrawType)Enum.Parse(typeof(CutDrawType), data.CutDraw ?? "CUT");
                obj = freeForm;
            }
            obj.Name = data.Name;
            obj.Visible = data.Visible;
            obj.Locked = data.Locked;
            return obj;
        }
    }
}

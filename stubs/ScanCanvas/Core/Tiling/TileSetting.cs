// Stand-in for the maker's drawing engine ScanCanvas: splitting a large design into mat-sized tiles.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ScanCanvas.Canvas;
using ScanCanvas.Figure;
using ScanCanvas.Geometry;
using ScanCanvas.Structures;
using SkiaSharp;

namespace ScanCanvas.Tiling
{
    public class TileSetting
    {
        public CanvasMatType TilingSize { get; set; } = CanvasMatType.Inch12_Portrait;
        public string FileName { get; set; } = "";
        // Overlap of neighbouring tiles and the weeding box spacing, in the engine's unit.
        public double Overlap { get; set; } = 1000;
        public bool AddWeedingBox { get; set; }
        public double WeedingSpacing { get; set; } = 500;

        // The mat each tile is cut on.
        public CanvasMatType TypeForFCM => TilingSize;
        bool IsRollFeeder => TilingSize == CanvasMatType.RollFeeder_Portrait || TilingSize == CanvasMatType.RollFeeder_Landscape;
        SCSize TileSize => CanvasManager.DefaultSize(TilingSize);
        double StepX => TileSize.W - Overlap;

        // Bounds of the visible lines that go to the machine.
        public static Rect GetBoundsForFcm(IManager manager)
        {
            return TiledForms(manager).Aggregate(new Rect(), (r, f) => Rect.Union(r, f.Bounds));
        }

        internal static IEnumerable<IFreeForm> TiledForms(IManager manager)
        {
            return manager.LayerManager.Layers.Where(l => l.Visible).SelectMany(l => Manager.Flatten(l.Items))
                .OfType<IFreeForm>().Where(f => f.Visible && !f.IsGuideLine);
        }

        public bool CheckSetting(IManager manager)
        {
            return !GetBoundsForFcm(manager).IsEmpty && Overlap >= 0 && Overlap * 2 < Math.Min(TileSize.W, TileSize.H)
                && (!AddWeedingBox || WeedingSpacing >= 0);
        }

        // Columns, rows and the bounds they cover.
        public Tuple<int, int, Rect> GetTilingCount(IManager manager)
        {
            var bounds = GetBoundsForFcm(manager);
            var height = GetRollFeederHeight(bounds);
            var columns = Math.Max(1, (int)Math.Ceiling((bounds.Width - Overlap) / StepX));
            var rows = Math.Max(1, (int)Math.Ceiling((bounds.Height - Overlap) / (height - Overlap)));
            return Tuple.Create(columns, rows, bounds);
        }

        // Tile height: the mat's, or on a roll the whole design's.
        public double GetRollFeederHeight(Rect bounds)
        {
            return IsRollFeeder ? bounds.Height + 2 * Overlap : TileSize.H;
        }

        // A tile's area relative to the design's top-left corner.
        public Rect GetTilingArea(int column, int row, double height)
        {
            return new Rect(column * StepX, row * (height - Overlap), TileSize.W, height);
        }

        // The band shared by tile row `row` and the one above it.
        public Rect GetOverlapAreaX(int row, double width)
        {
            return new Rect(0, row * (TileSize.H - Overlap), width, Overlap);
        }

        // The band shared by tile column `column` and the one left of it.
        public Rect GetOverlapAreaY(int column, double height)
        {
            return new Rect(column * StepX, 0, Overlap, height);
        }
    }

    // While it lives, the selected layer holds only the given free-forms clipped to the area and moved onto the mat;
    // the other layers are hidden.
    public sealed class TilingCreator : IDisposable
    {
        readonly IManager manager;
        readonly Layer previous;
        readonly Layer layer;
        readonly List<Layer> hidden;

        public TilingCreator(IManager manager, List<IFreeForm> freeForms, Rect area, double? weedingSpacing)
        {
            this.manager = manager;
            var layers = manager.LayerManager;
            previous = layers.Selected;
            hidden = layers.Layers.Where(l => l.Visible).ToList();
            foreach (var l in hidden) l.Visible = false;
            layer = layers.Create("_Tiling_");
            layers.Selected = layer;
            // The area's middle goes onto the mat's (the caller widens a tile to catch lines on its edge); what lies past the mat is cut off.
            var mat = manager.CanvasManager.Area;
            var clip = new SKPath();
            clip.AddRect(mat.ToSK());
            var toMat = SKMatrix.CreateTranslation((float)(mat.Center.X - area.Center.X), (float)(mat.Center.Y - area.Center.Y));
            foreach (var form in freeForms.OfType<FreeForm>())
            {
                if (!form.Bounds.IntersectsWith(area)) continue;
                var error = form.IsImage ? FreeFormCombinerError.ImageNotTiled : form.IsRhinestone ? FreeFormCombinerError.RhinestoneNotTiled : (FreeFormCombinerError?)null;
                if (error.HasValue)
                {
                    if (!Errors.Contains(error.Value)) Errors.Add(error.Value);
                    ErrorFreeForms.Add(form);
                    continue;
                }
                var moved = new SKPath();
                form.Figure.Path.Transform(toMat, moved);
                var piece = SCObjectImpl.Op(moved, clip, SKPathOp.Intersect);
                if (piece.IsEmpty) continue;
                layer.Items.Items.Add(form.WithPath(piece));
            }
            if (weedingSpacing.HasValue && layer.Items.Items.Count > 0)
            {
                var box = Rect.Inflate(layer.Items.Items.Aggregate(new Rect(), (r, o) => Rect.Union(r, o.Bounds)), weedingSpacing.Value);
                layer.Items.Items.Add(FreeFormBuilder.Create(manager, true, new PathSegmentCollections(new[] { PathSegmentCollection.FromRect(box, false) })));
            }
        }

        public List<FreeFormCombinerError> Errors { get; } = new List<FreeFormCombinerError>();
        // The free-forms that could not be put on a tile.
        public List<IFreeForm> ErrorFreeForms { get; } = new List<IFreeForm>();

        public void Dispose()
        {
            manager.LayerManager.Layers.Remove(layer);
            foreach (var l in hidden) l.Visible = true;
            manager.LayerManager.Selected = previous;
        }
    }

    // The setting file the machine reads beside the tiles: a header and the tiling picture.
    public static class BinFile
    {
        public static byte[] Create(byte[] thumbnailPng, bool isBCL)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(new[] { (byte)'S', (byte)'C', (byte)'T', (byte)'B' });
                writer.Write((byte)1);
                writer.Write(isBCL);
                writer.Write(thumbnailPng.Length);
                writer.Write(thumbnailPng);
                writer.Flush();
                return stream.ToArray();
            }
        }
    }
}

// Stand-in for the maker's drawing engine ScanCanvas: saving, loading and checking a canvas document.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ScanCanvas.Figure.LineProperty;

namespace ScanCanvas.Fcmx
{
    public class FcmExportReturnValue
    {
        public enum ErrorCode
        {
            // nothing to cut or draw
            E40001,
        }

        public enum WarningCode
        {
            // images are not sent to the machine
            W40001,
            // an object reaches beyond the mat area
            W40002,
            // hidden objects are not sent to the machine
            W40003,
        }

        public List<ErrorCode> Errors { get; } = new List<ErrorCode>();
        public List<WarningCode> Warnings { get; } = new List<WarningCode>();
        public bool Success => Errors.Count == 0 && Data != null;
        // The cut data of the visible cut/draw lines, in the engine's own format.
        public byte[] Data { get; set; }
    }

    public class FcmxFile
    {
        readonly Manager manager;

        public FcmxFile(Manager manager)
        {
            this.manager = manager;
        }

        // When true, Load reads and parses the file on a worker thread and applies it on the canvas's thread.
        public static bool IsLoadAsync { get; set; }

        public void Save(string path)
        {
            File.WriteAllText(path, DocumentSerializer.Write(manager), Encoding.UTF8);
            manager.FileName = path;
        }

        public bool Load(string path)
        {
            if (!File.Exists(path)) return false;
            if (IsLoadAsync)
            {
                Task.Run(() => File.ReadAllText(path)).ContinueWith(t =>
                {
                    if (t.Status == TaskStatus.RanToCompletion) manager.UIContext.BeginInvoke(() => Apply(path, t.Result));
                });
                return true;
            }
            try
            {
                Apply(path, File.ReadAllText(path));
                return true;
            }
            catch (System.Text.Json.JsonException)
            {
                return false;
            }
        }

        void Apply(string path, string json)
        {
            manager.CreateNew(path);
            DocumentSerializer.Read(manager, json);
            manager.HistoryManager.Clear();
            manager.NotifyChanged();
        }

        public FcmExportReturnValue CheckFcm()
        {
            var result = new FcmExportReturnValue();
            var shown = Tiling.TileSetting.TiledForms(manager).ToList();
            var lines = Exported(shown).ToList();
            if (lines.Count == 0) result.Errors.Add(FcmExportReturnValue.ErrorCode.E40001);
            if (shown.Any(f => f.IsImage)) result.Warnings.Add(FcmExportReturnValue.WarningCode.W40001);
            var area = manager.CanvasManager.Area;
            if (lines.Any(f => !Contains(area, f.Bounds))) result.Warnings.Add(FcmExportReturnValue.WarningCode.W40002);
            if (manager.GetAllObjects<IFreeForm>().Any(f => !f.Visible && !f.IsGuideLine)) result.Warnings.Add(FcmExportReturnValue.WarningCode.W40003);
            return result;
        }

        // The check, and when it passes, the cut data.
        public FcmExportReturnValue ExportFcm()
        {
            var result = CheckFcm();
            if (result.Errors.Count == 0)
            {
                result.Data = Encoding.UTF8.GetBytes(DocumentSerializer.WriteList(Exported(Tiling.TileSetting.TiledForms(manager))));
            }
            return result;
        }

        static IEnumerable<IFreeForm> Exported(IEnumerable<IFreeForm> forms)
        {
            return forms.Where(f => f.Visible && !f.IsImage && !f.IsGuideLine && !f.Figure.Path.IsEmpty);
        }

        static bool Contains(Structures.Rect area, Structures.Rect bounds)
        {
            return bounds.Left >= area.Left && bounds.Top >= area.Top && bounds.Right <= area.Right && bounds.Bottom <= area.Bottom;
        }
    }
}

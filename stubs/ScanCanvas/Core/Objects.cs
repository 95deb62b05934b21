// Stand-in for the maker's drawing engine ScanCanvas: the object interfaces the project sees.
using System.Collections.Generic;
using ScanCanvas.Figure;
using ScanCanvas.Figure.LineProperty;
using ScanCanvas.Structures;

namespace ScanCanvas
{
    public interface IScanCanvasObject
    {
        string Name { get; set; }
        bool Visible { get; set; }
        bool Locked { get; set; }
        Rect Bounds { get; }

        IFreeForm AsFreeForm();
        IGroup AsGroup();
        bool IsGroup();
    }

    public interface IFreeForm : IScanCanvasObject
    {
        SCFigure Figure { get; }
        LineProp LineProp { get; }
        bool IsRhinestone { get; set; }
        // Its line is a perforation line.
        bool IsPierce { get; }
        bool IsGuideLine { get; set; }
        bool IsImage { get; }
        uint FillColor { get; }
        uint StrokeColor { get; }

        void SetFillColor(uint argb);
        void SetStrokeColor(uint argb);
    }

    public interface IGroup : IScanCanvasObject
    {
        ObjectCollection Items { get; }
    }

    // Objects in drawing order: the last one is the front-most.
    public class ObjectCollection
    {
        public List<IScanCanvasObject> Items { get; } = new List<IScanCanvasObject>();
    }

    public enum CanvasMatType
    {
        Inch12_Portrait,
        Inch12_Landscape,
        Inch24_Portrait,
        Inch24_Landscape,
        A4_Portrait,
        A4_Landscape,
        Letter_Portrait,
        Letter_Landscape,
        ImpCard_Portrait,
        ImpCard_Landscape,
        A3_Portrait,
        A3_Landscape,
        Ledger_Portrait,
        Ledger_Landscape,
        RollFeeder_Portrait,
        RollFeeder_Landscape,
        Free,
        LargeTiling,
        Sc7PlusBL,
    }
}

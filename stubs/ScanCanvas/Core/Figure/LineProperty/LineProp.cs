// Stand-in for the maker's drawing engine ScanCanvas: the line property of a free-form.
namespace ScanCanvas.Figure.LineProperty
{
    public enum CutDrawType
    {
        CUT,
        DRAW,
        PERFORATION,
    }

    public class LineProp
    {
        public CutDrawType CutDraw { get; set; }
    }
}

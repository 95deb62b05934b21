// Stand-in for the maker's BCL.Core.Model.DrawingPath: the SVG path data a thumbnail draws.
namespace BCL.Core.Model
{
    public class DrawingPath
    {
        public string Data { get; set; }
    }
}

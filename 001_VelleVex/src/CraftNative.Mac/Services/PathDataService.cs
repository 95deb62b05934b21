using BCL.Core.Model;
using CraftNative.Core.Services;
using ScanCanvas;

namespace CraftNative.Mac.Services
{
    // A shape's outline as SVG path data, for its thumbnail.
    public class PathDataService : IPathDataService
    {
        public DrawingPath GetPathData(IFreeForm freeForm)
        {
            return new DrawingPath { Data = freeForm.Figure.Path.ToSvgPathData() };
        }
    }
}

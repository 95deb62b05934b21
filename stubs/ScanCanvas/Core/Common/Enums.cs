// Stand-in for the maker's drawing engine ScanCanvas: the kinds of editing operations.
namespace ScanCanvas.Common
{
    public enum MovingDir
    {
        Left,
        Up,
        Right,
        Down,
    }

    public enum AlignType
    {
        Left,
        Center,
        Right,
        Top,
        Middle,
        Bottom,
    }

    public enum ArrangeType
    {
        BringToFront,
        BringForward,
        SendBackward,
        SendToBack,
    }

    public enum PathOperationType
    {
        Weld,
        Divide,
        RemoveOverlap,
        Subtract,
        Crop,
    }
}

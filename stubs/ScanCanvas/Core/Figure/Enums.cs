// Stand-in for the maker's drawing engine ScanCanvas: kinds used by figure operations.
namespace ScanCanvas.Figure
{
    public enum WeedBoxType
    {
        FIXED_SIZE_BOX,
        OFFSET_BOX,
        RECURIVE_BOX,
        Rectangle = FIXED_SIZE_BOX,
        Spacing = OFFSET_BOX,
    }

    // What becomes of the original line after an offset.
    public enum OffsetSelectedOriginalLine
    {
        LEAVE,
        DELETE,
        SETTING_AS_DRAW_LINE,
        Leave = LEAVE,
        Delete = DELETE,
        Outline = SETTING_AS_DRAW_LINE,
    }

    public enum FreeFormCombinerError
    {
        ImageNotTiled,
        TextNotTiled,
        RhinestoneNotTiled,
    }
}

namespace CraftNative.Core.Models
{
    // The work areas a user picks; each with a direction makes a ScanCanvas.CanvasMatType.
    public enum CanvasAreaType
    {
        Inch12,
        Inch24,
        A4,
        PostCard,
        Letter,
        A3,
        Ledger,
        Free,
        RollFeeder,
    }

    public enum CanvasAreaDirection
    {
        Portrait,
        Landscape,
    }

    public enum PDFExportMode
    {
        WorkImage,
        AllLayer,
        ImageOnly = WorkImage,
        All = AllLayer,
    }

    public enum PathfinderKind
    {
        Weld,
        Divide,
        OverlapRemove,
        Subtract,
        WELD = Weld,
        DIVIDE = Divide,
        REMOVE = OverlapRemove,
        SUBTRACT = Subtract,
    }

    public enum FlipDirection
    {
        HORIZONTAL,
        VERTICAL,
        HIRIZONTAL = HORIZONTAL,
    }

    // Alignment of the selected objects, and their distribution.
    public enum AlignmentPosition
    {
        LEFT,
        CENTER,
        RIGHT,
        TOP,
        MIDDLE,
        BOTTOM,
        DISTRIBUTE_HORIZONTAL,
        DISTRIBUTE_VERTICAL,
        Left = LEFT,
        CenterX = CENTER,
        Right = RIGHT,
        CenterY = MIDDLE,
        Bottom = BOTTOM,
        Horizontal = DISTRIBUTE_HORIZONTAL,
        Vertical = DISTRIBUTE_VERTICAL,
    }

    // The panels of the control area.
    public enum ControlModeTypes
    {
        Property,
        Edit,
        Rhinestone,
        Layer,
        EditArea,
    }

    // What a file dialog is asked for.
    public enum SelectableFileSetMode
    {
        Open,
        Save,
    }

    // The kinds of file a dialog offers, by extension.
    public enum FileType
    {
        Fcmx,
        Fcm,
        Svg,
        Png,
        Jpeg,
        Bmp,
        Pdf,
    }
}

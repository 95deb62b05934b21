namespace CraftNative.Core.Services
{
    // The categories of the object panel. The MAJOR_TYPE_* names are the layouts' names of the same categories.
    public enum MajorShapeTypes
    {
        Shape,
        Border,
        Logo,
        Rhinestone,
        Stamp,
        LineEmbossing,
        RegionEmbossing,
        Foiling,
        RollFeeder,
        Perforating,
        VinylBlade,
        MAJOR_TYPE_LAUNCHER,
        MAJOR_TYPE_SNIPPET,
        MAJOR_TYPE_WB,
        MAJOR_TYPE_ADACEL,
        MAJOR_TYPE_LINE = Border,
        MAJOR_TYPE_TEXT = Logo,
    }

    // The object tools of the main window; Null separates groups of them.
    public enum ObjectTypes
    {
        Null,
        Shape,
        Text,
        FileImport,
        ImageTrace,
        Path,
        Freehand,
        Rhinestone,
    }

    public enum MatLayerTypes
    {
        Object,
        Group,
    }

    public enum MatLayerSelectTypes
    {
        All,
        Selected,
    }

    public enum MatZoomTypes
    {
        ZoomIn,
        ZoomOut,
        FitToScreen,
    }

    public enum MessageDialogType
    {
        Information,
        Warning,
        Question,
        Checkmark,
        Error,
    }

    public enum WindowTypes
    {
        Modeless,
        Modal,
    }
}

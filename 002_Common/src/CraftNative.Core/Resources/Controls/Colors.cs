namespace CraftNative.Resources.Controls
{
    /// <summary>
    /// Colors the views and the shape contents use, as HTML color strings ("#RRGGBB").
    /// </summary>
    public static class Colors
    {
        public const string PanelBackgroundColor = "#F2F2F2";
        public const string DefaultShapeFillColor = "#FFFFFF";
        public const string DefaultShapeLineColor = "#000000";
    }
}

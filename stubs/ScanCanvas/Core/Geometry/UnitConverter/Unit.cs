// Stand-in for the maker's drawing engine ScanCanvas: length units and values with a unit.
namespace ScanCanvas.Geometry.UnitConverter
{
    // PX is the engine's own unit (SC): 1/100 mm.
    public enum Unit
    {
        MM,
        INCH,
        PX,
        Milimeter = MM,
        MilliMeter = MM,
        Millimeter = MM,
        Inch = INCH,
        Pixel = PX,
    }

    public struct UnitVec2
    {
        public double X { get; }
        public double Y { get; }
        public Unit Unit { get; }

        public UnitVec2(double x, double y, Unit unit)
        {
            X = x;
            Y = y;
            Unit = unit;
        }

        public double XSC => UnitConversion.ToSC(X, Unit);
        public double YSC => UnitConversion.ToSC(Y, Unit);
    }
}

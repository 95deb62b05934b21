/*
 * Checks that UnitManager turns lengths in the user's unit, millimetres or inches, into the
 * engine's SC unit and back, and that CanvasSettingManager sets and reads the work area and grid
 * in the user's unit. Both tests change the shared UnitManager.Instance's BaseUnit and put the
 * earlier one back in finally, so later tests in the same collection start from it.
 */
using CraftNative.Core.Models;
using ScanCanvas;
using ScanCanvas.Geometry.UnitConverter;
using Xunit;

namespace CraftNative.Tests.Core
{
    [Collection("Core singletons")]
    public class UnitTests
    {
        [Fact]
        public void LengthsAreConvertedBetweenTheUsersUnitAndTheEngines()
        {
            var units = UnitManager.Instance;
            var previous = units.BaseUnit;
            try
            {
                // One SC unit is 0.01 mm: 10 mm gives 1000, and 2540 SC gives 25.4 mm, which is
                // also the SC count of one inch.
                units.BaseUnit = Unit.MM;
                Assert.Equal(1000, units.ConvertUnitToSC(10));
                Assert.Equal(25.4, units.ConvertUnitFromSC(2540));
                Assert.Null(units.ConvertUnitToSC((double?)null));
                Assert.Equal(1524, units.TilingAreaWidthMaxValue);

                units.BaseUnit = Unit.INCH;
                Assert.Equal(2540, units.ConvertUnitToSC(1));
                // The tiling limit is one length shown in each unit: 1524 mm is 60 inches.
                Assert.Equal(60, units.TilingAreaWidthMaxValue);
                Assert.Equal(0.04, units.GridSizeMinValue);
            }
            finally
            {
                units.BaseUnit = previous;
            }
        }

        [Fact]
        public void TheWorkAreaIsSetAndReadInTheUsersUnit()
        {
            var units = UnitManager.Instance;
            var previous = units.BaseUnit;
            var manager = new Manager(null, new DependencyInjectionService(), new UnitVec2(12, 12, Unit.INCH), null);
            var settings = CanvasSettingManager.Instance;
            try
            {
                units.BaseUnit = Unit.INCH;
                // The roll is 12 by 36 inches, so its height is 36 × 2540 = 91440 SC.
                settings.SetCanvasType(manager, CanvasMatType.RollFeeder_Portrait, 12, 36);
                Assert.Equal(91440, manager.CanvasManager.CanvasBack.CurrentSizeInfo.AllSizeSC.H);

                units.BaseUnit = Unit.MM;
                Assert.Equal(304.8, settings.GetCanvasAreaWidth(manager));
                Assert.True(settings.IsRollFeederP(manager));
                Assert.False(settings.HasCanvasMat(manager));
                settings.SetCanvasType(manager, CanvasMatType.Inch12_Portrait);
                Assert.True(settings.HasCanvasMat(manager));
                Assert.True(settings.SetGridSize(manager, 5));
                // A 5 mm grid pitch is 500 SC.
                Assert.Equal(500, manager.CanvasManager.GridPitch);
            }
            finally
            {
                units.BaseUnit = previous;
            }
        }
    }
}

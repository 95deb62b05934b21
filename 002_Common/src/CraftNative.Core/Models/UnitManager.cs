/*
 * Converts lengths between SC and the display unit chosen in ApplicationSettingManager, and gives
 * the limits and precision in that unit. BaseUnit is read once, when the singleton is first used.
 * Setting it later changes every conversion and limit at once, since each is computed on every
 * read.
 */
using System;
using System.Collections.Generic;
using ScanCanvas.Geometry;
using ScanCanvas.Geometry.UnitConverter;

namespace CraftNative.Core.Models
{
    using Resources = CraftNative.Resources.Strings.Resources;

    // The unit lengths are shown in (mm or inch), conversions between it and the engine's unit (SC, 1/100 mm),
    // and the limits of the lengths the user sets, in it.
    public class UnitManager
    {
        static UnitManager instance;

        public static UnitManager Instance => instance ?? (instance = new UnitManager());

        UnitManager()
        {
            BaseUnit = ApplicationSettingManager.Instance.Setting.Unit;
        }

        public Unit BaseUnit { get; set; }

        /// <summary>
        /// These are the choices offered for BaseUnit, in this order.
        /// </summary>
        public List<Unit> UnitCollection { get; } = new List<Unit> { Unit.MM, Unit.INCH };

        bool IsInch => BaseUnit == Unit.INCH;

        public double ConvertUnitToSC(double value) => UnitConversion.ToSC(value, BaseUnit);

        /// <summary>
        /// Null passes through as null.
        /// </summary>
        public double? ConvertUnitToSC(double? value) => value.HasValue ? ConvertUnitToSC(value.Value) : (double?)null;

        public double ConvertUnitFromSC(double sc) => UnitConversion.FromSC(sc, BaseUnit);

        public double? ConvertUnitFromSC(double? sc) => sc.HasValue ? ConvertUnitFromSC(sc.Value) : (double?)null;

        // Decimal places shown.
        public double Decimal => IsInch ? 2 : 1;

        /// <summary>
        /// The step size in the display unit: 0.5 mm or 0.05 inch.
        /// </summary>
        public double Step => IsInch ? 0.05 : 0.5;

        public string DisplayString => IsInch ? Resources.LABEL_UNIT_INCH : Resources.LABEL_UNIT_MM;

        public string GetDisplayLongString(Unit unit)
        {
            return unit == Unit.INCH ? Resources.DISPLAY_MENU_CHANGE_UNIT_INCH : Resources.DISPLAY_MENU_CHANGE_UNIT_MM;
        }

        #region Limits

        /// <summary>
        /// 2540 SC is 25.4 mm, which is one inch, so this shows as 25.4 in mm and 1.00 in inch.
        /// </summary>
        public double FreeAreaSizeMinValue => Limit(2540);

        public double TilingAreaSizeMinValue => Limit(2540);

        public double TilingAreaWidthMaxValue => Limit(152400);

        public double TilingAreaHeightMaxValue => Limit(152400);

        public double RollFeederSizeMinValue => Limit(30480);

        public double RollFeederSizeMaxValue => Limit(152400);

        public double GridSizeMinValue => Limit(100);

        public double GridSizeMaxValue => Limit(5080);

        public double OffsetSpacingMinValue => Limit(10);

        public double OffsetSpacingMaxValue => Limit(2540);

        public double TilingOverlapMinValue => Limit(0);

        public double TilingOverlapMaxValue => Limit(2540);

        public double TilingWeedingSpacingMinValue => Limit(100);

        public double TilingWeedingSpacingMaxValue => Limit(2540);

        /// <summary>
        /// Converts from SC and rounds to the shown decimal places. For example, 100 SC is 1 mm,
        /// giving 1.0, or 0.03937 inch, which rounds to 0.04.
        /// </summary>
        double Limit(double sc) => Math.Round(ConvertUnitFromSC(sc), (int)Decimal);

        #endregion
    }
}

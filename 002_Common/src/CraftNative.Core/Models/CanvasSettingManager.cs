/*
 * Keeps one shared instance through which the UI reads and changes the canvas's mat type, view
 * toggles, grid and ruler, always through the given manager's CanvasManager rather than any state
 * of its own. Lengths cross between the user's unit and the engine's units here: UnitManager
 * converts grid and area sizes, and UnitConversion converts the sizes passed to SetCanvasType. The
 * engine section supplies font substitution tables and the SVG import resolution.
 */
using System.Collections.Generic;
using ScanCanvas;
using ScanCanvas.Figure.Svg;
using ScanCanvas.Geometry;
using ScanCanvas.Geometry.UnitConverter;

namespace CraftNative.Core.Models
{
    // The canvas's work area, mat, grid, ruler and print marks as the user sets them, lengths in the user's unit.
    public class CanvasSettingManager
    {
        /// <summary>
        /// Created on first use by Instance; the private constructor keeps it the only one.
        /// </summary>
        static CanvasSettingManager instance;

        public static CanvasSettingManager Instance => instance ?? (instance = new CanvasSettingManager());

        CanvasSettingManager()
        {
        }

        /// <summary>
        /// Every conversion here goes through this manager, whose BaseUnit is the unit the user
        /// works in.
        /// </summary>
        static UnitManager Units => UnitManager.Instance;

        #region Work area

        /// <summary>
        /// The defaults for a new view: a 12-inch portrait mat, the ruler in the user's unit, and
        /// the mat fitted to the screen.
        /// </summary>
        public void SetCanvasViewDefaultSetting(IManager manager)
        {
            manager.CanvasManager.SetCanvasType(CanvasMatType.Inch12_Portrait);
            SetRulerUnit(manager);
            // Fitting comes after the type is set, so the fit uses the new mat's size.
            FitMatScaleToScreen(manager);
        }

        // Width and height count for the sizes the user sets (roll feeder, free size); in the user's unit unless one is given.
        public void SetCanvasType(IManager manager, CanvasMatType type, double? width = null, double? height = null, Unit? unit = null)
        {
            // The unit defaults to the user's; for example SetCanvasType(m, CanvasMatType.Free,
            // 300, 200) with a millimetre base unit passes 300 mm by 200 mm, converted to engine
            // units.
            var u = unit ?? Units.BaseUnit;
            manager.CanvasManager.SetCanvasType(type, ToSC(width, u), ToSC(height, u));
        }

        /// <summary>
        /// A missing width or height stays null instead of being converted, so the engine gets no
        /// size for it.
        /// </summary>
        static double? ToSC(double? value, Unit unit) => value.HasValue ? UnitConversion.ToSC(value.Value, unit) : (double?)null;

        /// <summary>
        /// The whole area's size, converted back into the user's unit.
        /// </summary>
        public double? GetCanvasAreaWidth(IManager manager) => Units.ConvertUnitFromSC(manager.CanvasManager.CanvasBack.CurrentSizeInfo.AllSizeSC.W);

        public double? GetCanvasAreaHeight(IManager manager) => Units.ConvertUnitFromSC(manager.CanvasManager.CanvasBack.CurrentSizeInfo.AllSizeSC.H);

        public bool IsFreeSize(IManager manager)
        {
            var type = manager.CanvasManager.Type;
            // LargeTiling counts as a free size as well as Free.
            return type == CanvasMatType.Free || type == CanvasMatType.LargeTiling;
        }

        public bool IsRollFeeder(IManager manager) => IsRollFeederP(manager) || IsRollFeederL(manager);

        public bool IsRollFeederP(IManager manager) => manager.CanvasManager.Type == CanvasMatType.RollFeeder_Portrait;

        public bool IsRollFeederL(IManager manager) => manager.CanvasManager.Type == CanvasMatType.RollFeeder_Landscape;

        /// <summary>
        /// Any type that is neither free nor a roll feeder, such as Inch12_Portrait, is fixed.
        /// </summary>
        public bool IsFixedSize(IManager manager) => !IsFreeSize(manager) && !IsRollFeeder(manager);

        // A fixed size lies on its mat; a roll feeder or a free size has none.
        public bool HasCanvasMat(IManager manager) => IsFixedSize(manager);

        /// <summary>
        /// Whether the area can be turned depends on the current mat type and is decided by
        /// CanvasAreaSizeManager.
        /// </summary>
        public bool IsDirectionAvailable(IManager manager) => CanvasAreaSizeManager.Instance.IsDirectionAvailable(manager.CanvasManager.Type);

        public void FitMatScaleToScreen(IManager manager) => manager.CanvasManager.FitToScreen();

        #endregion

        #region View

        public bool GetMatImageVisible(IManager manager) => manager.CanvasManager.MatVisible;

        public void SetMatImageVisible(IManager manager, bool visible) => manager.CanvasManager.MatVisible = visible;

        public bool GetPrintMarkVisible(IManager manager) => manager.CanvasManager.AlignMarkVisible;

        public void SetPrintMarkVisible(IManager manager, bool visible) => manager.CanvasManager.AlignMarkVisible = visible;

        public bool GetGridVisible(IManager manager) => manager.CanvasManager.GridVisible;

        public void SetGridVisible(IManager manager, bool visible) => manager.CanvasManager.GridVisible = visible;

        public bool GetGridSnapEnable(IManager manager) => manager.CanvasManager.GridSnap;

        public void SetGridSnapEnable(IManager manager, bool enable) => manager.CanvasManager.GridSnap = enable;

        /// <summary>
        /// The grid pitch is kept in engine units and shown in the user's.
        /// </summary>
        public double? GetGridSize(IManager manager) => Units.ConvertUnitFromSC(manager.CanvasManager.GridPitch);

        // False when no size is given.
        public bool SetGridSize(IManager manager, double? size)
        {
            // A null size leaves the pitch as it was.
            if (!size.HasValue) return false;
            manager.CanvasManager.GridPitch = Units.ConvertUnitToSC(size.Value);
            return true;
        }

        public bool GetRulerVisible(IManager manager) => manager.CanvasManager.RulerVisible;

        public void SetRulerVisible(IManager manager, bool visible) => manager.CanvasManager.RulerVisible = visible;

        /// <summary>
        /// Sets the ruler to the user's current unit.
        /// </summary>
        public void SetRulerUnit(IManager manager) => manager.CanvasManager.RulerUnit = Units.BaseUnit;

        #endregion

        #region Engine configuration

        // Windows font names in documents, with the Mac fonts drawn for them.
        public IEnumerable<KeyValuePair<string, string>> GetOsFontCompatibilityValues()
        {
            // A new dictionary is built on each call; each Windows name maps to one Mac font.
            return new Dictionary<string, string>
            {
                { "Arial", "Helvetica" },
                { "Times New Roman", "Times" },
                { "Courier New", "Courier" },
                { "MS Gothic", "Hiragino Sans" },
                { "MS Mincho", "Hiragino Mincho ProN" },
            };
        }

        // The generic families of imported SVG files, with the fonts drawn for them.
        public IEnumerable<KeyValuePair<string, string>> GetSvgFontCompatibilityValues()
        {
            // Only the three generic CSS families are mapped; other family names get no entry
            // here.
            return new Dictionary<string, string>
            {
                { "sans-serif", "Helvetica" },
                { "serif", "Times" },
                { "monospace", "Courier" },
            };
        }

        // SVG user units are CSS pixels, 96 to the inch.
        public SvgImportConfig GetSvgImportConfig() => new SvgImportConfig { Dpi = 96 };

        #endregion
    }
}

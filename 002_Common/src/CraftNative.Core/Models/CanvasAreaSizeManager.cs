/*
 * Maps between canvas area types, orientations and the combined CanvasMatType values, and tells
 * the UI which sizes, orientations and print marks are offered and how to label them. A single
 * shared instance holds two fixed lists set in its constructor, while the list of available sizes
 * is rebuilt on each read from activation flags in CanvasAccessUtil combined with
 * ISupportFunctionService checks resolved through CDI. GetAreaTypeFromCanvasType and
 * GetDirectionFromCanvasType split a CanvasMatType into its two parts, and ConvertToCanvasMatType
 * joins them again. The availability checks that take a CanvasMatType reduce it to its area type
 * first. Display strings come from the resource class, and size labels are chosen by the base unit
 * of UnitManager.
 */
using System.Collections.Generic;

using ScanCanvas;
using ScanCanvas.Geometry.UnitConverter;

using CraftNative.Core.Services;
using CraftNative.Core.Utils;

using Unit = ScanCanvas.Geometry.UnitConverter.Unit;

namespace CraftNative.Core.Models
{
    /// <summary>
    /// Has only a private constructor, so the object made by the static instance field's
    /// initializer is the only one of this type and is reached through Instance.
    /// </summary>
    public sealed class CanvasAreaSizeManager
    {
        public const double DEFAULT_ROLLFEEDER_LENGTH_SC = 91440;
        public const double DEFAULT_LARGE_TILING_LENGTH_SC = 63500;
        /// <summary>
        /// Fills the two lists that do not depend on activation or device support: both
        /// orientations, and the two mat sizes Inch12 and Inch24.
        /// </summary>
        private CanvasAreaSizeManager()
        {
            // direction
            DirectionCollection = new List<CanvasAreaDirection>
            {
                CanvasAreaDirection.Portrait, CanvasAreaDirection.Landscape
            };

            MatCanvasAreaTypeCollection = new List<CanvasAreaType>
            {
                CanvasAreaType.Inch12, CanvasAreaType.Inch24
            };
        }

        public static CanvasAreaSizeManager Instance
        {
            get
            {
                // Returns the object created by the static field initializer at the end of the
                // class, which the runtime runs before the field is first read.
                return instance;
            }
        }

        /// <summary>
        /// Get available canvas list.
        /// </summary>
        public List<CanvasAreaType> AreaTypeCollection
        {
            get
            {
                // Builds a new list on each read, so callers see a change in activation or support
                // at once, and a caller that edits the returned list does not affect later reads.
                return GetAvailableCanvasAreaType();
            }
        }

        public List<CanvasAreaDirection> DirectionCollection { get; private set; }

        public List<CanvasAreaType> MatCanvasAreaTypeCollection { get; private set; }

        /// <summary>
        /// Inch12 and Inch24 are always offered, and each further group is added only when its
        /// activation flag is set and the support service confirms it. Because &amp;&amp;
        /// short-circuits, the service is resolved only when the flag is true. The order is fixed:
        /// mats, then five paper sizes, then Free, then RollFeeder. For example, with print-to-cut
        /// on and supported but the other two off, the result has seven entries ending with Ledger.
        /// </summary>
        public List<CanvasAreaType> GetAvailableCanvasAreaType()
        {
            var result = new List<CanvasAreaType>()
            {
                CanvasAreaType.Inch12,
                CanvasAreaType.Inch24,
            };

            if (CanvasAccessUtil.ActivatedPrintToCut
                && CDI.Resolve<ISupportFunctionService>().IsPrintToCutSupported())
            {
                result.AddRange(new CanvasAreaType[] {
                    CanvasAreaType.A4,
                    CanvasAreaType.PostCard,
                    CanvasAreaType.Letter,
                    CanvasAreaType.A3,
                    CanvasAreaType.Ledger
                });
            }

            if (CanvasAccessUtil.ActivatedVinylBlade
                && CDI.Resolve<ISupportFunctionService>().IsVinylBladeSupported())
            {
                result.Add(CanvasAreaType.Free);
            }

            if (CanvasAccessUtil.ActivatedRollFeeder
                && CDI.Resolve<ISupportFunctionService>().IsRollFeederSupported())
            {
                result.Add(CanvasAreaType.RollFeeder);
            }

            return result;
        }

        /// <summary>
        /// Drops the orientation from a mat type, so the Portrait and Landscape variants of a size
        /// give the same area type. ImpCard values give PostCard, and any value not listed falls
        /// back to Inch12.
        /// </summary>
        public CanvasAreaType GetAreaTypeFromCanvasType(CanvasMatType type)
        {
            switch (type)
            {
                case CanvasMatType.Inch12_Portrait:
                case CanvasMatType.Inch12_Landscape:
                    return CanvasAreaType.Inch12;
                case CanvasMatType.Inch24_Portrait:
                case CanvasMatType.Inch24_Landscape:
                    return CanvasAreaType.Inch24;
                case CanvasMatType.A4_Portrait:
                case CanvasMatType.A4_Landscape:
                    return CanvasAreaType.A4;
                case CanvasMatType.Letter_Portrait:
                case CanvasMatType.Letter_Landscape:
                    return CanvasAreaType.Letter;
                case CanvasMatType.ImpCard_Portrait:
                case CanvasMatType.ImpCard_Landscape:
                    return CanvasAreaType.PostCard;
                case CanvasMatType.A3_Portrait:
                case CanvasMatType.A3_Landscape:
                    return CanvasAreaType.A3;
                case CanvasMatType.Ledger_Portrait:
                case CanvasMatType.Ledger_Landscape:
                    return CanvasAreaType.Ledger;
                case CanvasMatType.Free:
                    return CanvasAreaType.Free;
                case CanvasMatType.RollFeeder_Portrait:
                case CanvasMatType.RollFeeder_Landscape:
                    return CanvasAreaType.RollFeeder;
                default:
                    return CanvasAreaType.Inch12;
            }
        }

        /// <summary>
        /// Free has no case here and, like any other unlisted value, is reported as Portrait.
        /// </summary>
        public CanvasAreaDirection GetDirectionFromCanvasType(CanvasMatType type)
        {
            switch (type)
            {
                case CanvasMatType.Inch12_Portrait:
                case CanvasMatType.Inch24_Portrait:
                case CanvasMatType.A4_Portrait:
                case CanvasMatType.Letter_Portrait:
                case CanvasMatType.ImpCard_Portrait:
                case CanvasMatType.RollFeeder_Portrait:
                case CanvasMatType.A3_Portrait:
                case CanvasMatType.Ledger_Portrait:
                    return CanvasAreaDirection.Portrait;

                case CanvasMatType.Inch12_Landscape:
                case CanvasMatType.Inch24_Landscape:
                case CanvasMatType.A4_Landscape:
                case CanvasMatType.Letter_Landscape:
                case CanvasMatType.ImpCard_Landscape:
                case CanvasMatType.RollFeeder_Landscape:
                case CanvasMatType.A3_Landscape:
                case CanvasMatType.Ledger_Landscape:
                    return CanvasAreaDirection.Landscape;
                default:
                    return CanvasAreaDirection.Portrait;
            }
        }

        /// <summary>
        /// Inverse of the two methods above: any direction other than Portrait selects the
        /// Landscape variant, Free ignores direction, and an unlisted area type gives
        /// Inch12_Portrait. For example, (A4, Landscape) gives A4_Landscape, which
        /// GetAreaTypeFromCanvasType and GetDirectionFromCanvasType turn back into A4 and
        /// Landscape.
        /// </summary>
        public CanvasMatType ConvertToCanvasMatType(CanvasAreaType type, CanvasAreaDirection direction)
        {
            switch (type)
            {
                case CanvasAreaType.Inch12:
                    return (direction == CanvasAreaDirection.Portrait) ?
                        CanvasMatType.Inch12_Portrait : CanvasMatType.Inch12_Landscape;

                case CanvasAreaType.Inch24:
                    return (direction == CanvasAreaDirection.Portrait) ?
                        CanvasMatType.Inch24_Portrait : CanvasMatType.Inch24_Landscape;

                case CanvasAreaType.A4:
                    return (direction == CanvasAreaDirection.Portrait) ?
                        CanvasMatType.A4_Portrait : CanvasMatType.A4_Landscape;

                case CanvasAreaType.Letter:
                    return (direction == CanvasAreaDirection.Portrait) ?
                        CanvasMatType.Letter_Portrait : CanvasMatType.Letter_Landscape;

                case CanvasAreaType.PostCard:
                    return (direction == CanvasAreaDirection.Portrait) ?
                        CanvasMatType.ImpCard_Portrait : CanvasMatType.ImpCard_Landscape;

                case CanvasAreaType.A3:
                    return (direction == CanvasAreaDirection.Portrait) ?
                        CanvasMatType.A3_Portrait : CanvasMatType.A3_Landscape;

                case CanvasAreaType.Ledger:
                    return (direction == CanvasAreaDirection.Portrait) ?
                        CanvasMatType.Ledger_Portrait : CanvasMatType.Ledger_Landscape;

                case CanvasAreaType.Free:
                    return CanvasMatType.Free;

                case CanvasAreaType.RollFeeder:
                    return (direction == CanvasAreaDirection.Portrait) ?
                        CanvasMatType.RollFeeder_Portrait : CanvasMatType.RollFeeder_Landscape;

                default:
                    return CanvasMatType.Inch12_Portrait;
            }
        }

        /// <summary>
        /// Reduces the mat type to its area type first, so Inch12_Portrait and Inch12_Landscape
        /// give the same answer.
        /// </summary>
        public bool IsDirectionAvailable(CanvasMatType type)
        {
            return IsDirectionAvailable(GetAreaTypeFromCanvasType(type));
        }

        public bool IsDirectionAvailable(CanvasAreaType type)
        {
            switch (type)
            {
                case CanvasAreaType.A4:
                case CanvasAreaType.Letter:
                case CanvasAreaType.PostCard:
                case CanvasAreaType.A3:
                case CanvasAreaType.Ledger:
                    // The paper sizes can switch orientation only when the support service reports
                    // that landscape art boards are supported; the service is resolved on each
                    // call.
                    return CDI.Resolve<ISupportFunctionService>().IsArtBoardLandscapeSupported();
                // Roll feeder orientation is always selectable, without asking the service.
                case CanvasAreaType.RollFeeder:
                    return true;
                // Inch12, Inch24, Free and any other value offer no orientation choice.
                default:
                    return false;
            }
        }
        /// <summary>
        /// Goes through GetAreaTypeFromCanvasType, so an unlisted mat type is judged as Inch12 and
        /// gives false.
        /// </summary>
        public bool IsPrintMarkAvailable(ScanCanvas.CanvasMatType type)
        {
            return IsPrintMarkAvailable(GetAreaTypeFromCanvasType(type));
        }

        /// <summary>
        /// True only for the five paper sizes that GetAvailableCanvasAreaType adds under
        /// print-to-cut; mats, Free and RollFeeder give false.
        /// </summary>
        public bool IsPrintMarkAvailable(CanvasAreaType type)
        {
            switch (type)
            {
                case CanvasAreaType.A4:
                case CanvasAreaType.Letter:
                case CanvasAreaType.PostCard:
                case CanvasAreaType.A3:
                case CanvasAreaType.Ledger:
                    return true;
                default:
                    return false;
            }
        }

        public string GetDirectionDisplayString(CanvasAreaDirection direction)
        {
            switch (direction)
            {
                case CanvasAreaDirection.Portrait:
                    return Resources.Strings.Resources.CANVAS_DIRECTION_PORTRAIT;
                case CanvasAreaDirection.Landscape:
                    return Resources.Strings.Resources.CANVAS_DIRECTION_LANDSCAPE;
                // An unknown direction gets an empty string rather than an exception.
                default:
                    return "";
            }
        }

        /// <summary>
        /// Picks the label set from UnitManager's base unit first and then the size, so the same
        /// area type shows an inch or a millimetre label depending on the current unit.
        /// </summary>
        public string GetAreaTypeDisplayString(CanvasAreaType type)
        {
            switch (UnitManager.Instance.BaseUnit)
            {
                case Unit.Inch:
                    switch (type)
                    {
                        case CanvasAreaType.Inch12:
                            return Resources.Strings.Resources.CANVAS_SIZE_INCH_12_12;
                        case CanvasAreaType.Inch24:
                            return Resources.Strings.Resources.CANVAS_SIZE_INCH_12_24;
                        case CanvasAreaType.A4:
                            return Resources.Strings.Resources.CANVAS_SIZE_INCH_A4;
                        case CanvasAreaType.Letter:
                            return Resources.Strings.Resources.CANVAS_SIZE_INCH_LETTER;
                        case CanvasAreaType.PostCard:
                            return Resources.Strings.Resources.CANVAS_SIZE_INCH_POSTCARD;
                        case CanvasAreaType.A3:
                            return Resources.Strings.Resources.CANVAS_SIZE_INCH_A3;
                        case CanvasAreaType.Ledger:
                            return Resources.Strings.Resources.CANVAS_SIZE_INCH_LEDGER;
                        // Resource keys follow the size, not the enum name: Inch24 uses the 12_24
                        // key and Free uses the large tiling key.
                        case CanvasAreaType.Free:
                            return Resources.Strings.Resources.CANVAS_SIZE_INCH_LARGE_TILING;
                        case CanvasAreaType.RollFeeder:
                            return Resources.Strings.Resources.CANVAS_SIZE_INCH_ROLLFEEDER;
                        default:
                            return "";
                    }

                case Unit.Millimeter:
                    switch (type)
                    {
                        case CanvasAreaType.Inch12:
                            return Resources.Strings.Resources.CANVAS_SIZE_MM_12_12;
                        case CanvasAreaType.Inch24:
                            return Resources.Strings.Resources.CANVAS_SIZE_MM_12_24;
                        case CanvasAreaType.A4:
                            return Resources.Strings.Resources.CANVAS_SIZE_MM_A4;
                        case CanvasAreaType.Letter:
                            return Resources.Strings.Resources.CANVAS_SIZE_MM_LETTER;
                        case CanvasAreaType.PostCard:
                            return Resources.Strings.Resources.CANVAS_SIZE_MM_POSTCARD;
                        case CanvasAreaType.A3:
                            return Resources.Strings.Resources.CANVAS_SIZE_MM_A3;
                        case CanvasAreaType.Ledger:
                            return Resources.Strings.Resources.CANVAS_SIZE_MM_LEDGER;
                        case CanvasAreaType.Free:
                            return Resources.Strings.Resources.CANVAS_SIZE_MM_LARGE_TILING;
                        case CanvasAreaType.RollFeeder:
                            return Resources.Strings.Resources.CANVAS_SIZE_MM_ROLLFEEDER;
                        default:
                            return "";
                    }
                // A base unit other than Inch or Millimeter gives an empty label for every area
                // type.
                default:
                    return "";
            }
        }

        public string GetDirectionImagePath(CanvasAreaDirection direction)
        {
            // Resolved before the switch, so the service is resolved even for a direction that
            // ends up returning an empty string.
            var pathService = CDI.Resolve<IImagePathService>();

            switch (direction)
            {
                case CanvasAreaDirection.Portrait:
                    return pathService.GetImagePath(ImageResourceTypes.ArtboardPortrait);
                case CanvasAreaDirection.Landscape:
                    return pathService.GetImagePath(ImageResourceTypes.ArtboardLanscape);
                default:
                    return "";
            }
        }

        /// <summary>
        /// The instance of singleton class.
        /// </summary>
        private static CanvasAreaSizeManager instance = new CanvasAreaSizeManager();
    }
}

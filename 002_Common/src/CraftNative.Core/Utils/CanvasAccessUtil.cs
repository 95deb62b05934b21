/*
 * Holds the accessory licence flags that the rest of the program reads through the Activated
 * properties. AccessaryInfo is the shape that the server's JSON answer is read into.
 * CanvasAccessUtil keeps one instance, which starts with every flag false. SetActivateInfo swaps
 * in a new instance after the server's accessory check succeeds.
 */
namespace CraftNative.Core.Utils
{
    // The accessories the server says the user has activated.
    public class AccessaryInfo
    {
        public bool Rhinestone { get; set; }
        public bool Stamp { get; set; }
        public bool LineEmbossing { get; set; }
        public bool RegionEmbossing { get; set; }
        public bool Foiling { get; set; }
        public bool RollFeeder { get; set; }
        public bool Perforating { get; set; }
        public bool VinylBlade { get; set; }
        public bool PrintToCut { get; set; }
        public bool Sticker { get; set; }
    }

    // The licence flags: every accessory is off until the server's answer activates it.
    public static partial class CanvasAccessUtil
    {
        /// <summary>
        /// This field is replaced by SetActivateInfo, not changed in place, by the code shown.
        /// </summary>
        static AccessaryInfo activateInfo = new AccessaryInfo();

        // The program started without reaching the server.
        public static bool IsOfflineLaunch { get; private set; }

        public static void SetActivateInfo(AccessaryInfo info)
        {
            // A null answer resets every flag to false instead of keeping the set that was there
            // before.
            activateInfo = info ?? new AccessaryInfo();
        }

        /// <summary>
        /// Each getter reads the current instance on every call, so a later SetActivateInfo takes
        /// effect at once.
        /// </summary>
        public static bool ActivatedRhinestone => activateInfo.Rhinestone;
        public static bool ActivatedStamp => activateInfo.Stamp;
        public static bool ActivatedLineEmbossing => activateInfo.LineEmbossing;
        public static bool ActivatedRegionEmbossing => activateInfo.RegionEmbossing;
        public static bool ActivatedFoiling => activateInfo.Foiling;
        public static bool ActivatedRollFeeder => activateInfo.RollFeeder;
        public static bool ActivatedPerforating => activateInfo.Perforating;
        public static bool ActivatedVinylBlade => activateInfo.VinylBlade;
        public static bool ActivatedPrintToCut => activateInfo.PrintToCut;
        public static bool ActivatedSticker => activateInfo.Sticker;
    }
}

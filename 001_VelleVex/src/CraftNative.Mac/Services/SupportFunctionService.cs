using CraftNative.Core.Services;

namespace CraftNative.Mac.Services
{
    // The functions the Mac program offers: all of these. Whether the user may use one is the licence's (CanvasAccessUtil.Activated*).
    public class SupportFunctionService : ISupportFunctionService
    {
        public bool IsPrintToCutSupported() => true;

        public bool IsRollFeederSupported() => true;

        public bool IsVinylBladeSupported() => true;

        public bool IsArtBoardLandscapeSupported() => true;

        public bool IsContentsCatalogSupported() => true;
    }
}

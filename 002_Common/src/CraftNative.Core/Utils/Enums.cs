namespace CraftNative.Core.Utils
{
    // The online help pages.
    public enum HelpURLType
    {
        QUICK_START_GUIDE,
        VIDEO_TURORIAL_PAGE,
        RHINESTONE,
        STICKER,
        EIT,
        ROLLFEEDER,
        PERFORATING,
        PRINT_TO_CUT,
        VINYL_BACKING_KIT,
        SUPPONT_PAGE,
        QRG = QUICK_START_GUIDE,
        VideoTutorial = VIDEO_TURORIAL_PAGE,
        Rhinestone = RHINESTONE,
        Sticker = STICKER,
        RollFeeder = ROLLFEEDER,
        Perforating = PERFORATING,
        PrintToCut = PRINT_TO_CUT,
        VBK = VINYL_BACKING_KIT,
    }

    // How a request to the server went.
    public enum HttpErrorKind
    {
        None,
        NoInternet,
        Timeout,
        Unknown,
    }

    // The server's answer to a request that reached it.
    public enum CanvasResult
    {
        OK,
        NG,
    }

    // What is sent to the machine over USB.
    public enum TransferKind
    {
        Firmware,
    }

    public enum TransferStatus
    {
        NoErr,
        NotConnected,
        Failed,
    }

    // How requests reach the server.
    public enum ProxyMode
    {
        // The system's proxy settings.
        PM_AUTO,
        // The proxy of the setting ProxyServer.
        PM_MANUAL,
        // No proxy: requests go straight to the server.
        Unauthenticated,
    }
}

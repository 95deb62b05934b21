/*
 * Declares the services the platform layer supplies to the shared code, which looks them up
 * through the container (CDI or Mvx) instead of constructing them. Among the uses shown here,
 * SettingManager gets its folder from IApplicationEnvironmentService.GetSettingFilePath and reads
 * and writes its file through IXmlSerializeService.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using BCL.Core.Model;
using BXL;
using CraftNative.Core.DisplayObjects;
using ScanCanvas;

namespace CraftNative.Core.Services
{
    /// <summary>
    /// SettingManager's path properties resolve this service again on each access, so they do not
    /// cache the folder it returns.
    /// </summary>
    public interface IApplicationEnvironmentService
    {
        // The folder of the application's own files (downloads among them).
        string GetApplicationSettingPath();

        // The folder the settings files are kept in.
        string GetSettingFilePath();

        string[] GetCommandLineArgs();

        bool IsBetaVersion();

        void SetAppCultureInfo(CultureInfo culture);

        void ShowURL(string url);

        void LaunchInstaller(string path);

        void RemoveFileIfExists(string path);
    }

    public interface IXmlSerializeService
    {
        /// <summary>
        /// SettingManager awaits this on every save and treats any exception as a failed save.
        /// </summary>
        Task SerializeAsync<T>(string path, T value);

        /// <summary>
        /// SettingManager calls this only after FileIO finds the file. Any exception here leaves
        /// the defaults in place.
        /// </summary>
        Task<T> DeserializeAsync<T>(string path);
    }

    public interface IFileService
    {
        bool ExistFile(string path);

        ReturnValue WriteAllByte(string path, byte[] data);

        void DeleteFile(string path);
    }

    // Keeps data under a name, protected at rest: only this user can read it back on this device.
    public interface IProtectedDataService
    {
        Task SaveAsync(string name, string data);

        // The data kept under the name, or null.
        Task<string> LoadAsync(string name);

        /// <summary>
        /// Remove is synchronous, unlike saving and loading.
        /// </summary>
        void Remove(string name);
    }

    public interface ISupportFunctionService
    {
        bool IsPrintToCutSupported();

        bool IsRollFeederSupported();

        bool IsVinylBladeSupported();

        bool IsArtBoardLandscapeSupported();

        bool IsContentsCatalogSupported();
    }

    public interface IGoogleAnalyticsService
    {
        void TrackView(string viewName);

        void TrackEvent(string category, string action, string label = "", int value = 0);

        void TrackException(string description, bool isFatal);
    }

    public interface ILogOutputService
    {
        void Initialize(uint outputFlag);

        /// <summary>
        /// The caller-info attributes supply the caller's file path, member name and source
        /// position when the caller leaves them out.
        /// </summary>
        Task WriteAsync(LogOutput.Event logEvent, string message, uint type, object[] objects = null, string category = "", string action = "", string label = "", int mainValue = 0, int subValue = 0, [CallerFilePath] string callerFilePath = "", [CallerMemberName] string callerMethod = "", [CallerLineNumber] int callerLineNumber = 0);
    }

    // Image names of the images the views show.
    public interface IImagePathService
    {
        string GetImagePath(ImageResourceTypes type);
    }

    public interface IPathService
    {
        string GetImagePath(string name);
    }

    public interface IPathDataService
    {
        DrawingPath GetPathData(IFreeForm freeForm);
    }

    public interface ILinePatternService
    {
        List<LinePatternDisplayInfo> GetLinePatternDisplayInfoList();
    }

    public interface IObjectListService
    {
        IEnumerable<ObjectTypes> GetObjectList();

        ObjectModeDisplayObject GetObjectDisplayObject(ObjectTypes type);
    }
}

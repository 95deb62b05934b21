using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using CraftNative.Core.Models;
using CraftNative.Core.Services;
using Newtonsoft.Json;

namespace CraftNative.Core.Utils
{
    // The CanvasWorkspace server at the address of the setting ServerURL: sign-in, the accessory licence, the app version.
    public static partial class CanvasAccessUtil
    {
        // The server's answer to sign-in and to the accessory check.
        class Answer
        {
            public string result { get; set; }

            public string accessCode { get; set; }

            public AccessaryInfo accessary { get; set; }

            public CanvasResult Result => result == "OK" ? CanvasResult.OK : CanvasResult.NG;
        }

        // What is kept, protected, for a user who stays signed in.
        class SavedAuthInfo
        {
            public string Password { get; set; }

            public AccessaryInfo Accessary { get; set; }
        }

        // Given by the server at sign-in; empty when the program started offline.
        public static string AccessCode { get; private set; } = "";

        // Start-up sign-in: with the saved details, else with those the user gives on the splash's form until the server
        // accepts them. The server out of reach starts the program offline. False when the user quits.
        public static async Task<bool> Authenticate()
        {
            var setting = ApplicationSettingManager.Instance.Setting;
            var protectedData = CDI.Resolve<IProtectedDataService>();
            var saved = setting.SaveAuthInfo ? await LoadSavedAuthInfo(protectedData, setting.CanvasUser) : null;
            var login = saved == null ? null : new LoginInfo { UserName = setting.CanvasUser, Password = saved.Password, SaveAuthInfo = true };
            string message = null;
            while (true)
            {
                login = login ?? CDI.Resolve<ILoginService>().ShowLoginForm(message);
                if (login == null)
                {
                    return false;
                }
                if (string.IsNullOrEmpty(login.UserName) || string.IsNullOrEmpty(login.Password))
                {
                    message = CanvasWorkspaceError.GetMessage(ErrorCode.E00001);
                    login = null;
                    continue;
                }
                var (kind, answer) = await Task.Run(() => Send<Answer>(HttpMethod.Post, "signin", new { user = login.UserName, password = login.Password }));
                if (kind != HttpErrorKind.None)
                {
                    IsOfflineLaunch = true;
                    return true;
                }
                if (answer.Result == CanvasResult.OK)
                {
                    AccessCode = answer.accessCode;
                    break;
                }
                message = CanvasWorkspaceError.GetMessage(ErrorCode.E00002);
                login = null;
            }
            await KeepAuthInfo(protectedData, login);

            var accessary = await Task.Run(() => CheckAccessaryInfo(AccessCode));
            if (accessary.Item1 == HttpErrorKind.None && accessary.Item2 == CanvasResult.OK)
            {
                SetActivateInfo(accessary.Item3);
                await updateAccessaryInfo(protectedData, accessary.Item3, login.UserName);
            }
            return true;
        }

        static async Task KeepAuthInfo(IProtectedDataService protectedData, LoginInfo login)
        {
            var setting = ApplicationSettingManager.Instance.Setting;
            if (setting.SaveAuthInfo)
            {
                protectedData.Remove(setting.CanvasUser);
            }
            if (login.SaveAuthInfo)
            {
                await protectedData.SaveAsync(login.UserName, JsonConvert.SerializeObject(new SavedAuthInfo { Password = login.Password }));
            }
            setting.SaveAuthInfo = login.SaveAuthInfo;
            setting.CanvasUser = login.UserName;
            await ApplicationSettingManager.Instance.SaveSettingAsync();
        }

        static async Task<SavedAuthInfo> LoadSavedAuthInfo(IProtectedDataService protectedData, string user)
        {
            var data = string.IsNullOrEmpty(user) ? null : await protectedData.LoadAsync(user);
            return data == null ? null : JsonConvert.DeserializeObject<SavedAuthInfo>(data);
        }

        // Item3: the accessories the server says are activated for the access code.
        public static (HttpErrorKind, CanvasResult, AccessaryInfo) CheckAccessaryInfo(string accessCode)
        {
            var (kind, answer) = Send<Answer>(HttpMethod.Get, "accessary?accessCode=" + Uri.EscapeDataString(accessCode ?? ""));
            return (kind, answer?.Result ?? CanvasResult.NG, answer?.accessary);
        }

        // Keeps the server's answer with the user's saved sign-in details, if the user stays signed in.
        public static async Task updateAccessaryInfo(IProtectedDataService protectedDataService, AccessaryInfo info, string user)
        {
            var saved = await LoadSavedAuthInfo(protectedDataService, user);
            if (saved != null)
            {
                saved.Accessary = info;
                await protectedDataService.SaveAsync(user, JsonConvert.SerializeObject(saved));
            }
        }

        // The latest application the server offers; the running version is sent along.
        public static (HttpErrorKind, AppFile) CheckServerAppVersion()
        {
            return Send<AppFile>(HttpMethod.Get, "app-version?version=" + VersionUtil.CurrentVersion);
        }

        public static HttpErrorKind DownloadInstaller(string href, string path)
        {
            var (kind, data) = Send(HttpMethod.Get, href);
            if (kind == HttpErrorKind.None)
            {
                File.WriteAllBytes(path, data);
            }
            return kind;
        }

        // A request to the server (a path relative to its address, or a full address) through the proxy setting, with the
        // content as is (bytes) or as JSON: the answer's body, or how it failed.
        public static (HttpErrorKind, byte[]) Send(HttpMethod method, string path, object content = null)
        {
            var server = new Uri(ApplicationSettingManager.Instance.Setting.ServerURL);
            using (var client = ProxySettingManager.Instance.CreateHttpClient())
            using (var request = new HttpRequestMessage(method, new Uri(server, path)))
            {
                if (content != null)
                {
                    request.Content = content is byte[] bytes ? new ByteArrayContent(bytes) : new StringContent(JsonConvert.SerializeObject(content), Encoding.UTF8, "application/json");
                }
                try
                {
                    using (var response = client.Send(request))
                    using (var body = new MemoryStream())
                    {
                        response.Content.ReadAsStream().CopyTo(body);
                        return (response.IsSuccessStatusCode ? HttpErrorKind.None : HttpErrorKind.Unknown, body.ToArray());
                    }
                }
                catch (OperationCanceledException)
                {
                    return (HttpErrorKind.Timeout, null);
                }
                catch (HttpRequestException)
                {
                    return (HttpErrorKind.NoInternet, null);
                }
            }
        }

        // The JSON answer of a request, or its default when the request failed.
        public static (HttpErrorKind, T) Send<T>(HttpMethod method, string path, object content = null)
        {
            var (kind, data) = Send(method, path, content);
            return (kind, kind == HttpErrorKind.None ? JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(data)) : default(T));
        }
    }
}

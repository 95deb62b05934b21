using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CraftNative.Core.Models;
using CraftNative.Core.Services;
using CraftNative.Core.Utils;
using CraftNative.Mac.Services;
using CraftNative.Tests.Program;
using Xunit;

namespace CraftNative.Tests.Core
{
    [Collection("Core singletons")]
    public class SignInTests
    {
        // The user at the splash's sign-in form: gives the next details, or quits when none are left.
        class Splash : ILoginService
        {
            public readonly Queue<LoginInfo> Answers = new Queue<LoginInfo>();
            public readonly List<string> Messages = new List<string>();

            public LoginInfo ShowLoginForm(string message)
            {
                Messages.Add(message);
                // A null answer stands for quitting the form.
                return Answers.Count > 0 ? Answers.Dequeue() : null;
            }

            public void ShowSplash()
            {
            }

            public void CloseSplash()
            {
            }

            /// <summary>
            /// Always returns (false, true), whatever the arguments.
            /// </summary>
            public Tuple<bool, bool> ShowUpdateDialog(bool isMandatoryUpdate, bool isLatest) => Tuple.Create(false, true);

            public void CloseUpdateDialog()
            {
            }
        }

        [Fact]
        public async Task TheStartSignsInRefusesAnEmptyPasswordKeepsTheDetailsAndStartsOfflineWithoutTheServer()
        {
            var setting = ApplicationSettingManager.Instance.Setting;
            var splash = new Splash();
            // Registered before Authenticate, which shows its form through this service.
            CDI.RegisterInstance<ILoginService>(splash);
            CDI.RegisterInstance<IProtectedDataService>(new ProtectedDataService());
            setting.ServerURL = ProgramRun.Server;
            // Off, so the first start has no saved details and asks.
            setting.SaveAuthInfo = false;

            // An empty password is refused with its message; the user tries again and stays signed in.
            splash.Answers.Enqueue(new LoginInfo { UserName = "anna", Password = "" });
            splash.Answers.Enqueue(new LoginInfo { UserName = "anna", Password = "secret", SaveAuthInfo = true });
            Assert.True(await CanvasAccessUtil.Authenticate());
            // The first form carries no message, and the second carries the empty password's
            // message.
            Assert.Equal(new[] { null, CanvasWorkspaceError.GetMessage(ErrorCode.E00001) }, splash.Messages);
            Assert.False(CanvasAccessUtil.IsOfflineLaunch);
            Assert.NotEmpty(CanvasAccessUtil.AccessCode);
            Assert.Equal("anna", setting.CanvasUser);

            // The server refuses every accessory: the licences stay off.
            var (kind, result, _) = CanvasAccessUtil.CheckAccessaryInfo(CanvasAccessUtil.AccessCode);
            Assert.Equal((HttpErrorKind.None, CanvasResult.NG), (kind, result));
            Assert.False(CanvasAccessUtil.ActivatedRhinestone || CanvasAccessUtil.ActivatedSticker || CanvasAccessUtil.ActivatedPrintToCut || CanvasAccessUtil.ActivatedVinylBlade);

            // The next start signs in with the saved details without asking; the running version is the latest.
            splash.Messages.Clear();
            // The second answer turned SaveAuthInfo on, so no form is shown.
            Assert.True(await CanvasAccessUtil.Authenticate());
            Assert.Empty(splash.Messages);
            Assert.False(VersionUtil.IsNewerUpdaterAvailable(CanvasAccessUtil.CheckServerAppVersion().Item2.version));

            // Not kept: the user is asked and may quit.
            setting.SaveAuthInfo = false;
            // No answers are left, so the form returns null, which means quitting.
            Assert.False(await CanvasAccessUtil.Authenticate());

            // Without the server the program starts offline.
            setting.ServerURL = $"http://localhost:{ProgramRun.FreePort()}/";
            splash.Answers.Enqueue(new LoginInfo { UserName = "anna", Password = "secret" });
            // Asked again, since the details were not kept.
            Assert.True(await CanvasAccessUtil.Authenticate());
            Assert.True(CanvasAccessUtil.IsOfflineLaunch);
        }
    }
}

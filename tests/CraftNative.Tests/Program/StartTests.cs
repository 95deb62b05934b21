using System.IO;
using Xunit;

namespace CraftNative.Tests.Program
{
    public class StartTests
    {
        // An empty password is refused with its message; signing in then reaches the main window, its panels, the menu and the catalog; kept details sign in the next start without asking.
        [Fact]
        public void SignInReachesTheMainWindowAndKeptDetailsSignInTheNextStart()
        {
            var run = new ProgramRun();
            // The first click has no password, so the first dump shows the refusal before a
            // password is typed.
            var output = run.Run("type userName alice\nclick signIn\nscreen\ntype password secret\ncheck keepSignedIn on\nclick signIn\nscreen\n");
            ProgramRun.InOrder(output, "window \"CraftNative\" NSWindow", "#message \"Enter your login ID and password.\"", "MainMenu_File \"File \" [disabled] >",
                "MainWindow 1280x800 [key] [main]", "ToolBarView", "#shapeCollection items=5", "CanvasBaseView #canvasView", "#popupLineAttribute",
                "#controlModeCollection items=5", "window \"Contents catalog\"", "\n  MainMenu_File \"File \" >", "\n  MainMenu_Edit \"Edit \" >");

            // The same run is reused, so the kept details apply. No user name field means no
            // sign-in form was shown.
            output = run.Run("screen\n");
            Assert.DoesNotContain("#userName", output);
            Assert.Contains("MainWindow 1280x800 [key] [main]", output);
        }

        // Quitting at the refused sign-in ends the program; without the server it starts offline, without the catalog.
        [Fact]
        public void TheSplashQuitsAndNoServerStartsOffline()
        {
            var output = new ProgramRun().Run("type userName alice\nclick signIn\nclick quit\nscreen\n");
            // No window in the dump means nothing stayed open after quitting.
            Assert.DoesNotContain("\nwindow", output);

            output = new ProgramRun(online: false).Run(ProgramRun.SignIn + "screen\n");
            Assert.Contains("MainWindow 1280x800 [key] [main]", output);
            Assert.DoesNotContain("Contents catalog", output);
        }

        // With a newer installer on the server, a start that always checks for updates offers it (one that doesn't, not): Update downloads it, the host opens it and the program ends.
        [Fact]
        public void TheStartOffersANewerVersion()
        {
            var installer = Path.Combine(Directory.CreateDirectory(Path.Combine(ProgramRun.ServerData, "installer")).FullName, "CraftNative-9.9.9.pkg");
            File.WriteAllText(installer, "pkg");
            var run = new ProgramRun(checkUpdate: true);
            var output = run.Run(ProgramRun.SignIn + "screen\nclick update\nscreen\n");
            // Runs while the installer still exists, so a missing offer here comes from the update
            // check being off.
            var offStart = new ProgramRun().Run(ProgramRun.SignIn + "screen\n");
            // Deleted before the asserts so that a failure cannot leave the installer in the
            // shared server data.
            File.Delete(installer);
            ProgramRun.InOrder(output, "window \"Check for Updates\"", "#message \"A new version of CraftNative is available. Update now?\"", "#update \"Update\"");
            // Nothing may follow the open, since the program ends after handing the installer to
            // the host.
            Assert.EndsWith($"open url: file://{run["CraftNative-9.9.9.pkg"]}\n", output);
            // The downloaded copy must hold the server file's contents.
            Assert.Equal("pkg", File.ReadAllText(run["CraftNative-9.9.9.pkg"]));
            Assert.DoesNotContain("modal window: Check for Updates", offStart);
        }
    }
}

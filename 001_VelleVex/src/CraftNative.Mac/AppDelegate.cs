/*
 * Starts the Cocoa application and drives the app's launch, error handling and shutdown. Main
 * starts the AppKit event loop, which loads the nib that creates AppDelegate. AwakeFromNib
 * registers services, applies a workaround window, sets the UI language and menu labels, and
 * disables the main menu. DidFinishLaunching then installs global exception handlers, blocks a
 * second running copy, authenticates, and builds the main window before handing it to the
 * MvvmCross Setup. The isFinishLaunching flag is shared with OpenFile, and
 * ApplicationShouldTerminate decides whether a quit request goes ahead.
 */
using System;
using System.Globalization;
using System.Linq;
using BCL.Core.Model;
using CoreGraphics;
using CraftNative.Core;
using CraftNative.Core.Models;
using CraftNative.Core.Services;
using CraftNative.Core.Utils;
using CraftNative.Mac.Services;
using CraftNative.Mac.Utils;
using CraftNative.Mac.Views;
using CraftNative.Resources.Strings;
using Foundation;
using GoogleAnalyticsTracker.Core;
using ScanCanvas.Figure.Svg;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Core.Platform;
using MvvmCross.Core.ViewModels;
using MvvmCross.Mac.Platform;
using MvvmCross.Mac.Views.Presenters;
using MvvmCross.Platform;
using MvvmCross.Platform.IoC;
using System.Threading.Tasks;
using MvvmCross.Binding.Bindings.Target;
using AppKit;

namespace CraftNative.Mac
{
    static class MainClass
    {
        static void Main(string[] args)
        {
            // NSApplication.Init must run before NSApplication.Main, which does not return while
            // the application is running.
            NSApplication.Init();
            NSApplication.Main(args);
        }
    }

    /// <summary>
    /// The Register name exposes the class to Objective-C under this name, so the nib can create
    /// the delegate.
    /// </summary>
    [Register("AppDelegate")]
    public class AppDelegate : MvxApplicationDelegate
    {
        public AppDelegate() {
        }

        /// <summary>
        /// プロキシ設定がOSに依存せず「使用しない」で固定となるようにします。
        /// </summary>
        public static readonly bool ProxyDisabled = false;

        /// <summary>
        /// FinisLaunchingイベントの呼ばれるタイミングで、終了しても問題ないか判別するフラグです。
        /// </summary>
        private bool isFinishLaunching = false;

        /// <summary>
        /// Services are registered before SetMenuString because setLanguageSetting resolves
        /// IApplicationEnvironmentService through CDI.
        /// </summary>
        public override void AwakeFromNib() {
            base.AwakeFromNib();

            registerServices();
            showEmptyWindowIfNeeded();

            SetMenuString();
            MainMenuUtils.SetEnableForAllMainMenu(false);
        }

        /// <summary>
        /// 空ウィンドウを生成・非表示にします。
        /// </summary>
        /// <remarks>
        /// この処理を行わないと、以下の不具合が起こります。
        /// 新規作成直後に何もしていない状態で終了処理を行うと、
        /// ドキュメント、シート、モーダルウィンドウを除き、全てのウィンドウの
        /// Closeメソッドが呼び出され、NSCollectionViewの仕様から派生したクラスで Dispose が呼ばれる。
        /// OS10.14より前はこの方法でDisposeを呼ぶと対象メソッド内の関連オブジェクトにも
        /// 要求が波及し、破棄されるが、OS10.14以降は十分に関連オブジェクトへ伝播しないため
        /// (破棄されないため)、タブウィンドウ等の実装で不具合(無限ループ)が発生する。
        /// 起動時にエラーが起こるケースも確認できているため、このコードを追加する対応を行った。
        /// </remarks>
        private void showEmptyWindowIfNeeded() {
            NSOperatingSystemVersion version = NSProcessInfo.ProcessInfo.OperatingSystemVersion;
            // Covers 10.14 and later as well as any major version above 10: 10.13 skips the
            // workaround, 10.14 and 11.0 apply it.
            if (version.Major > 10 || version.Major == 10 && version.Minor >= 14) {
                NSWindow window = new NSWindow();
                var rect = window.Frame;
                // The window is shrunk to zero size before it is shown, so showing it and closing
                // it at once leaves nothing visible.
                rect.Width = 0;
                rect.Height = 0;
                window.SetFrame(rect, false);
                window.IsVisible = true;
                window.Close();
            }
        }

        /// <summary>
        /// コンストラクタを除く共通のサービスを登録します。
        /// </summary>
        private void registerServices() {
            // Reflection registers every type in this assembly whose name ends in "Service"
            // against its interfaces in the CDI container. This happens before DidFinishLaunching
            // resolves ILoginService and the other services from CDI.
            CDI.RegisterTypes(System.Reflection.Assembly.GetExecutingAssembly().GetTypes().EndingWith("Service").AsInterfaces());
        }

        /// <summary>
        /// Reads WindowManager on each access, so it returns whatever WindowManager holds and only
        /// refers to this launch's window after the assignment in DidFinishLaunching.
        /// </summary>
        private MainWindow MainWindow => WindowManager.MainWindow;

        /// <summary>
        /// Because this is async void, each await hands control back to the run loop, and the
        /// remaining steps run later in the order written.
        /// </summary>
        public override async void DidFinishLaunching(NSNotification notification) {
            // 未処理例外の処理をカスタマイズする
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;

            // Set before the first await, so a file-open request that arrives from here on is
            // treated as a second launch rather than stored as a start-up argument.
            isFinishLaunching = true;
            await ApplicationSettingManager.Instance.SaveSettingAsync();

            if (NSColorPanel.SharedColorPanelExists && NSColorPanel.SharedColorPanel.IsVisible) {
                NSColorPanel.SharedColorPanel.Close();
            }

            if (ProxyDisabled) {
                ProxySettingManager.Instance.Setting.ProxyType = ProxyMode.Unauthenticated;
            }

            // 多重起動の禁止
            DeduplicateRunningInstances();

            // ニュースデータを最新にします。
            await NewsDataManager.Instance.UpdateNewsData();

            // デバイスUUIDを生成して保存
            createDeviceUUID();

            // checking LoginService
            var loginService = CDI.Resolve<ILoginService>();

            // showing Splash
            loginService.ShowSplash();

            // 起動時認証
            if (await CanvasAccessUtil.Authenticate() == false) {
                // shutdown app
                loginService.CloseSplash();
                NSApplication.SharedApplication.Terminate(this);
            }

            // displaying
            var windowController = new MainWindowController();
            // The window must be stored before Setup is built, because both the MainWindow
            // property and the Setup constructor read it.
            WindowManager.MainWindow = windowController.Window;
            WindowManager.Add(MainWindow);

            // アプリ起動のGA計測
            var gaService = CDI.Resolve<IGoogleAnalyticsService>();
            gaService.TrackView(MainWindow.GetType().ToString());

            var setup = new Setup(this, MainWindow);
            // Initialize must finish before IMvxAppStart can be resolved from the Mvx container on
            // the next line.
            setup.Initialize();

            var startup = Mvx.Resolve<IMvxAppStart>();
            startup.Start();

            MainWindow.MakeKeyAndOrderFront(this);

            // Turns off AppKit's automatic full-screen menu item and sets the initial tooltip
            // delay to 10 milliseconds.
            NSUserDefaults.StandardUserDefaults.SetBool(false, "NSFullScreenMenuItemEverywhere");
            NSUserDefaults.StandardUserDefaults.SetInt(10, "NSInitialToolTipDelay");
        }

        /// <summary>
        /// .NETのAppDomainのUnhandledExceptionイベントハンドラー。
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e) {
            // ExceptionObject is cast with "as", so an object that is not an Exception arrives as
            // null.
            LogUnhandledException(e.ExceptionObject as Exception);
        }

        /// <summary>
        /// The lambda runs on the main thread. SetObserved is called after it, so the exception
        /// counts as handled and the runtime does not escalate it.
        /// </summary>
        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e) {
            // このコールバックはセカンダリスレッドから呼ばれることがあるので、メインスレッドに処理を移す。
            // (SecondaryThreadは処理終了後に実行されるが、GAの送信処理のため、ここでは同期で処理する)
            InvokeOnMainThread(() => {
                LogUnhandledException(e.Exception);
            });

            // 今回の例外はハンドルしたことを明示する
            e.SetObserved();
        }

        /// <summary>
        /// The log write starts first and runs while the analytics events are sent and the error
        /// dialog is shown. The wait at the end blocks for at most 100 ms and then returns, whether
        /// or not the write has finished.
        /// </summary>
        private void LogUnhandledException(Exception e) {
            // 多くのケースで、クラッシュレポートと思われるため、メモリ不足のときと同じ対応を行う。
            var gaService = CDI.Resolve<IGoogleAnalyticsService>();
            var messageDialogService = CDI.Resolve<IMessageDialogService>();
            var task = LogOutputUtil.WriteAsync(BXL.LogOutput.Event.UnhandledException, "UnhandledException", e.ToString());
            // Out-of-memory errors are reported and shown as ERR_MEMOLY_OVER, and every other
            // exception type as ERR_UNEXPECTED, each tracked with an event value of 1.
            if (e is OutOfMemoryException) {
                gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.ERR_MEMOLY_OVER.ToString(), 1);
                gaService.TrackException(e.ToString(), true);
                messageDialogService.ShowError(ErrorCode.ERR_MEMOLY_OVER);
            }
            else {
                gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.ERR_UNEXPECTED.ToString(), 1);
                gaService.TrackException(e.ToString(), true);
                messageDialogService.ShowError(ErrorCode.ERR_UNEXPECTED);
            }
            task.Wait(100);
        }

        /// <summary>
        /// 多重起動されていたら2つめ以降を終了させる
        /// </summary>
        private void DeduplicateRunningInstances() {
            // The list of running copies with this bundle identifier includes the current process,
            // so with one other copy open the count is 2 and this copy shows ERR_APP_DOUBLED and
            // terminates.
            if (NSRunningApplication.GetRunningApplications(NSBundle.MainBundle.BundleIdentifier).Count() > 1) {
                // 他のアプリケーションが起動中の場合
                CDI.Resolve<IMessageDialogService>().ShowError(ErrorCode.ERR_APP_DOUBLED);
                CDI.Resolve<IGoogleAnalyticsService>().TrackEvent(
                    GoogleAnalyticsConsts.GACategory_PC_NOGUI,
                    GoogleAnalyticsConsts.GAAction_Error,
                    ErrorCode.ERR_APP_DOUBLED.ToString(),
                    1);
                NSApplication.SharedApplication.Terminate(this);
            }
        }

        /// <summary>
        /// デバイスUUIDを生成します。
        /// </summary>
        private void createDeviceUUID() {
            // A UUID is created only when none is stored yet. The "N" format gives 32 hex digits
            // without hyphens, and later launches reuse the saved value.
            if (string.IsNullOrEmpty(DeviceUUIDSettingManager.Instance.Setting.DeviceUUID)) {
                DeviceUUIDSettingManager.Instance.Setting.DeviceUUID = Guid.NewGuid().ToString("N");
                DeviceUUIDSettingManager.Instance.SaveSettingAsync();
            }
        }

        public override void WillTerminate(NSNotification notification) {
        }

        /// <summary>
        /// Called when the last window of the application has been closed
        /// allowing you to optionally terminate your application
        /// </summary>
        /// <returns><c>true</c>, if application should terminate after last window closed, <c>false</c> otherwise.</returns>
        /// <param name="sender">Sender.</param>
        public override bool ApplicationShouldTerminateAfterLastWindowClosed(NSApplication sender) {
            // Returning true makes the application quit as soon as its last window closes.
            return true;
        }

        /// <summary>
        /// メニューの文字列設定処理
        /// </summary>
        private void SetMenuString() {
            setLanguageSetting();
            MainMenuUtils.SetMainMenuLabel();
        }

        /// <summary>
        /// 言語設定を行います。
        /// </summary>
        private void setLanguageSetting() {
            // An empty Language is filled from the OS culture. With a current culture of "fr-FR",
            // the two-letter prefix "fr" is checked against LanguageList, and if it is found the
            // full name "fr-FR" is stored; otherwise "en" is stored.
            if (ApplicationSettingManager.Instance.Setting.Language == "") {
                if (LanguageManager.LanguageList.Contains(CultureInfo.CurrentCulture.Name.Substring(0, 2))) {
                    ApplicationSettingManager.Instance.Setting.Language = CultureInfo.CurrentCulture.Name;
                }
                else {
                    ApplicationSettingManager.Instance.Setting.Language = "en";
                }
            }
            // The chosen culture is applied both to the resource strings and to the environment
            // service, so menu labels and the app share one language.
            var culture = new CultureInfo(ApplicationSettingManager.Instance.Setting.Language);
            Resources.Strings.Resources.Culture = culture;
            CDI.Resolve<IApplicationEnvironmentService>().SetAppCultureInfo(culture);
        }

        /// <summary>
        /// A quit that comes from the main window's own closing goes ahead at once. Otherwise
        /// ApplicationManager can veto it with Cancel, and in every other case the app quits now.
        /// </summary>
        public override NSApplicationTerminateReply ApplicationShouldTerminate(NSApplication sender) {
            // MainWindowの終了処理経由であればそのまま終了。
            if (sender.MainWindow?.Delegate is MainWindowDelegate mainWindowDelegate && mainWindowDelegate.IsClosing) {
                return NSApplicationTerminateReply.Now;
            }
            if (ApplicationManager.Instance.CanClose() == false) {
                return NSApplicationTerminateReply.Cancel;
            }

            return NSApplicationTerminateReply.Now;
        }

        /// <summary>
        /// Returns true on both paths. Before launching has finished, the file name is kept as the
        /// second command-line value. After launching, it is not opened and the duplicate-launch
        /// error is shown instead.
        /// </summary>
        public override bool OpenFile(NSApplication sender, string filename) {
            if (isFinishLaunching) {
                CDI.Resolve<IMessageDialogService>().ShowError(ErrorCode.ERR_APP_DOUBLED);
            }
            else {
                // 起動処理前の場合は第2引数に対してファイル名を設定します。
                ApplicationEnvironmentService.CommandLineSecondValue = filename;
            }

            return true;
        }

        /// <summary>
        /// Returning true lets AppKit go on to call ApplicationOpenUntitledFile, which reports
        /// success without creating a document.
        /// </summary>
        public override bool ApplicationShouldOpenUntitledFile(NSApplication sender) {
            return true;
        }

        public override bool ApplicationOpenUntitledFile(NSApplication sender) {
            return true;
        }

        void ReleaseDesignerOutlets() {
        }
    }

    /// <summary>
    /// Connects MvvmCross to this delegate and the main window; it is built and initialized at the
    /// end of launch.
    /// </summary>
    public class Setup : MvxMacSetup
    {
        public Setup(MvxApplicationDelegate applicationDelegate, NSWindow window) : base(applicationDelegate, window) {
        }

        protected override IMvxApplication CreateApp()
        {
            return new CraftNative.Core.App();
        }

        protected override IMvxMacViewPresenter CreatePresenter()
        {
            return base.CreatePresenter();
        }


        /// <summary>
        /// Registers each "Service" type for MvvmCross as dynamic, so each resolve creates a new
        /// instance. It then initializes the ScanCanvas globals with font-compatibility and SVG
        /// import settings read from CanvasSettingManager.
        /// </summary>
        protected override void InitializeFirstChance()
        {
            base.InitializeFirstChance();

            CreatableTypes()
                .EndingWith("Service")
                .AsInterfaces()
                .RegisterAsDynamic();
            var fontCompatibilityConverter =
                new ScanCanvas.Text.FontCompatibilityConverter(CanvasSettingManager.Instance.GetOsFontCompatibilityValues());
            var svgFontCompatibilityConverter =
                new ScanCanvas.Text.FontCompatibilityConverter(CanvasSettingManager.Instance.GetSvgFontCompatibilityValues());
            var svgImportConfig = CanvasSettingManager.Instance.GetSvgImportConfig();
            ScanCanvas.Global.Init(
                new ScanCanvas.NativeOperator(), 
                new ScanCanvas.Geometry.DeviceDependentParameter(), 
                new ScanCanvas.InputDevices.InputDevices(), 
                fontCompatibilityConverter: fontCompatibilityConverter, 
                svgFontCompatibilityConverter: svgFontCompatibilityConverter,
                svgImportConfig: svgImportConfig);
            // The default font name is taken from the system user font at the standard label size.
            ScanCanvas.Global.MacDefaultFontName = ScanCanvas.Text.MacFontInfo.FromNSFont(NSFont.UserFontOfSize(NSFont.LabelFontSize)).Name;
        }

        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry) {
            base.FillTargetFactories(registry);

            // Lets bindings target "Value" on NumericUpDownController through a custom binding
            // class.
            registry.RegisterCustomBindingFactory<Views.CustomControl.NumericUpDownController>(
                "Value", vc => new Views.CustomControl.NumericUpDownValueBinding(vc)
            );
        }
    }

    /// <summary>
    /// Refers to NSButton.Enabled in code, so the linker keeps that setter for bindings that only
    /// reach it by reflection.
    /// </summary>
    public class LinkerPleaseInclude
    {
        public LinkerPleaseInclude()
        {
        }

        public void Include(NSButton button)
        {
            button.Enabled = true;
        }
    }
}

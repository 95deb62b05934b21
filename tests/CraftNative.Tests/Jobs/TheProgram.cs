using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using AppKit;
using CraftNative.Core.Models;
using CraftNative.Core.Services;
using CraftNative.Core.Utils;
using CraftNative.Core.ViewModels;
using CraftNative.Mac;
using CraftNative.Mac.Services;
using CraftNative.Mac.Views;
using MvvmCross.Core.ViewModels;
using MvvmCross.Mac.Views;
using MvvmCross.Platform;
using ScanCanvas;
using ScanCanvas.Structures;

namespace CraftNative.Tests.Core
{
    public partial class CoreSingletons
    {
        public partial class Environment
        {
            /// <summary>
            /// Made on first use and kept for every test that shares this environment.
            /// </summary>
            MainViewModel main;

            // The program joined in-process as AppDelegate and Setup start it, without the UI loop: the main window's view model, its canvas made by its CanvasBaseView.
            public MainViewModel Main => main ?? (main = Start());

            static MainViewModel Start()
            {
                // A Mac always has a user locale (the host gives one at NSApplication.Init).
                CultureInfo.CurrentCulture = new CultureInfo("en-US");
                NSApplication.SharedApplication.MainMenu = new NSMenu();
                var app = new AppDelegate();
                // Called by hand, as no nib is loaded here.
                app.AwakeFromNib();
                var window = new MainWindowController().Window;
                new Setup(app, window).Initialize();
                // The app start shows the main window; its content view model is the one read
                // below.
                Mvx.Resolve<IMvxAppStart>().Start();
                return (MainViewModel)((MvxViewController)window.ContentViewController).ViewModel;
            }
        }
    }

    // The user at the panels and messages a job opens: chooses the next path given, presses the button given.
    public class User : IFileDialogService, IMessageDialogService
    {
        public readonly Queue<string> Paths = new Queue<string>();
        public readonly List<MessageData> Shown = new List<MessageData>();
        public readonly List<string> Offered = new List<string>();
        public int Press;

        /// <summary>
        /// Throws when no path is queued, so a panel the test did not expect fails it.
        /// </summary>
        public string ShowFolderBrowserDialog(string initialFolder, string title) => Paths.Dequeue();

        public string ShowFileDialog(SelectableFile file, string defaultFileName = null)
        {
            // Kept so a test can check the name the panel proposed.
            Offered.Add(defaultFileName);
            return Paths.Dequeue();
        }

        // Through the dialog's view model, as the dialog window does.
        public void Show(MessageData messageData)
        {
            Shown.Add(messageData);
            var vm = new MessageDialogViewModel(this, messageData);
            // A Press past the last button picks the last one; a one-button message always gets
            // its only button.
            vm.ButtonSelectedCommand.Execute(vm.ButtonList[Math.Min(Press, vm.ButtonList.Count - 1)]);
        }

        public void ShowError(ErrorCode code) => MessageDialogServiceExtension.ShowError(this, code);

        public void ShowMultiLine(MessageData messageData) => Show(messageData);

        public void Dismiss()
        {
        }
    }

    // A test of the running program on a new document; the user answers its panels and messages for this test only, and the licences go off after it.
    public abstract class ProgramTest : IDisposable
    {
        /// <summary>
        /// 1 while the constructor runs, so New's question about changes gets the second button.
        /// </summary>
        protected readonly User User = new User { Press = 1 };
        readonly string folder;

        protected ProgramTest(CoreSingletons.Environment environment)
        {
            Main = environment.Main;
            folder = environment.SettingsHome;
            // Replaced for this test only; Dispose puts the platform services back.
            Mvx.RegisterSingleton<IFileDialogService>(User);
            CDI.RegisterInstance<IMessageDialogService>(User);
            // A changed document is not saved.
            Main.NewCommand.Execute();
            // Each test starts at the first button and with no messages left from the set-up.
            User.Press = 0;
            User.Shown.Clear();
        }

        protected MainViewModel Main { get; }

        protected Manager Manager => Main.Manager;

        protected string FileIn(string name) => Path.Combine(folder, name);

        // The user presses a shape of the object panel's first category.
        protected void Shape(int index) => Main.ObjectViewModelInstance.ObjectCategoryCollection[0].SubCategories[0].ObjectDatas[index].PressedAction();

        protected void Press(SCKey key, bool control = false, bool shift = false) => Main.ViewPreviewKeyDownHandler(null, new SCKeyEventArgs(key, true, false, shift, control, false));

        public void Dispose()
        {
            // Licences off, so the next test starts without them.
            CanvasAccessUtil.SetActivateInfo(null);
            Mvx.RegisterType<IFileDialogService, FileDialogService>();
            CDI.TryRegister<IMessageDialogService>();
        }
    }
}

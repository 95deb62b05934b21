using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using AppKit;
using BCL.Core.Interface;
using CraftNative.Core.CommandObject;
using CraftNative.Core.Services;
using CraftNative.Mac.Utils;
using Xunit;

namespace CraftNative.Tests.Program
{
    public class ScreenTests
    {
        // Each panel, float window and dialog the user reaches opens with its outlets in place, shown by a control of its own, and closes again.
        [Fact]
        public void EachScreenOpensWithItsOutlets()
        {
            // Each entry pairs a script with text its screen dump must contain. A script opens
            // with the click that closes the previous screen, so entries depend on the order they
            // are listed in.
            var screens = new[]
            {
                ("select controlModeCollection 1", "#buttonWeld"),
                ("select controlModeCollection 3", "#outlineViewLayer"),
                ("select controlModeCollection 4", "#popupCanvasType"),
                ("click buttonFloatPanel", "ControlFloatView #view"),
                ("click buttonFloatObject", "window \"Shapes\" FloatDialog"),
                ("menu Application_About", "#message \"CraftNative "),
                ("click button0\nmenu Help_License", "MIT License"),
                ("click button0\nmenu Help_Proxy", "#proxyType"),
                ("click cancel\nmenu Help_Update", "#alwaysCheckUpdate"),
                ("click close\nmenu Help_LogOut", "#labelID \"alice\""),
                ("click buttonCancel\nmenu Help_AccountSetting", "account?lang="),
                ("click closeButton", "#detail \"N00001\""),
                ("click button0\nmenu Help_Language", "#tableLanguage rows=9"),
                ("click buttonCancel\nclick shape 1\nmenu Edit_Offset", "#numericUpDownSpacingField"),
                ("click buttonCancel\nmenu Edit_Resize", "#checkBoxRatio"),
                ("click buttonCancel\nmenu File_ExportFCM", "#button1 \"Send to the Machine\""),
                ("click button2\nselect objectModeCollection 2", "ImageTraceView #view"),
            };
            // A screen dump follows each script. The closing steps cancel the last dialog, quit,
            // and confirm with button1.
            var output = new ProgramRun().Run(ProgramRun.SignIn + string.Concat(screens.Select(s => s.Item1 + "\nscreen\n"))
                + "click buttonCancel\nmenu Application_Quit\nclick button1\n");
            // Expected texts must appear in this order, so each control is found after the
            // previous screen's.
            ProgramRun.InOrder(output, screens.Select(s => s.Item2).ToArray());
            // Any of these words in the output means a step missed its control.
            Assert.DoesNotMatch("no such id|blocked|disabled:", output);
        }

        // A dialog's title is wrapped to its width: an empty title stays empty, and a width under one character gives a character a line.
        [Fact]
        public void TitlesWrapToTheirWidth()
        {
            var font = NSFont.SystemFontOfSize(13);
            Assert.Equal("", CommonUtil.SimpleWordWrap("", font, 186).ToString());
            // Runs on a task so that a wrap that never ends fails after ten seconds instead of
            // hanging the test run.
            var narrow = Task.Run(() => CommonUtil.SimpleWordWrap("Add", font, 1).ToString());
            Assert.True(narrow.Wait(10000), "the wrap does not end");
            // A width of one is narrower than any character, so each character takes its own line.
            Assert.Equal(string.Join(Environment.NewLine, "A", "d", "d"), narrow.Result);
        }

        // The items of a submenu are checked against the target the menu was made for.
        [Fact]
        public void ASubmenuItemTakesTheMenusTarget()
        {
            // The command only accepts a non-null target, so the checked state below needs the
            // submenu item to be given "row".
            var item = new ContextMenuItem("Line", new PropertyBindableCommand<object>(target => { }, target => target != null), true);
            var menu = new NSMenu();
            CommonUtil.MakeMenuListFromList(new ObservableCollection<IContextMenuItemContext> { new ContextMenuItem("Attribute", new[] { item }) }, menu, "row");
            Assert.Equal(NSCellStateValue.On, menu.ItemAt(0).Submenu.ItemAt(0).State);
        }
    }
}

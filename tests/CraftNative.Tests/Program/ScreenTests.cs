using System.Linq;
using Xunit;

namespace CraftNative.Tests.Program
{
    public class ScreenTests
    {
        // Each panel, float window and dialog the user reaches opens with its outlets in place, shown by a control of its own, and closes again.
        [Fact]
        public void EachScreenOpensWithItsOutlets()
        {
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
            var output = new ProgramRun().Run(ProgramRun.SignIn + string.Concat(screens.Select(s => s.Item1 + "\nscreen\n"))
                + "click buttonCancel\nmenu Application_Quit\nclick button1\n");
            ProgramRun.InOrder(output, screens.Select(s => s.Item2).ToArray());
            Assert.DoesNotMatch("no such id|blocked|disabled:", output);
        }
    }
}

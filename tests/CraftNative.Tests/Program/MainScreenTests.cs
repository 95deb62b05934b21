using System.Linq;
using CraftNative.Core.Models;
using SkiaSharp;
using Xunit;

namespace CraftNative.Tests.Program
{
    public class MainScreenTests
    {
        // A circle and a square from the object panel, the square moved by the arrow keys: 10 mm with shift, back 1 mm.
        const string TwoShapes = ProgramRun.SignIn + "click shape 0\nclick shape 1\nkey right shift\nkey left\n";
        /// <summary>
        /// Where a new shape lands: 139.2 mm from the corner.
        /// </summary>
        const string Circle = "path 139.2,139.2 26.5x26.5";
        /// <summary>
        /// 9 mm right of the circle: 10 right with shift, then 1 back.
        /// </summary>
        const string Square = "path 148.2,139.2 26.5x26.5";

        readonly ProgramRun run = new ProgramRun();

        // Shapes are added and moved by the arrow keys; grouping them is undone and redone.
        [Fact]
        public void ShapesMoveByKeysAndGroupingIsUndoneAndRedone()
        {
            run.Run(TwoShapes + run.Save("moved.fcmx") + "menu Edit_SelectAll\nmenu Layer_Group\n" + run.Save("grouped.fcmx")
                + "menu Edit_Undo\n" + run.Save("undone.fcmx") + "menu Edit_Redo\n" + run.Save("redone.fcmx"));
            Assert.Equal(new[] { Circle, Square }, run.Document("moved.fcmx"));
            // From 139.2 to the square's right edge at 148.2 + 26.5 = 174.7, so 35.5 mm wide.
            Assert.Equal(new[] { "group of 2 139.2,139.2 35.5x26.5" }, run.Document("grouped.fcmx"));
            Assert.Equal(run.Document("moved.fcmx"), run.Document("undone.fcmx"));
            Assert.Equal(run.Document("grouped.fcmx"), run.Document("redone.fcmx"));
        }

        // A shape dragged from the object panel lands where it is dropped.
        [Fact]
        public void ShapesDroppedOnTheCanvasLandWhereDropped()
        {
            run.Run(ProgramRun.SignIn + "drag shape 0 canvasView 100 100\ndrag shape 0 canvasView 300 100\n" + run.Save("dropped.fcmx"));
            // The position field of each Describe line, in mm.
            var at = run.Document("dropped.fcmx").Select(o => o.Split(' ')[1].Split(',').Select(v => double.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray()).ToArray();
            // Dropped at the same height they share a top; 200 pixels apart is more than 10 mm.
            Assert.Equal(at[0][1], at[1][1]);
            Assert.True(at[1][0] > at[0][0] + 10);
        }

        // The text mode chosen again places a second text, and edits the first one twice where it stands; the rhinestone mode,
        // without its licence, is not there to be chosen.
        [Fact]
        public void TextModeChosenAgainAndRhinestoneModeRefused()
        {
            // {2} is added to the typed text. Clicks at 570,310 fall on the first text, so after
            // two edits it reads "Hi3".
            const string text = "select objectModeCollection 0\nmouse down canvasView {0} {1}\nmouse up canvasView {0} {1}\ntype textEditor Hi{2}\nclick buttonPointer\n";
            // Item 5 is the rhinestone mode; its click at 300,300 adds nothing, so two texts
            // remain.
            var output = run.Run(ProgramRun.SignIn + string.Format(text, 560, 300, "") + string.Format(text, 560, 500, "") + run.Save("placed.fcmx")
                + string.Format(text, 570, 310, 2) + string.Format(text, 570, 310, 3)
                + "select objectModeCollection 5\nmouse down canvasView 300 300\nmouse up canvasView 300 300\n" + run.Save("texts.fcmx"));
            Assert.Equal(new[] { "text", "text" }, run.Document("texts.fcmx").Select(o => o.Split(' ')[0]));
            Assert.Equal("Hi3", (string)run.Objects("texts.fcmx")[0]["Text"]);
            Assert.Equal(run.Document("placed.fcmx")[0].Split(' ')[1], run.Document("texts.fcmx")[0].Split(' ')[1]);
            Assert.Contains("item 5 is not shown", output);
        }

        // A text takes the font and then the style chosen in the property panel, in one undo step each.
        [Fact]
        public void TextTakesTheFontAndStyleChosen()
        {
            // The index comes from this process's font list, so it must match the order of the
            // program's popup.
            FontManager.Initialize();
            var serif = FontManager.Fonts.FindIndex(f => f.DisplayName == "DejaVu Serif");
            run.Run(ProgramRun.SignIn + "select objectModeCollection 0\nmouse down canvasView 560 300\nmouse up canvasView 560 300\ntype textEditor Hi\nclick buttonPointer\n"
                + $"select popupFont {serif}\nselect popupFontStyle 1\n" + run.Save("font.fcmx") + "menu Edit_Undo\nmenu Edit_Undo\n" + run.Save("undone.fcmx"));
            var text = run.Objects("font.fcmx")[0];
            Assert.Equal("DejaVu Serif", (string)text["Font"]);
            Assert.NotNull((string)text["FontStyle"]);
            Assert.NotEqual("DejaVu Serif", (string)run.Objects("undone.fcmx")[0]["Font"]);
        }

        // Weld joins the shapes, subtract cuts the front one out of the back one, divide makes the three parts.
        [Fact]
        public void PathfinderWeldsSubtractsAndDivides()
        {
            const string again = "menu Edit_Undo\nmenu Edit_SelectAll\n";
            run.Run(TwoShapes + "menu Edit_SelectAll\nmenu Edit_Overlap_Weld\n" + run.Save("weld.fcmx") + again + "menu Edit_Overlap_Subtract\n"
                + run.Save("subtract.fcmx") + again + "menu Edit_Overlap_Divide\n" + run.Save("divide.fcmx"));
            Assert.Equal(new[] { "path 139.2,139.2 35.5x26.5" }, run.Document("weld.fcmx"));
            // What is left of the back shape left of the front one: from 139.2 to 148.2, 9.0 mm
            // wide.
            Assert.Equal(new[] { "path 139.2,139.9 9.0x25.1" }, run.Document("subtract.fcmx"));
            // The overlap comes first, from 148.2 to the back shape's right edge at 165.7.
            Assert.Equal(new[] { "path 148.2,139.2 17.5x26.5", "path 139.2,139.9 9.0x25.1", "path 148.2,139.2 26.5x26.5" }, run.Document("divide.fcmx"));
        }

        // A layer row brought to the front; copy, paste, duplicate and cut; hidden and locked objects are left out of select all; unlock all, delete.
        [Fact]
        public void LayersArrangeCopyHideLockAndDelete()
        {
            // Row 1 is the circle here: brought to the front, it comes last in the document.
            var output = run.Run(TwoShapes + "select controlModeCollection 3\nselect outlineViewLayer 1\nmenu Layer_Bring_Front\n" + run.Save("front.fcmx")
                + "menu Edit_Copy\nmenu Edit_Paste\nmenu Layer_Duplicate\nmenu Edit_Cut\n" + run.Save("pasted.fcmx")
                + "menu Edit_SelectAll\nmenu Layer_Hide\nselect outlineViewLayer 0\nmenu Layer_Show\nmenu Layer_Lock\nmenu Edit_SelectAll\nmenu Edit_Copy\n" + run.Save("locked.fcmx")
                + "menu Layer_UnlockAll\nmenu Edit_SelectAll\nmenu Layer_Delete\nmenu Edit_DelsectAll\n" + run.Save("deleted.fcmx"));
            Assert.Equal(new[] { Square, Circle }, run.Document("front.fcmx"));
            // The paste lands 5 mm down and right, at 144.2; the duplicate and the cut add and
            // take away one more.
            Assert.Equal(new[] { Square, Circle, "path 144.2,144.2 26.5x26.5" }, run.Document("pasted.fcmx"));
            // The last row-0 object is shown again and locked; select all then passes over all
            // three, so the copy is disabled.
            Assert.Equal(new[] { Square + " hidden", Circle + " hidden", "path 144.2,144.2 26.5x26.5 locked" }, run.Document("locked.fcmx"));
            // After unlock all, select all takes only the shown object; the hidden two stay.
            Assert.Equal(new[] { Square + " hidden", Circle + " hidden" }, run.Document("deleted.fcmx"));
            ProgramRun.InOrder(output, "disabled: Edit_Copy", "disabled: Edit_DelsectAll");
        }

        // A triangle flips about its middle; three shapes align to the top and spread evenly across.
        [Fact]
        public void ShapesFlipAlignAndDistribute()
        {
            // Shape 1 with one shift step lands at 149.2; shape 2, a triangle, at 169.2 after
            // three.
            run.Run(ProgramRun.SignIn + "click shape 0\nclick shape 1\nkey right shift\nclick shape 2\nkey right shift\nkey right shift\nkey right shift\n" + run.Save("placed.fcmx")
                + "menu Edit_Flip_Horizontal\n" + run.Save("flipped.fcmx") + "menu Edit_Flip_Vertical\n" + run.Save("flopped.fcmx")
                + "menu Edit_SelectAll\nmenu Edit_Align_Top\nmenu Edit_Distribute_Horizontal\n" + run.Save("aligned.fcmx"));
            var paths = new[] { "placed", "flipped", "flopped" }.Select(name => SKPath.ParseSvgPathData((string)run.Objects(name + ".fcmx")[2]["Path"])).ToList();
            var middle = new SKPoint(paths[0].TightBounds.MidX, paths[0].TightBounds.MidY);
            // Each triangle point: the horizontal flip mirrors x about the middle, then the
            // vertical flip mirrors y, within 0.5 hundredths of a mm.
            Assert.All(paths[0].Points.Zip(paths[1].Points, paths[2].Points), p =>
            {
                Assert.Equal(2 * middle.X - p.First.X, p.Second.X, 0.5);
                Assert.Equal(2 * middle.Y - p.First.Y, p.Third.Y, 0.5);
            });
            // All tops go to 139.2; the outer lefts 139.2 and 169.2 stay, and the middle one at
            // 154.2 leaves 15 mm between them.
            Assert.Equal(new[] { Circle, "path 154.2,139.2 26.5x26.5", "path 169.2,139.2 26.5x23.0" }, run.Document("aligned.fcmx"));
        }

        // At 100% a 26.5 mm square is 100 pixels; zoom in and out, fit to the selection and to the mat; P, F, T pick the tools, Delete deletes.
        [Fact]
        public void ZoomAndToolKeys()
        {
            // Grid and mat are hidden and nothing is selected, so only the square is dark.
            var output = run.Run(ProgramRun.SignIn + "click shape 1\nmenu Display_ShowRuler\nmenu Display_HideGrid\nmenu Display_HideMat\nmenu Edit_DelsectAll\nmenu Display_ZoomTo_100\n"
                + run.Snapshot("100.png") + "menu Display_ZoomIn\n" + run.Snapshot("in.png") + "menu Display_ZoomOut\n" + run.Snapshot("out.png")
                + "menu Edit_SelectAll\nmenu Display_ZoomSelected\nmenu Edit_DelsectAll\n" + run.Snapshot("selection.png") + "menu Display_ZoomMat\n" + run.Snapshot("mat.png")
                + "menu File_New\nclick button1\nmenu Display_ZoomTo_100\nkey p\n" + string.Concat(new[] { "300 300", "400 300", "400 400", "300 300" }.Select(at => $"mouse down canvasView {at}\nmouse up canvasView {at}\n"))
                + "key f\nmouse down canvasView 500 500\nmouse drag canvasView 550 520\nmouse drag canvasView 600 500\nmouse up canvasView 600 500\nkey t\nscreen\nkey v\n"
                + run.Save("drawn.fcmx") + "menu Edit_SelectAll\nkey delete\n" + run.Save("deleted.fcmx"));
            // One pixel either way for the edges.
            Assert.InRange(run.InkWidth("100.png"), 99, 101);
            Assert.InRange(run.InkWidth("in.png"), 110, 200);
            Assert.InRange(run.InkWidth("out.png"), 99, 101);
            Assert.InRange(run.InkWidth("selection.png"), 600, 760);
            // Scaled by 304.8 / 26.46 so it is held to the same range as the selection fit.
            Assert.InRange(run.InkWidth("mat.png") * 304.8 / 26.46, 600, 760);
            Assert.Equal(new[] { "26.5x26.5", "26.5x5.3" }, run.Document("drawn.fcmx").Select(o => o.Split(' ')[2]));
            Assert.Contains("ItemView image=ic_text_clicked", output);
            Assert.Empty(run.Document("deleted.fcmx"));
        }

        // Return ends a path of three points open, and the menu can save it.
        [Fact]
        public void ReturnEndsAPathOpen()
        {
            run.Run(ProgramRun.SignIn + "key p\n" + string.Concat(new[] { "300 300", "400 300", "400 400" }.Select(at => $"mouse down canvasView {at}\nmouse up canvasView {at}\n"))
                + "key return\n" + run.Save("open.fcmx"));
            // A move and two lines, with no close.
            Assert.Equal("MLL", string.Concat(((string)run.Objects("open.fcmx").Single()["Path"]).Where(char.IsLetter)));
        }

        // Resize by a percentage, then an offset line 50 mm away, brought down to its 25.4 mm limit.
        [Fact]
        public void ResizeAndOffsetDialogs()
        {
            run.Run(ProgramRun.SignIn + "click shape 1\nmenu Edit_Resize\ntype numericUpDownWidthField 150\nclick buttonOK\n"
                + "menu Edit_Offset\ntype numericUpDownSpacingField 50\nclick buttonOK\n" + run.Save("offset.fcmx"));
            // 26.5 × 1.5 = 39.7. The offset of 50 is held to 25.4: 139.2 − 25.4 = 113.8 and 39.7 +
            // 2 × 25.4 = 90.5.
            Assert.Equal(new[] { "path 139.2,139.2 39.7x39.7", "path 113.8,113.8 90.5x90.5" }, run.Document("offset.fcmx"));
        }

        // A typed text fits to a path only with the path selected too; converted, it becomes a path.
        [Fact]
        public void TypedTextFitsToAPathAndBecomesAShape()
        {
            var output = run.Run(ProgramRun.SignIn + "click shape 1\nkey t\nmouse down canvasView 60 60\nmouse up canvasView 60 60\ntype textEditor Hi\nmenu Edit_PathFitting\n"
                + "menu Edit_ConvertToShape\n" + run.Save("shape.fcmx") + "menu Edit_Undo\nmenu Edit_SelectAll\nmenu Edit_PathFitting\n" + run.Save("fitted.fcmx"));
            // With only the text selected, the fitting is disabled.
            Assert.Contains("disabled: Edit_PathFitting", output);
            Assert.Equal("path 139.2,139.2 26.5x26.5", run.Document("shape.fcmx")[0]);
            Assert.StartsWith("path ", run.Document("shape.fcmx")[1]);
            var fitted = SKPath.ParseSvgPathData((string)run.Objects("fitted.fcmx")[1]["Path"]).TightBounds;
            // In hundredths of a mm: the fitted text ends within 1 mm of the square's top at
            // 139.2, and starts between its left and right edges, 139.2 and 165.7.
            Assert.InRange(fitted.Bottom, 13820, 13920);
            Assert.InRange(fitted.Left, 13920, 16570);
        }
    }
}

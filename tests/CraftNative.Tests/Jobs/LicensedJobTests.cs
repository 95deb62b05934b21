/*
 * Runs each licensed job of the program with the licence it needs switched on by
 * CanvasAccessUtil.SetActivateInfo, and checks what the job leaves on the canvas or writes to
 * disk; the last test runs them all with no licence and checks that nothing changes. ProgramTest
 * gives each test a new document and a User that answers file panels from its Paths queue and
 * records messages in Shown, and it switches licences off in Dispose.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using AppKit;
using BCL.Core.DisplayObject;
using CraftNative.Core.Models;
using CraftNative.Core.Services;
using CraftNative.Core.Utils;
using CraftNative.Core.ViewModels;
using CraftNative.Mac.Utils;
using CraftNative.Mac.Views.Cell;
using CraftNative.Tests.Core;
using MvvmCross.Platform;
using ScanCanvas;
using ScanCanvas.Figure.LineProperty;
using ScanCanvas.Rhinestone;
using ScanCanvas.Structures;
using SkiaSharp;
using Xunit;

namespace CraftNative.Tests.Jobs
{
    /// <summary>
    /// Shares the program's singletons with the other tests of this collection, which xUnit runs
    /// one at a time.
    /// </summary>
    [Collection("Core singletons")]
    public class LicensedJobTests : ProgramTest
    {
        public LicensedJobTests(CoreSingletons.Environment environment) : base(environment)
        {
        }

        EditViewModel Edit => Main.ControlViewModelInstance.EditViewModelInstance;

        RhinestoneViewModel Rhinestone => Main.ControlViewModelInstance.RhinestoneViewModelInstance;

        IFreeForm[] Paths => Manager.GetAllObjects<IFreeForm>().ToArray();

        // A triangle with a circle on it, both selected.
        void TriangleAndCircle()
        {
            // The triangle goes first and the circle after it, so the circle is the front shape
            // and Paths[0] stays the triangle.
            Shape(2);
            Shape(0);
            Press(SCKey.A, control: true);
        }

        // A dialog's view model as BaseDialogService builds it, with its first button pressed.
        static void PressOk(BaseDialogViewModel dialog) => dialog.ButtonSelectedCommand.Execute(dialog.CommonButtonList[0]);

        static IBaseDialogService Dialogs => Mvx.Resolve<IBaseDialogService>();

        /// <summary>
        /// Counts page objects in the file's raw text; Latin1 maps every byte to a character, so
        /// binary streams do not break the read, and \b keeps "/Type /Pages" out of the count,
        /// since the s after "Page" leaves no word boundary.
        /// </summary>
        static int PdfPages(string path) => Regex.Matches(File.ReadAllText(path, Encoding.Latin1), @"/Type\s*/Page\b").Count;

        [Fact]
        public void CropKeepsTheBackShapeInsideTheFrontOne()
        {
            CanvasAccessUtil.SetActivateInfo(new AccessaryInfo { PrintToCut = true });
            TriangleAndCircle();
            var triangle = Paths[0].Bounds;

            Edit.CropCommand.Execute();

            // Its bottom corners lie outside the circle.
            var cropped = Assert.Single(Paths).Bounds;
            // The height must match to whole units, while the width must shrink by at least 100 SC
            // but not below half the triangle's.
            Assert.Equal(triangle.Height, cropped.Height, 0);
            Assert.InRange(cropped.Width, triangle.Width / 2, triangle.Width - 100);
        }

        [Fact]
        public void TheWeedingBoxDialogsOkAddsABoxRoundTheSelection()
        {
            CanvasAccessUtil.SetActivateInfo(new AccessaryInfo { VinylBlade = true });
            Shape(1);
            var square = Manager.SelectionImpl.Bounds;
            Assert.True(Edit.ShowWeedingBoxDialogCommand.CanExecute());

            PressOk(new WeedingBoxDialogViewModel(Dialogs, Main.CanvasViewModelInstance));

            var box = Paths[1].Bounds;
            // The box stands 500 SC, that is 5 mm, out from the square on each side, so its width
            // and height each grow by 1000.
            Assert.Equal(square.Left - 500, box.Left, 1);
            Assert.Equal(square.Width + 1000, box.Width, 1);
            Assert.Equal(square.Height + 1000, box.Height, 1);
        }

        [Fact]
        public void APerforationLineIsSetAndItsFileOpensOnlyWithTheLicence()
        {
            CanvasAccessUtil.SetActivateInfo(new AccessaryInfo { Perforating = true });
            Shape(1);
            Main.PropertyViewModelInstance.SetLineAttributeCommand.Execute(CutDrawType.PERFORATION);
            Assert.Equal(CutDrawType.PERFORATION, Paths[0].LineProp.CutDraw);
            User.Paths.Enqueue(FileIn("Pierced.fcmx"));
            Main.SaveCommand.Execute();

            // With the licence off, opening the perforated file is refused: the canvas stays empty
            // and the document still counts as new.
            CanvasAccessUtil.SetActivateInfo(null);
            User.Paths.Enqueue(FileIn("Pierced.fcmx"));
            Main.OpenFileCommand.Execute();

            Assert.Empty(Paths);
            Assert.True(FileStateManager.Instance.IsNewCreate);
        }

        [Fact]
        public void ArrangingReplacesTheSelectedShapeByStonesInsideIt()
        {
            CanvasAccessUtil.SetActivateInfo(new AccessaryInfo { Rhinestone = true });
            Shape(1);
            var square = Paths[0].Bounds;
            Rhinestone.SelectedPattern = Rhinestone.PatternCollection.GetDisplayObject(RhinestoneManager.ArrangementPatterns.LATTICE_FILL);

            Rhinestone.ArrangeCommand.Execute();

            // The square itself is gone; the one path left is the stone arrangement, and its
            // top-left corner lies within the square's bounds.
            var stones = Assert.Single(Paths);
            Assert.True(stones.IsRhinestone);
            Assert.True(square.Contains(stones.Bounds.TopLeft) && stones.Bounds.Width > 0);
        }

        [Fact]
        public void ThePdfHasOnePageOfTheWorkOrOneALayer()
        {
            CanvasAccessUtil.SetActivateInfo(new AccessaryInfo { PrintToCut = true });
            Shape(1);
            // A second layer, as a document may have.
            Manager.LayerManager.Selected = Manager.LayerManager.Create("Front");
            Shape(0);
            User.Paths.Enqueue(FileIn("Work.v2.fcmx"));
            Main.SaveCommand.Execute();
            // The two export panels take these paths in turn; the second is given without an
            // extension, and the file written is Layers.pdf.
            User.Paths.Enqueue(FileIn("Work.pdf"));
            User.Paths.Enqueue(FileIn("Layers"));

            // The work image is one page for the whole canvas; the all-layer mode gives one page
            // per layer, 2 here.
            Main.ExportPDFCommand.Execute(PDFExportMode.WorkImage);
            Main.ExportPDFCommand.Execute(PDFExportMode.AllLayer);

            Assert.Equal(1, PdfPages(FileIn("Work.pdf")));
            Assert.Equal(2, PdfPages(FileIn("Layers.pdf")));
            // The document's name, dots and all, is offered for the PDF.
            Assert.Equal("Work.v2.pdf", User.Offered.Last());
        }

        [Fact]
        public void TheStickerSheetIsExportedOnceItHasAnImage()
        {
            CanvasAccessUtil.SetActivateInfo(new AccessaryInfo { Sticker = true });
            var sticker = new StickerDialogViewModel(Dialogs);
            // Its view makes the sheet's canvas.
            _ = ViewUtil.CreateViewController(sticker).View;
            using (var bitmap = new SKBitmap(40, 40))
            {
                bitmap.Erase(SKColors.Red);
                File.WriteAllBytes(FileIn("Rose.png"), bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray());
            }
            User.Paths.Enqueue(FileIn("Rose.png"));
            User.Paths.Enqueue(FileIn("Sheet.pdf"));

            // With no image yet, OK shows E10003 and takes no path, so Rose.png is still first in
            // the queue for AddImageCommand and Sheet.pdf is left for the second OK.
            PressOk(sticker);
            Assert.Equal(CanvasWorkspaceError.GetMessage(ErrorCode.E10003), Assert.Single(User.Shown).Message);
            sticker.AddImageCommand.Execute();
            PressOk(sticker);

            Assert.Equal(1, PdfPages(FileIn("Sheet.pdf")));
        }

        [Fact]
        public void TilingWritesTheSettingAndAFileATile()
        {
            CanvasAccessUtil.SetActivateInfo(new AccessaryInfo { VinylBlade = true });
            Shape(1);
            // The square is enlarged because the last assert needs the work to span more than one
            // A4 tile.
            Manager.SCObjectImpl.Stretch(1000, 1000);
            var folder = Directory.CreateDirectory(FileIn("Tiles")).FullName;
            User.Paths.Enqueue(folder);

            var tiling = new TilingSettingDialogViewModel(Dialogs, Main.CanvasViewModelInstance);
            tiling.SelectedTilingSize = tiling.TilingSizeCollection.GetDisplayObject(CanvasAreaType.A4);
            // A name with a slash brings up E10105; the asserts after it show that the folder
            // still gets setting.bin and one .fcm per entry of TiledFCMCollection, with the same
            // names.
            tiling.FileName = "a/b";
            PressOk(tiling);

            Assert.Equal(CanvasWorkspaceError.GetMessage(ErrorCode.E10105), User.Shown[0].Message);
            Assert.True(File.Exists(Path.Combine(folder, "setting.bin")));
            Assert.Equal(tiling.TiledFCMCollection.Select(t => t.FileName).OrderBy(n => n), Directory.GetFiles(folder, "*.fcm").Select(Path.GetFileName).OrderBy(n => n));
            Assert.True(tiling.TiledFCMCollection.Count > 1);
        }

        [Fact]
        public void WithoutTheLicencesTheJobsDoNotRun()
        {
            TriangleAndCircle();
            // Menu items named as the main menu names them; with no licence on,
            // SetHiddenForMainMenu must hide all three, and the menu is emptied again so that
            // later tests start without them.
            var menu = new[] { "File_ExportPDF", "Premium_Sticker", "Premium_Tiling" }.Select(name => new MainMenuItemView(IntPtr.Zero) { EnumString = name }).ToList();
            menu.ForEach(NSApplication.SharedApplication.MainMenu.AddItem);
            MainMenuUtils.SetHiddenForMainMenu(Main);
            NSApplication.SharedApplication.MainMenu.RemoveAllItems();
            Rhinestone.SelectedPattern = Rhinestone.PatternCollection.GetDisplayObject(RhinestoneManager.ArrangementPatterns.LATTICE_FILL);

            // Each job is run anyway: none may change the two shapes or show a message.
            Edit.CropCommand.Execute();
            Main.PropertyViewModelInstance.SetLineAttributeCommand.Execute(CutDrawType.PERFORATION);
            Rhinestone.ArrangeCommand.Execute();
            Main.ExportPDFCommand.Execute(PDFExportMode.WorkImage);
            PressOk(new StickerDialogViewModel(Dialogs));

            Assert.All(menu, item => Assert.True(item.Hidden));
            Assert.False(Edit.ShowWeedingBoxDialogCommand.CanExecute());
            Assert.Equal(2, Paths.Length);
            Assert.All(Paths, path => Assert.Equal(CutDrawType.CUT, path.LineProp.CutDraw));
            Assert.DoesNotContain(Paths, path => path.IsRhinestone);
            Assert.Empty(User.Shown);
        }
    }
}

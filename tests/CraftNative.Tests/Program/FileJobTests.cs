/*
 * Drives the whole program through ProgramRun scripts, one user action per line, and checks the
 * documents saved, the files written and the text output: saving, New, opening and recent files;
 * importing SVG and PNG, exporting and sending the machine's cut file and reading back what the
 * machine holds; and the kept language and the quit prompt. xUnit makes a new instance for each
 * test, so each test has its own run.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using CraftNative.Core.Models;
using CraftNative.Mac.Services;
using Newtonsoft.Json.Linq;
using SkiaSharp;
using Xunit;

namespace CraftNative.Tests.Program
{
    public class FileJobTests
    {
        const string SignIn = ProgramRun.SignIn;
        /// <summary>
        /// Shape 1, a square 26.5 mm wide, as its saved document describes it.
        /// </summary>
        const string Square = "path 139.2,139.2 26.5x26.5";

        readonly ProgramRun run = new ProgramRun();

        // Save asks for a name and refuses an empty one; New asks about the changes; Open reads the objects back; a recent file opens again, a missing one is refused.
        [Fact]
        public void SaveNewOpenAndRecentFiles()
        {
            // A bare ".fcmx" is refused with E10104 and nothing is written; the New after shape 2
            // asks about unsaved changes and button1 discards them, so new.fcmx is empty.
            var output = run.Run(SignIn + $"click shape 1\nmenu File_Save\nchoose {run[".fcmx"]}\nscreen\nclick button0\nmenu File_Save\nchoose {run["a.fcmx"]}\n"
                + "click shape 0\n" + run.Save("b.fcmx") + "click shape 2\nmenu File_New\nclick button1\n" + run.Save("new.fcmx")
                + $"menu File_Open\nchoose {run["a.fcmx"]}\n" + run.Save("opened.fcmx"));
            ProgramRun.InOrder(output, "#detail \"E10104\"", "modal window: Unsaved changes");
            Assert.False(File.Exists(run[".fcmx"]));
            Assert.Equal(new[] { Square }, run.Document("a.fcmx"));
            // b.fcmx holds the square and the circle added after a.fcmx was saved.
            Assert.Equal(2, run.Document("b.fcmx").Length);
            Assert.Empty(run.Document("new.fcmx"));
            Assert.Equal(new[] { Square }, run.Document("opened.fcmx"));

            File.Delete(run["b.fcmx"]);
            // Recent files are menu items named by file; the deleted b.fcmx gives E11009, and
            // a.fcmx opens again.
            output = run.Run(SignIn + "menu b.fcmx\nscreen\nclick button0\nmenu a.fcmx\n" + run.Save("recent.fcmx"));
            Assert.Contains("#detail \"E11009\"", output);
            Assert.Equal(new[] { Square }, run.Document("recent.fcmx"));
        }

        // An SVG's paths and an image come onto the canvas; the machine's format is refused for nothing to cut, warns of the image, is saved and sent; what the machine sends comes onto the canvas.
        [Fact]
        public void ImportExportAndTheMachine()
        {
            // A 96×48 path and a 96×48 PNG both come out 25.4×12.7 mm, at 96 units to the inch.
            File.WriteAllText(run["shape.svg"], "<svg xmlns=\"http://www.w3.org/2000/svg\"><path d=\"M0 0L96 0L96 48Z\"/></svg>");
            File.WriteAllText(run["empty.svg"], "<svg xmlns=\"http://www.w3.org/2000/svg\"/>");
            File.WriteAllBytes(run["image.png"], Png(96, 48));
            // Before anything is imported, the export finds nothing to cut, reading scan data from
            // the machine shows E11010 and the empty SVG shows E11008; after the imports, the
            // export first warns of the image.
            var output = run.Run(SignIn + "menu File_ExportFCM\nscreen\nclick button0\nmenu File_ImportScanDataFromMachine\nscreen\nclick button0\n"
                + $"menu File_Import\nchoose {run["empty.svg"]}\nscreen\nclick button0\nmenu File_Import\nchoose {run["shape.svg"]}\nmenu File_Import\nchoose {run["image.png"]}\n"
                + run.Save("imported.fcmx") + $"menu File_ExportFCM\nscreen\nclick button0\nclick button0\nchoose {run["cut.fcm"]}\n"
                + "menu File_ExportFCM\nclick button0\nclick button1\nscreen\nclick button0\n");
            ProgramRun.InOrder(output, "There is no data to cut or draw.", "#detail \"E11010\"", "#detail \"E11008\"", "#image image=alert_warning",
                "The data was sent to the machine.");
            Assert.Equal(new[] { "path 0.0,0.0 25.4x12.7", "image 0.0,0.0 25.4x12.7" }, run.Document("imported.fcmx"));
            var cut = File.ReadAllText(run["cut.fcm"]);
            // The cut file is a JSON array holding only the path; the image is left out.
            Assert.Equal(new[] { "path 0.0,0.0 25.4x12.7" }, JArray.Parse(cut).Select(ProgramRun.Describe));
            var sent = Path.Combine(ProgramRun.ServerData, "transfer", "imported.fcm");
            // The send writes the same content under the server's transfer folder, named after the
            // document.
            Assert.Equal(cut, File.ReadAllText(sent));

            Directory.CreateDirectory(Path.Combine(ProgramRun.ServerData, "fcm"));
            File.Copy(sent, Path.Combine(ProgramRun.ServerData, "fcm", "imported.fcm"), true);
            using (var scan = File.Create(Path.Combine(Directory.CreateDirectory(Path.Combine(ProgramRun.ServerData, "scan")).FullName, "scan.xml")))
            {
                // The scan's offsets of 72 and 144 come back as 25.4 and 50.8 mm, so they count 72
                // to the inch, while its 96 pixels at 96 dpi give 25.4 mm.
                new XmlSerializer(typeof(ScanDataXml)).Serialize(scan, new ScanDataXml { ScanData = Convert.ToBase64String(Png(96, 96)), Dpi = 96, Width = 96, Height = 96, OffsetX = 72, OffsetY = 144 });
            }
            run.Run(SignIn + "menu File_ImportFCMFromMachine\nmenu File_ImportScanDataFromMachine\n" + run.Save("machine.fcmx"));
            Assert.Equal(new[] { "path 0.0,0.0 25.4x12.7", "image 25.4,50.8 25.4x25.4" }, run.Document("machine.fcmx"));
        }

        // The language chosen is kept in the settings; quitting with unsaved changes asks: Cancel keeps the window, Don't Save quits.
        [Fact]
        public async Task LanguageIsKeptAndQuittingAsksAboutChanges()
        {
            var output = run.Run(SignIn + "menu Help_Language\nselect tableLanguage 1\nclick buttonOK\nclick shape 1\nmenu Application_Quit\nclick button2\nscreen\n"
                + "menu Application_Quit\nclick button1\nscreen\n");
            // Language item 1 is kept as "de" in the settings file.
            Assert.Equal("de", (await new XmlSerializeService().DeserializeAsync<ApplicationSettingManager.ApplicationSetting>(run.SettingsFile)).Language);
            // Button2 cancels the first quit, and the main window is still listed; button1 on the
            // second quit ends the program, so no window follows the last prompt.
            ProgramRun.InOrder(output, "modal window: Unsaved changes", "MainWindow 1280x800 [key] [main]", "modal window: Unsaved changes");
            Assert.DoesNotContain("\nwindow", output.Substring(output.LastIndexOf("modal window")));
        }

        static byte[] Png(int width, int height)
        {
            using (var bitmap = new SKBitmap(width, height))
            {
                bitmap.Erase(SKColors.Black);
                return bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray();
            }
        }
    }
}

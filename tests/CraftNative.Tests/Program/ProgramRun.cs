using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using CraftNative.Core.Models;
using CraftNative.Mac;
using CraftNative.Mac.Services;
using Newtonsoft.Json.Linq;
using SkiaSharp;
using Xunit;

namespace CraftNative.Tests.Program
{
    // The built program run as the user runs it: a child process on a settings folder of its own, the user's actions on its
    // standard input, its answers from its standard output; the server stand-in runs in the test process.
    public class ProgramRun
    {
        public const string SignIn = "type userName alice\ntype password secret\nclick signIn\n";

        /// <summary>
        /// One folder for the whole test process, removed when it exits.
        /// </summary>
        static readonly string root = Directory.CreateTempSubdirectory("craftnative-program-").FullName;
        /// <summary>
        /// Started by the first run that goes online and shared by all later ones.
        /// </summary>
        static readonly Lazy<string> server = new Lazy<string>(() => StartServer(ServerData));

        static ProgramRun()
        {
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => Directory.Delete(root, true);
        }

        // The start checks for updates only when asked, as the tests share the server's installers.
        public ProgramRun(bool online = true, bool checkUpdate = false)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
            // Offline points at a port nothing listens on.
            var setting = new ApplicationSettingManager.ApplicationSetting { ServerURL = online ? Server : $"http://localhost:{FreePort()}/", AlwaysCheckUpdate = checkUpdate };
            new XmlSerializeService().SerializeAsync(SettingsFile, setting).Wait();
        }

        // The machine's data the server hands out: <kind>/<file>; what is sent to the machine lands in transfer/.
        public static string ServerData { get; } = Directory.CreateDirectory(Path.Combine(root, "server")).FullName;

        public static string Server => server.Value;

        /// <summary>
        /// A new folder per run object, so runs share no settings or files.
        /// </summary>
        public string Home { get; } = Directory.CreateDirectory(Path.Combine(root, Guid.NewGuid().ToString("N"))).FullName;

        public string SettingsFile => this["Settings/ApplicationSetting.xml"];

        public string this[string name] => Path.Combine(Home, name);

        public string Save(string name) => $"menu File_SaveAs\nchoose {this[name]}\n";

        public string Snapshot(string name) => $"snapshot canvasView {this[name]}\n";

        // The program's answers; the run must end by itself, without errors and with nothing left unsaved.
        public string Run(string actions)
        {
            var start = new ProcessStartInfo("dotnet") { WorkingDirectory = Home, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            start.ArgumentList.Add(typeof(AppDelegate).Assembly.Location);
            start.Environment["CRAFTNATIVE_HOME"] = Home;
            using (var process = Process.Start(start))
            {
                // Both streams are read before input is written, so a full pipe cannot stall the
                // child.
                var output = process.StandardOutput.ReadToEndAsync();
                var errors = process.StandardError.ReadToEndAsync();
                process.StandardInput.Write(actions);
                // Closing input ends the actions; the program must then quit on its own.
                process.StandardInput.Close();
                if (!process.WaitForExit(60000))
                {
                    process.Kill(true);
                }
                // After a kill, this waits until the process has fully exited.
                process.WaitForExit();
                Assert.True(process.ExitCode == 0 && errors.Result == "", $"exit code {process.ExitCode}\n{errors.Result}\n{output.Result}");
                // The quit must not have been cancelled by an unsaved question.
                Assert.DoesNotContain("terminate cancelled", output.Result);
                return output.Result;
            }
        }

        // The top objects of a saved document, back to front, as Describe gives them.
        public string[] Document(string name) => Objects(name).Select(Describe).ToArray();

        public List<JToken> Objects(string name) => JObject.Parse(File.ReadAllText(this[name]))["Layers"].SelectMany(layer => layer["Objects"]).ToList();

        // Its kind, the bounds of its lines (a group's too) in mm, hidden or locked: "path 139.2,139.2 26.5x26.5 hidden".
        public static string Describe(JToken o)
        {
            // $..Path takes the paths of a group's items too; an object with no path throws. Paths
            // are in hundredths of a mm: 13920 gives "139.2".
            var b = o.SelectTokens("$..Path").Select(p => SKPath.ParseSvgPathData((string)p).TightBounds).Aggregate(SKRect.Union);
            var kind = o["Items"] is JArray items ? $"group of {items.Count}" : (string)o["Kind"];
            return FormattableString.Invariant($"{kind} {b.Left / 100:0.0},{b.Top / 100:0.0} {b.Width / 100:0.0}x{b.Height / 100:0.0}")
                + ((bool)o["Visible"] ? "" : " hidden") + ((bool)o["Locked"] ? " locked" : "");
        }

        // The width in pixels of what a snapshot shows dark.
        public int InkWidth(string name)
        {
            using (var bitmap = SKBitmap.Decode(this[name]))
            {
                var columns = Enumerable.Range(0, bitmap.Width).Where(x => Enumerable.Range(0, bitmap.Height).Any(y => bitmap.GetPixel(x, y).Red < 128)).ToList();
                // Throws when nothing is dark. Dark columns 300 to 400 give 100.
                return columns.Last() - columns.First();
            }
        }

        // Each part is found after the one before.
        public static void InOrder(string output, params string[] parts)
        {
            var at = 0;
            foreach (var part in parts)
            {
                var found = output.IndexOf(part, at, StringComparison.Ordinal);
                Assert.True(found >= 0, $"not found after {at}: {part}\n{output}");
                // The next part is searched from the end of this one, so a repeated part needs a
                // second occurrence.
                at = found + part.Length;
            }
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            // Port 0 lets the system pick a free port; it is released before being returned.
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        // The server stand-in on a port of its own, until the tests end.
        static string StartServer(string folder)
        {
            var port = FreePort();
            var main = Assembly.Load("CanvasServer").EntryPoint;
            // A background thread, so it does not keep the test process alive.
            new Thread(() => main.Invoke(null, new object[] { new[] { port.ToString(), folder } })) { IsBackground = true }.Start();
            // Up to 100 tries 50 ms apart, about 5 s; the address is returned even if none
            // connects.
            for (var tries = 0; tries < 100; tries++)
            {
                try
                {
                    new TcpClient("localhost", port).Dispose();
                    break;
                }
                catch (SocketException)
                {
                    Thread.Sleep(50);
                }
            }
            return $"http://localhost:{port}/";
        }
    }
}

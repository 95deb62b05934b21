// Stand-in for the CanvasWorkspace web server, on loopback: sign-in (any non-empty login ID and password), the accessory
// licence (always refused), the latest app version (the newest installer <folder>/installer/CraftNative-<version>.pkg newer
// than the version asked, served at its href; else the version asked), news (none) and the data sent from the machine,
// served from a folder the user fills (<folder>/<kind>/<file>: fcm, scan, firmware), and data sent to the machine
// (written to <folder>/transfer).
// Start: dotnet run --project stubs/CanvasServer [port] [folder]; or CANVAS_SERVER_PORT, CANVAS_SERVER_DATA.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;

static class Program
{
    static string folder;

    static void Main(string[] args)
    {
        var port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("CANVAS_SERVER_PORT") ?? "8650";
        folder = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("CANVAS_SERVER_DATA")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "CanvasServer");
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://localhost:{port}/");
        listener.Start();
        Console.WriteLine($"CanvasServer on http://localhost:{port}/, machine data from {folder}");
        while (true)
        {
            var context = listener.GetContext();
            try
            {
                Answer(context.Request, context.Response);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                context.Response.StatusCode = 500;
            }
            context.Response.Close();
        }
    }

    static void Answer(HttpListenerRequest request, HttpListenerResponse response)
    {
        var path = request.Url.AbsolutePath.Trim('/').Split('/').Select(part => Path.GetFileName(Uri.UnescapeDataString(part))).ToArray();
        var data = Path.Combine(new[] { folder }.Concat(path.Skip(1)).ToArray());
        var installers = Path.Combine(folder, "installer");
        switch (path[0])
        {
            case "signin" when request.HttpMethod == "POST":
                var form = JsonSerializer.Deserialize<Dictionary<string, string>>(request.InputStream);
                var accepted = !string.IsNullOrEmpty(form.GetValueOrDefault("user")) && !string.IsNullOrEmpty(form.GetValueOrDefault("password"));
                Json(response, accepted ? new { result = "OK", accessCode = Guid.NewGuid().ToString("N") } : (object)new { result = "NG" });
                break;
            case "accessary":
                // No accessory is activated, whatever is asked.
                Json(response, new { result = "NG" });
                break;
            case "app-version" when Version.TryParse(request.QueryString["version"], out var asked):
                var newest = Directory.Exists(installers) ? Directory.GetFiles(installers, "CraftNative-*.pkg")
                    .Select(file => Version.TryParse(Path.GetFileNameWithoutExtension(file).Substring(12), out var offered) ? offered : null).Max() : null;
                var version = (newest > asked ? newest : asked).ToString();
                Json(response, new { version, href = new Uri(request.Url, $"/installer/CraftNative-{version}.pkg").ToString() });
                break;
            case "installer" when path.Length == 2 && File.Exists(Path.Combine(installers, path[1])):
                response.OutputStream.Write(File.ReadAllBytes(Path.Combine(installers, path[1])));
                break;
            case "news":
                Json(response, new object[0]);
                break;
            case "machine" when path.Length == 2:
                var files = Directory.Exists(data) ? Directory.GetFiles(data) : new string[0];
                Json(response, files.OrderByDescending(File.GetLastWriteTimeUtc).Select(Path.GetFileName));
                break;
            case "machine" when path.Length == 3 && request.HttpMethod == "POST":
                Directory.CreateDirectory(Path.GetDirectoryName(data));
                using (var file = File.Create(data))
                {
                    request.InputStream.CopyTo(file);
                }
                break;
            case "machine" when path.Length == 3 && File.Exists(data):
                response.OutputStream.Write(File.ReadAllBytes(data));
                break;
            default:
                response.StatusCode = 404;
                break;
        }
        Console.WriteLine($"{request.HttpMethod} {request.Url.PathAndQuery} {response.StatusCode}");
    }

    static void Json(HttpListenerResponse response, object value)
    {
        response.ContentType = "application/json";
        response.OutputStream.Write(JsonSerializer.SerializeToUtf8Bytes(value));
    }
}

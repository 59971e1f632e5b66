// Stands in for the application server that HttpService calls: on 127.0.0.1 it answers
// Application/GetCurrentVersion and Application/DownloadVersion from the update files in a folder
// (each named NAME-A.B.C.D.EXT, the newest version being the current one) and stores each
// ReportIssue it receives as a JSON file in another folder. Any other request is not found.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Application.Core.Models;
using Newtonsoft.Json;

namespace AppServer
{
    public class ApplicationServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _updateFolder;
        private readonly string _reportFolder;

        public string Url { get; }

        public ApplicationServer(int port, string updateFolder, string reportFolder)
        {
            _updateFolder = updateFolder;
            _reportFolder = reportFolder;
            Url = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(Url);
            _listener.Start();
            Task.Run(Serve);
        }

        /// <summary>
        /// Usage: AppServer PORT UPDATE_FOLDER REPORT_FOLDER; serves until the process is stopped.
        /// </summary>
        public static void Main(string[] args)
        {
            using (var server = new ApplicationServer(int.Parse(args[0]), args[1], args[2]))
            {
                Console.WriteLine($"Application server stand-in listening at {server.Url}");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private async Task Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception) when (!_listener.IsListening)
                {
                    return;
                }

                using (var response = context.Response)
                {
                    try
                    {
                        Answer(context.Request, response);
                    }
                    catch (JsonException)
                    {
                        response.StatusCode = 400;
                    }
                }
            }
        }

        private void Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            var path = request.Url.AbsolutePath.Trim('/');
            var updates = Directory.GetFiles(_updateFolder)
                .Select(file => (File: file, Version: Version.TryParse(Path.GetFileNameWithoutExtension(file).Split('-').Last(), out var version) ? version : null))
                .Where(update => update.Version != null)
                .OrderBy(update => update.Version)
                .ToList();

            if (request.HttpMethod == "GET" && path == "Application/GetCurrentVersion" && updates.Count > 0)
            {
                // A version's id is its place in the ordered list, counted from 1.
                var current = new VersionBaseInfo { Id = updates.Count, Number = updates.Last().Version.ToString() };
                Write(response, "application/json", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(current)));
            }
            else if (request.HttpMethod == "GET" && path == "Application/DownloadVersion"
                && int.TryParse(request.QueryString["versionId"], out var id) && id >= 1 && id <= updates.Count)
            {
                var file = updates[id - 1].File;
                response.AddHeader("Content-Disposition", $"attachment; filename={Path.GetFileName(file)}");
                Write(response, "application/octet-stream", File.ReadAllBytes(file));
            }
            else if (request.HttpMethod == "POST" && path == "ReportIssue" && request.ContentType?.StartsWith("application/json") == true)
            {
                ReportIssue report;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    report = JsonConvert.DeserializeObject<ReportIssue>(reader.ReadToEnd());
                }

                // A report needs a description; each attachment a name and its data.
                if (string.IsNullOrWhiteSpace(report?.Message) || report.Attachments?.Any(a => string.IsNullOrEmpty(a.FileName) || a.Data == null) == true)
                {
                    response.StatusCode = 400;
                }
                else
                {
                    var reportFile = Path.Combine(_reportFolder, $"report-{Directory.GetFiles(_reportFolder).Length + 1}.json");
                    File.WriteAllText(reportFile, JsonConvert.SerializeObject(report, Formatting.Indented));
                }
            }
            else
            {
                response.StatusCode = 404;
            }
        }

        private static void Write(HttpListenerResponse response, string contentType, byte[] data)
        {
            response.ContentType = contentType;
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
        }
    }
}

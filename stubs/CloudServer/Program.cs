// Stand-in for the product's update and feedback service, which cannot be had: a console program on
// HttpListener bound to 127.0.0.1 at the port given, keeping what it is sent in the data folder
// given, and answering in the JSON of Robj<T> (code 1000) the posts the client code makes:
//   /DicomViewer/RegisterClient/              stores the client record      (clients/ID.json)
//   /DicomViewer/CheckVersion/                the newest release above the posted version, from
//                                             releases.json (a list of DicomViewerVersionDto)
//   /DicomViewer/DownloadDicomViewerFile/     counts a download of a release (downloads.json)
//   /DicomViewerFeedback/SubmitClientFeedback/ stores the uploaded file and the fields
//                                             (feedback/N/, the fields in fields.json)
//   /AppAd/GetAppAdvertisementList            the advertisement service is not rebuilt: no site
// Usage: CloudServer.exe PORT DATA_FOLDER
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using DicomViewer.Data.Update;
using Newtonsoft.Json;

namespace CloudServer
{
    class Program
    {
        static string data;

        static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            data = Path.GetFullPath(args[1]);
            Directory.CreateDirectory(data);
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Console.WriteLine($"listening on http://127.0.0.1:{port}/, data in {data}");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Handle(context);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        static void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath.TrimEnd('/');
            Console.WriteLine($"{request.HttpMethod} {path}");
            if (request.HttpMethod != "POST")
            {
                context.Response.StatusCode = 405;
                return;
            }
            switch (path)
            {
                case "/DicomViewer/RegisterClient":
                    string record = Body(request);
                    string id = JsonConvert.DeserializeObject<DicomViewerClientDto>(record).Id;
                    File.WriteAllText(Path.Combine(Folder("clients"), Path.GetFileName(id) + ".json"), record);
                    Answer(context, id);
                    break;
                case "/DicomViewer/CheckVersion":
                    string version = Form(request)["version"];
                    string releases = Path.Combine(data, "releases.json");
                    var newest = (File.Exists(releases) ? JsonConvert.DeserializeObject<List<DicomViewerVersionDto>>(File.ReadAllText(releases)) : new List<DicomViewerVersionDto>())
                        .Where(r => Version(r.Version) > Version(version)).OrderByDescending(r => Version(r.Version)).FirstOrDefault();
                    Answer(context, new DicomViewerVersionDto { Version = version, NewVersion = newest });
                    break;
                case "/DicomViewer/DownloadDicomViewerFile":
                    string versionId = Form(request)["versionId"];
                    string downloads = Path.Combine(data, "downloads.json");
                    var counts = File.Exists(downloads) ? JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(downloads)) : new Dictionary<string, int>();
                    counts[versionId] = (counts.TryGetValue(versionId, out int count) ? count : 0) + 1;
                    File.WriteAllText(downloads, JsonConvert.SerializeObject(counts));
                    Answer(context, counts[versionId]);
                    break;
                case "/DicomViewerFeedback/SubmitClientFeedback":
                    Answer(context, StoreFeedback(request));
                    break;
                case "/AppAd/GetAppAdvertisementList":
                    Answer(context, new AppAdDto());
                    break;
                default:
                    context.Response.StatusCode = 404;
                    break;
            }
        }

        static string Folder(string name)
        {
            string folder = Path.Combine(data, name);
            Directory.CreateDirectory(folder);
            return folder;
        }

        static string Body(HttpListenerRequest request)
        {
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) return reader.ReadToEnd();
        }

        static System.Collections.Specialized.NameValueCollection Form(HttpListenerRequest request) => HttpUtility.ParseQueryString(Body(request));

        /// <summary>The leading numbers of a version ("2.9.3+build" is 2.9.3).</summary>
        static Version Version(string text)
        {
            string numbers = Regex.Match(text ?? "", @"^\d+(\.\d+){0,3}").Value;
            return new Version(numbers.Contains('.') ? numbers : (numbers.Length > 0 ? numbers : "0") + ".0");
        }

        /// <summary>Keeps each part of the multipart form: the file as it was named, the fields in
        /// fields.json. Returns the name of the folder they went into.</summary>
        static string StoreFeedback(HttpListenerRequest request)
        {
            var content = new StreamContent(request.InputStream);
            content.Headers.ContentType = MediaTypeHeaderValue.Parse(request.ContentType);
            MultipartMemoryStreamProvider parts = content.ReadAsMultipartAsync().Result;
            string feedback = Folder("feedback");
            string name = (Directory.GetDirectories(feedback).Length + 1).ToString();
            string folder = Folder(Path.Combine("feedback", name));
            var fields = new Dictionary<string, string>();
            foreach (HttpContent part in parts.Contents)
            {
                ContentDispositionHeaderValue disposition = part.Headers.ContentDisposition;
                if (disposition.FileName != null)
                    File.WriteAllBytes(Path.Combine(folder, Path.GetFileName(disposition.FileName.Trim('"'))), part.ReadAsByteArrayAsync().Result);
                else
                    fields[disposition.Name.Trim('"')] = part.ReadAsStringAsync().Result;
            }
            File.WriteAllText(Path.Combine(folder, "fields.json"), JsonConvert.SerializeObject(fields));
            return name;
        }

        static void Answer<T>(HttpListenerContext context, T result)
        {
            var answer = new Robj<T>();
            answer.Success(result);
            byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(body, 0, body.Length);
        }
    }
}

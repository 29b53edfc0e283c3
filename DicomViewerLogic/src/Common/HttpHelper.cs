using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;

namespace DicomViewer.Logic.Common
{
    public enum HttpContentType
    {
        Json,
        Form
    }

    /// <summary>
    /// Posts to the update and feedback service; its replies are JSON.
    /// </summary>
    public static class HttpHelper
    {
        private static readonly HttpClient Client = new HttpClient();

        private static string Post(string url, HttpContent content)
        {
            HttpResponseMessage response = Client.PostAsync(url, content).Result;
            response.EnsureSuccessStatusCode();
            return response.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// Posts the values as a form.
        /// </summary>
        public static T PostResponse<T>(string url, Dictionary<string, string> parameters)
        {
            return JsonConvert.DeserializeObject<T>(Post(url, new FormUrlEncodedContent(parameters)));
        }

        /// <summary>
        /// Posts the text as JSON or as an already encoded form (name=value&amp;...).
        /// </summary>
        public static string PostResponse(string url, string postData, HttpContentType contentType)
        {
            string mediaType = contentType == HttpContentType.Json ? "application/json" : "application/x-www-form-urlencoded";
            return Post(url, new StringContent(postData, Encoding.UTF8, mediaType));
        }

        public static T PostResponse<T>(string url, string postData, HttpContentType contentType)
        {
            return JsonConvert.DeserializeObject<T>(PostResponse(url, postData, contentType));
        }

        /// <summary>
        /// Posts the file and each field as one multipart form; a field without a value is sent empty.
        /// </summary>
        public static string HttpUploadFile(string url, string file, Dictionary<string, string> parameters, Encoding encoding)
        {
            using (var content = new MultipartFormDataContent())
            {
                foreach (KeyValuePair<string, string> parameter in parameters)
                {
                    content.Add(new StringContent(parameter.Value ?? "", encoding), parameter.Key);
                }
                content.Add(new ByteArrayContent(File.ReadAllBytes(file)), "file", Path.GetFileName(file));
                return Post(url, content);
            }
        }
    }
}

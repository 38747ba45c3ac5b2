// Stand-in for Unity's web requests (UnityEngine.Networking, WWWForm) over real HTTP, and for its scene loading
// (UnityEngine.SceneManagement): a scene is built by the host's builder at the end of the frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new();
        public void AddField(string fieldName, string value) => fields.Add(new(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        static readonly HttpClient client = new(new HttpClientHandler { UseProxy = false });
        HttpRequestMessage request;
        public Result result;
        public string error;
        public DownloadHandler downloadHandler = new();

        public static UnityWebRequest Get(string uri) => new() { request = new(HttpMethod.Get, uri) };

        public static UnityWebRequest Post(string uri, WWWForm formData) =>
            new() { request = new(HttpMethod.Post, uri) { Content = new FormUrlEncodedContent(formData.fields) } };

        // the request is sent now; the coroutine that yields it goes on in the next frame
        public AsyncOperation SendWebRequest()
        {
            try
            {
                using HttpResponseMessage response = client.Send(request);
                var body = new MemoryStream();
                response.Content.ReadAsStream().CopyTo(body);
                downloadHandler.data = body.ToArray();
                result = response.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
                if (!response.IsSuccessStatusCode) error = $"HTTP/1.1 {(int)response.StatusCode} {response.ReasonPhrase}";
            }
            catch (HttpRequestException e)
            {
                result = Result.ConnectionError;
                error = e.Message;
            }
            return new AsyncOperation();
        }

        public void Dispose() => request.Dispose();
    }

    public class DownloadHandler
    {
        public byte[] data;
        public string text => data == null ? null : Encoding.UTF8.GetString(data);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static Action<string> build;
        internal static string pending;
        public static void LoadScene(string sceneName) => pending = sceneName;
    }
}

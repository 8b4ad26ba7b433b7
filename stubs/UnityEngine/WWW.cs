// Stand-in for UnityEngine.WWW and WWWForm: real requests. http(s) goes through HttpClient (a
// POST of the form's fields when there is a form, else a GET); file:// reads the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task task;
        byte[] data = new byte[0];
        string errorText;

        public string url { get; }

        public WWW(string url) : this(url, (WWWForm)null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            if (url.StartsWith("file://"))
            {
                string path = Uri.UnescapeDataString(url.Substring("file://".Length));
                try { data = File.ReadAllBytes(path); }
                catch (Exception ex) { errorText = ex.Message; }
                task = Task.CompletedTask;
                return;
            }
            task = Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage response = form == null
                        ? await client.GetAsync(url)
                        : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                    data = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                catch (Exception ex) { errorText = ex.Message; }
            });
        }

        public bool isDone => task.IsCompleted;
        public string error => isDone ? errorText : null;
        public byte[] bytes => isDone ? data : new byte[0];
        public string text => isDone ? System.Text.Encoding.UTF8.GetString(data) : "";
        /// <summary>
        /// Dispose does nothing in this stub, unlike Unity's WWW, which aborts a running request
        /// and frees it.
        /// </summary>
        public void Dispose() { }
    }
}

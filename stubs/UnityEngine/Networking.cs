// Stand-in for UnityEngine.Networking's UnityWebRequest: a GET through HttpClient (which takes its
// proxy from HTTP_PROXY, so the time service can be on this machine), run as a Task; the operation
// that SendWebRequest returns is done when the call has finished. Frames here are not paced in real
// time, so while a request is pending each frame waits for it up to its own length (as in Unity).
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; } = "";
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task m_Task;
        public override bool isDone => m_Task.Wait(TimeSpan.FromSeconds(Time.unscaledDeltaTime));
    }

    public class UnityWebRequest
    {
        static readonly HttpClient s_Client = new HttpClient();
        readonly string m_Url;
        UnityWebRequest(string url) { m_Url = url; }

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);
        public UnityWebRequestAsyncOperation SendWebRequest() => new UnityWebRequestAsyncOperation { m_Task = Send() };

        async Task Send()
        {
            try
            {
                using var response = await s_Client.GetAsync(m_Url).ConfigureAwait(false);
                downloadHandler.text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                {
                    isHttpError = true;
                    error = $"HTTP/1.1 {(int)response.StatusCode} {response.ReasonPhrase}";
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.Message;
            }
        }
    }
}

// Stand-in for the UniWebView plugin (native web view): loads the page over HTTP, draws nothing.
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public delegate bool WebViewShouldCloseDelegate(UniWebView webView);

    public event LoadCompleteDelegate OnLoadComplete;
    // Raised by the web view's close button, which this stand-in does not draw.
    public event WebViewShouldCloseDelegate OnWebViewShouldClose;

    public string url;
    public UniWebViewEdgeInsets insets;

    static readonly HttpClient s_httpClient = new HttpClient();

    // Error message of the load in progress: null on success.
    Task<string> m_taskLoad;

    public void Load()
    {
        string strUrl = url;
        m_taskLoad = Task.Run(async () =>
        {
            using (HttpResponseMessage response = await s_httpClient.GetAsync(strUrl))
            {
                return response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
            }
        });
    }

    public void Show()
    {
    }

    public void Hide()
    {
    }

    void Update()
    {
        if (m_taskLoad == null || !m_taskLoad.IsCompleted)
        {
            return;
        }

        Task<string> task = m_taskLoad;
        m_taskLoad = null;
        string strError = task.IsFaulted ? task.Exception.GetBaseException().Message : task.Result;
        if (OnLoadComplete != null)
        {
            OnLoadComplete(this, strError == null, strError);
        }
    }
}

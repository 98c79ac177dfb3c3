// Stand-in for the UniWebView plugin (native web view): loads the page through the WWW stand-in
// (so UNITY_WWW_REDIRECT applies to it), draws nothing.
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

    // The load in progress.
    WWW m_www;
    // Shown over the screen (between Show and Hide).
    bool m_bShown;

    public void Load()
    {
        m_www = new WWW(url);
    }

    public void Show()
    {
        m_bShown = true;
    }

    public void Hide()
    {
        m_bShown = false;
    }

    void Update()
    {
        if (m_www == null || !m_www.isDone)
        {
            return;
        }

        string strError = m_www.error;
        m_www = null;
        if (OnLoadComplete != null)
        {
            OnLoadComplete(this, strError == null, strError);
        }
    }
}

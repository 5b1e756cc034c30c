// Stand-in for the UniWebView plug-in: nothing is shown. Load fetches the page with real HTTP
// (hosts ending in ".example" go to SERVICES_URL) and, when the page sends the view on to a
// "uniwebview://" address, hands that address to OnReceivedMessage, as the plug-in does.
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

public class UniWebViewEdgeInsets
{
    public int top;
    public int left;
    public int bottom;
    public int right;

    public UniWebViewEdgeInsets(int top, int left, int bottom, int right)
    {
        this.top = top;
        this.left = left;
        this.bottom = bottom;
        this.right = right;
    }
}

public class UniWebView : MonoBehaviour
{
    public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate bool WebViewShouldCloseDelegate(UniWebView webView);

    public event ReceivedMessageDelegate OnReceivedMessage;
    public event WebViewShouldCloseDelegate OnWebViewShouldClose;

    private static readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });

    public UniWebViewEdgeInsets insets;
    public string url;
    public bool autoShowWhenLoadComplete;

    public void Load()
    {
        Task<HttpResponseMessage> task = client.GetAsync(ServiceUrl.Rewrite(url));
        ServiceUrl.Track(task, () =>
        {
            if (task.Status != TaskStatus.RanToCompletion)
            {
                Debug.LogWarning("UniWebView: " + url + ": " + ServiceUrl.ErrorOf(task));
                return;
            }
            if (autoShowWhenLoadComplete)
            {
                Show();
            }
            System.Uri location = task.Result.Headers.Location;
            if (location != null && location.ToString().StartsWith("uniwebview://") && OnReceivedMessage != null)
            {
                OnReceivedMessage(this, new UniWebViewMessage(location.ToString()));
            }
        });
    }

    public void Show()
    {
        Debug.Log("UniWebView: showing " + url);
    }

    public void Hide()
    {
        Debug.Log("UniWebView: hidden");
    }
}

/*
 * Logs each web view load event (start, finish and fail) with its URL to the Unity console, as an
 * IWebViewCallback.
 */
using UnityEngine;

class WebViewCallbackTest : Kogarasi.WebView.IWebViewCallback
{
    
    public void onLoadStart(string url)
    {
        Debug.Log("call onLoadStart : " + url);
    }
    
    public void onLoadFinish(string url)
    {
        Debug.Log("call onLoadFinish : " + url);
    }

    public void onLoadFail(string url)
    {
        Debug.Log("call onLoadFail : " + url);
    }

}

// Stand-in for the Kogarasi WebView plug-in's callback interface (WebViewCallbackTest implements it).
namespace Kogarasi.WebView
{
	public interface IWebViewCallback
	{
		void onLoadStart(string url);
		void onLoadFinish(string url);
		void onLoadFail(string url);
	}
}

// Stand-in for Xamarin.Mac's WebKit web view (Cocoa is not on these machines): it fetches its page over
// HTTP and prints the address, the status and the page's title.
using System;
using System.Net.Http;
using System.Text.RegularExpressions;
using Foundation;

namespace WebKit
{
	public class WebView : AppKit.NSView
	{
		public WebFrame MainFrame { get; } = new WebFrame ();
		internal override string Describe () { return "page " + MainFrame.Loaded; }
	}

	public class WebFrame : NSObject
	{
		static readonly HttpClient http = new HttpClient ();
		string url;

		internal string Loaded { get; private set; } = "none";

		public void LoadRequest (NSUrlRequest request)
		{
			url = request.Url.AbsoluteString;
			Reload ();
		}

		public void Reload ()
		{
			try {
				var response = http.GetAsync (url).Result;
				var title = Regex.Match (response.Content.ReadAsStringAsync ().Result, "<title>(.*?)</title>", RegexOptions.Singleline).Groups [1].Value;
				Loaded = url + " -> " + (int)response.StatusCode + " " + title;
			} catch (Exception e) {
				Loaded = url + " -> failed: " + e.GetBaseException ().Message;
			}
			Console.WriteLine ("web view: " + Loaded);
		}
	}
}

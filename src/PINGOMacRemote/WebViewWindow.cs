/*
 * An NSWindow subclass that is created natively from a handle or a nib coder; its initialization
 * does nothing.
 */
using System;
using AppKit;
using Foundation;

namespace PINGOMacRemote
{
	public partial class WebViewWindow : NSWindow
	{
		public WebViewWindow (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public WebViewWindow (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}
	}
}

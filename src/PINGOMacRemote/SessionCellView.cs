/*
 * An NSView subclass registered as SessionCellView for nibs; both native constructors call an
 * Initialize that does nothing.
 */
using System;
using AppKit;
using Foundation;

namespace PINGOMacRemote
{
	[Register("SessionCellView")]
	public partial class SessionCellView : NSView
	{
		public SessionCellView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public SessionCellView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}
	}
}

using System;
using AppKit;
using Foundation;

namespace PINGOMacRemote
{
	/// <summary>
	/// Window class for the preferences XIB; it adds no behaviour of its own.
	/// </summary>
	[Register("Preferences")]
	public class Preferences : NSWindow
	{
		#region Contructors

		// Called when created from unmanaged code
		public Preferences (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public Preferences (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		#endregion

		void Initialize ()
		{
		}

		void ReleaseDesignerOutlets ()
		{
		}
	}
}

// Stand-in for Xamarin.Mac's Foundation namespace (Cocoa is not on these machines): only the members
// the app calls. Timers and BeginInvokeOnMainThread hand their work to the main loop of NSApplication.
using System;
using System.Threading;

namespace Foundation
{
	[AttributeUsage (AttributeTargets.Class)]
	public class RegisterAttribute : Attribute
	{
		public string Name { get; }
		public RegisterAttribute (string name) { Name = name; }
	}

	[AttributeUsage (AttributeTargets.Property)]
	public class OutletAttribute : Attribute { }

	[AttributeUsage (AttributeTargets.Method | AttributeTargets.Constructor)]
	public class ExportAttribute : Attribute
	{
		public string Selector { get; }
		public ExportAttribute (string selector) { Selector = selector; }
	}

	public class NSObject : IDisposable
	{
		public NSObject () { }
		public NSObject (IntPtr handle) { }
		public NSObject (NSCoder coder) { }

		public void Dispose () { }

		public void BeginInvokeOnMainThread (Action action)
		{
			AppKit.NSApplication.Post (action);
		}

		/// <summary>What a user sees of this object, for the show command.</summary>
		internal virtual string Describe () { return GetType ().Name; }
	}

	public class NSCoder : NSObject { }

	public class NSString : NSObject
	{
		readonly string value;
		public NSString (string value) { this.value = value; }
		public override string ToString () { return value; }
	}

	public class NSNotification : NSObject
	{
		public NSObject Object { get; set; }
	}

	public class NSBundle : NSObject
	{
		public static NSBundle MainBundle { get; } = new NSBundle ();
		/// <summary>The app's output folder stands for the bundle's Resources folder.</summary>
		public string ResourcePath => AppContext.BaseDirectory;
	}

	public class NSUrl : NSObject
	{
		public string AbsoluteString { get; }
		public NSUrl (string url) { AbsoluteString = new Uri (url).AbsoluteUri; }
	}

	public class NSUrlRequest : NSObject
	{
		public NSUrl Url { get; }
		public NSUrlRequest (NSUrl url) { Url = url; }
	}

	public class NSTimer : NSObject
	{
		Timer timer;
		bool valid = true;

		/// <summary>Each tick runs the block on the main loop until the timer is invalidated.</summary>
		public static NSTimer CreateRepeatingScheduledTimer (double seconds, Action<NSTimer> block)
		{
			var nsTimer = new NSTimer ();
			var period = TimeSpan.FromSeconds (seconds);
			nsTimer.timer = new Timer (_ => AppKit.NSApplication.Post (() => {
				if (nsTimer.valid)
					block (nsTimer);
			}), null, period, period);
			return nsTimer;
		}

		public void Invalidate ()
		{
			valid = false;
			timer.Dispose ();
		}
	}
}

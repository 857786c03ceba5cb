// Stand-in for Xamarin.Mac's application, window and nib loading (Cocoa is not on these machines).
// One main loop carries out, in order, the user's commands read from standard input (see README),
// timer ticks and BeginInvokeOnMainThread actions.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using Foundation;

namespace AppKit
{
	public class NSApplicationDelegate : NSObject
	{
		public virtual void DidFinishLaunching (NSNotification notification) { }
		public virtual void WillTerminate (NSNotification notification) { }
	}

	public class NSApplication : NSObject
	{
		static readonly BlockingCollection<Action> mainLoop = new BlockingCollection<Action> ();

		/// <summary>The visible windows, key window first.</summary>
		internal static readonly List<NSWindow> Windows = new List<NSWindow> ();

		public static NSApplication SharedApplication { get; } = new NSApplication ();

		public NSApplicationDelegate Delegate { get; set; }

		/// <summary>
		/// Does nothing here, whereas Xamarin.Mac's Init sets up its runtime and must run before
		/// Main.
		/// </summary>
		public static void Init () { }

		internal static void Post (Action action) { mainLoop.Add (action); }

		public static void Main (string[] args)
		{
			// Takes the entry assembly's first NSApplicationDelegate subclass by reflection and
			// fills its outlets with new controls, whereas Xamarin.Mac gets the delegate and menu
			// from the main nib or storyboard.
			var delegateType = Assembly.GetEntryAssembly ().GetTypes ().First (t => t.IsSubclassOf (typeof (NSApplicationDelegate)));
			var appDelegate = (NSApplicationDelegate)Activator.CreateInstance (delegateType);
			FillOutlets (appDelegate);
			SharedApplication.Delegate = appDelegate;
			Run (() => appDelegate.DidFinishLaunching (new NSNotification ()));
			new Thread (ReadCommands) { IsBackground = true }.Start ();
			while (true)
				Run (mainLoop.Take ());
		}

		static void Run (Action action)
		{
			// An exception from any main-loop action is printed and the loop goes on, whereas in
			// Xamarin.Mac an unhandled exception would end the app.
			try {
				action ();
			} catch (Exception e) {
				e = e.GetBaseException ();
				Console.WriteLine ("exception: " + e.GetType ().FullName + ": " + e.Message);
			}
		}

		static void ReadCommands ()
		{
			string line;
			while ((line = Console.ReadLine ()) != null && line.Trim () != "quit") {
				line = line.Trim ();
				if (line.StartsWith ("wait ")) {
					Thread.Sleep (TimeSpan.FromSeconds (double.Parse (line.Substring (5), CultureInfo.InvariantCulture)));
				} else if (line != "") {
					var done = new ManualResetEventSlim ();
					Post (() => {
						try {
							Command (line);
						} finally {
							done.Set ();
						}
					});
					done.Wait ();
				}
			}
			Post (() => {
				SharedApplication.Delegate.WillTerminate (new NSNotification ());
				Environment.Exit (0);
			});
		}

		internal static IEnumerable<PropertyInfo> Outlets (object owner)
		{
			return owner.GetType ().GetProperties (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.Where (p => p.IsDefined (typeof (OutletAttribute)));
		}

		/// <summary>Gives each outlet a new control; tab view items become the items of the tab view.</summary>
		internal static void FillOutlets (object owner)
		{
			foreach (var outlet in Outlets (owner))
				outlet.SetValue (owner, Activator.CreateInstance (outlet.PropertyType));
			var values = Outlets (owner).Select (p => p.GetValue (owner)).ToList ();
			var tabView = values.OfType<NSTabView> ().FirstOrDefault ();
			tabView?.Items.AddRange (values.OfType<NSTabViewItem> ());
		}

		static object Outlet (object owner, string name)
		{
			var outlet = owner == null ? null : Outlets (owner).FirstOrDefault (p => p.Name == name);
			if (outlet == null)
				Console.WriteLine ("no outlet: " + name);
			return outlet?.GetValue (owner);
		}

		static void Command (string line)
		{
			var words = line.Split (' ', 3);
			string verb = words [0], name = words.Length > 1 ? words [1] : "", rest = words.Length > 2 ? words [2] : "";
			switch (verb) {
			case "show":
				Show ();
				return;
			case "focus":
				Windows.FirstOrDefault (w => w.Title.StartsWith (line.Substring (6).Trim ()))?.MakeKeyAndOrderFront (null);
				return;
			case "menu":
				var item = Outlet (SharedApplication.Delegate, name) as NSMenuItem;
				if (item != null && item.Enabled)
					item.Activate ();
				return;
			case "click": case "type": case "choose": case "slide": case "doubleclick":
				break;
			default:
				Console.WriteLine ("unknown command: " + line);
				return;
			}
			// Hidden or disabled controls ignore the user, as in Cocoa.
			var view = Outlet (Windows.FirstOrDefault ()?.Controller, name) as NSView;
			if (view == null || view.Hidden || view is NSControl control && !control.Enabled)
				return;
			switch (verb) {
			case "click":
				(view as NSControl)?.Activate ();
				break;
			case "type":
				var field = (NSTextField)view;
				field.StringValue = rest;
				field.Delegate?.Changed (new NSNotification { Object = field });
				break;
			case "choose":
				view.Choose (int.Parse (rest));
				break;
			case "slide":
				var slider = (NSSlider)view;
				slider.DoubleValue = double.Parse (rest, CultureInfo.InvariantCulture);
				slider.Activate ();
				break;
			case "doubleclick":
				((NSTableView)view).DoubleClicked ();
				break;
			}
		}

		static void Show ()
		{
			foreach (var window in Windows) {
				Console.WriteLine ("window: " + window.Title + (window == Windows [0] ? " (key)" : ""));
				foreach (var outlet in Outlets (window.Controller)) {
					var value = outlet.GetValue (window.Controller) as NSObject;
					Console.WriteLine ("  " + outlet.Name + ": " + (value is NSView view ? view.Show () : value?.Describe ()));
				}
			}
			Console.WriteLine ("menu:");
			foreach (var outlet in Outlets (SharedApplication.Delegate))
				Console.WriteLine ("  " + outlet.Name + ": " + (outlet.GetValue (SharedApplication.Delegate) as NSObject)?.Describe ());
		}
	}

	public class NSWindow : NSObject
	{
		public NSWindow (IntPtr handle) { }
		public NSWindow (NSCoder coder) { }

		internal NSWindowController Controller { get; set; }

		public string Title { get; set; }
		public NSColor BackgroundColor { get; set; }
		public NSWindowLevel Level { get; set; }

		public void MakeKeyAndOrderFront (NSObject sender)
		{
			bool wasShown = NSApplication.Windows.Remove (this);
			NSApplication.Windows.Insert (0, this);
			if (!wasShown)
				Console.WriteLine ("window shown: " + Title);
		}

		public void OrderOut (NSObject sender)
		{
			NSApplication.Windows.Remove (this);
		}

		public void PerformClose (NSObject sender)
		{
			// Removes the window without asking windowShouldClose or its delegate, unlike Cocoa,
			// where either can keep the window open.
			if (NSApplication.Windows.Remove (this))
				Console.WriteLine ("window closed: " + Title);
		}

		public void PerformMiniaturize (NSObject sender)
		{
			if (NSApplication.Windows.Remove (this))
				Console.WriteLine ("window miniaturized: " + Title);
		}
	}

	public class NSWindowController : NSObject
	{
		readonly string nibName;
		NSWindow window;

		public NSWindowController (IntPtr handle) { }
		public NSWindowController (NSCoder coder) { }
		public NSWindowController (string windowNibName) { nibName = windowNibName; }

		/// <summary>
		/// Loads the nib on first access: the window is the NSWindow subclass registered under the nib's
		/// name, titled with it; each outlet gets a new control; then WindowDidLoad runs.
		/// </summary>
		public NSWindow Window {
			get {
				if (window == null) {
					var windowType = GetType ().Assembly.GetTypes ().First (t => t.IsSubclassOf (typeof (NSWindow))
						&& t.GetCustomAttribute<RegisterAttribute> ()?.Name == nibName);
					window = (NSWindow)Activator.CreateInstance (windowType, IntPtr.Zero);
					window.Title = nibName;
					window.Controller = this;
					// Every outlet gets a freshly constructed control with default values, not the
					// titles, items or states set in the nib.
					NSApplication.FillOutlets (this);
					WindowDidLoad ();
				}
				return window;
			}
		}

		public virtual void WindowDidLoad () { }
	}
}

// Stand-in for Xamarin.Mac's AppKit controls (Cocoa is not on these machines): only the members the
// app calls, each keeping the state a user would see, which the show command prints.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Foundation;

namespace AppKit
{
	public enum NSAlertStyle { Warning, Informational, Critical }

	public enum NSImageName { StopProgressTemplate, RightFacingTriangleTemplate }

	public enum NSWindowLevel { Normal = 0, Floating = 3 }

	public class NSColor : NSObject
	{
		public static readonly NSColor White = new NSColor ("white"), Black = new NSColor ("black"),
			Red = new NSColor ("red"), Text = new NSColor ("text");
		readonly string name;
		NSColor (string name) { this.name = name; }
		public override string ToString () { return name; }
	}

	public class NSImage : NSObject
	{
		string name;
		NSImage () { }
		public NSImage (string path) { name = File.Exists (path) ? path : path + " (no content)"; }
		public static NSImage ImageNamed (NSImageName name) { return new NSImage { name = name.ToString () }; }
		public override string ToString () { return name; }
	}

	public class NSAlert : NSObject
	{
		public NSAlertStyle AlertStyle { get; set; }
		public string MessageText { get; set; }

		/// <summary>
		/// Prints the message and returns a fixed value at once, unlike Cocoa, which blocks until
		/// the user dismisses the alert and returns the code of the button they pressed.
		/// </summary>
		public nint RunModal ()
		{
			Console.WriteLine ("alert: " + MessageText);
			return 1000;
		}
	}

	public class NSMenuItem : NSObject
	{
		public bool Enabled { get; set; } = true;
		public event EventHandler Activated;
		internal void Activate () { Activated?.Invoke (this, EventArgs.Empty); }
		internal override string Describe () { return Enabled ? "enabled" : "disabled"; }
	}

	public class NSToolbarItem : NSObject
	{
		public string Label { get; set; }
		internal override string Describe () { return "toolbar item \"" + Label + "\""; }
	}

	public class NSView : NSObject
	{
		public NSView () { }
		public NSView (IntPtr handle) { }
		public NSView (NSCoder coder) { }

		public bool Hidden { get; set; }

		internal virtual void Choose (int index) { }

		internal string Show ()
		{
			return Describe () + (Hidden ? " [hidden]" : "") + (this is NSControl c && !c.Enabled ? " [disabled]" : "");
		}

		protected static string List (IEnumerable<string> items, int selected)
		{
			return string.Join (" | ", items.Select ((item, i) => (i == selected ? "*" : "") + "\"" + item + "\""));
		}
	}

	public class NSControl : NSView
	{
		public bool Enabled { get; set; } = true;
		public event EventHandler Activated;
		internal void Activate () { Activated?.Invoke (this, EventArgs.Empty); }
	}

	public class NSTextFieldDelegate : NSObject
	{
		public virtual void Changed (NSNotification notification) { }
	}

	public class NSTextField : NSControl
	{
		public string StringValue { get; set; } = "";
		public string PlaceholderString { get; set; }
		public NSColor TextColor { get; set; }
		public NSTextFieldDelegate Delegate { get; set; }

		internal virtual string Text => StringValue;

		internal override string Describe ()
		{
			return "text \"" + Text + "\"" + (PlaceholderString != null ? " placeholder \"" + PlaceholderString + "\"" : "")
				+ (TextColor == NSColor.Red ? " [red]" : "");
		}
	}

	public class NSSecureTextField : NSTextField
	{
		internal override string Text => new string ('•', StringValue.Length);
	}

	public class NSButton : NSControl
	{
		public string Title { get; set; } = "";
		public NSImage Image { get; set; }
		internal override string Describe () { return "button \"" + Title + "\"" + (Image != null ? " image " + Image : ""); }
	}

	public class NSPopUpButton : NSButton
	{
		readonly List<string> items = new List<string> ();
		int selected = -1;

		public nint IndexOfSelectedItem => selected;

		public void AddItem (string title) { AddItems (new [] { title }); }

		/// <summary>The first item added to an empty popup becomes the selected one.</summary>
		public void AddItems (string[] titles)
		{
			items.AddRange (titles);
			if (selected < 0 && items.Count > 0)
				selected = 0;
		}

		public void RemoveAllItems ()
		{
			items.Clear ();
			selected = -1;
		}

		internal override void Choose (int index)
		{
			if (index < 0 || index >= items.Count)
				return;
			selected = index;
			Activate ();
		}

		internal override string Describe () { return "popup " + List (items, selected); }
	}

	public class NSSlider : NSControl
	{
		double value, min, max = 1;

		public double DoubleValue { get => value; set => Clamp (value); }
		public double MinValue { get => min; set { min = value; Clamp (this.value); } }
		public double MaxValue { get => max; set { max = value; Clamp (this.value); } }

		void Clamp (double newValue) { value = Math.Min (Math.Max (newValue, min), max); }

		internal override string Describe () { return "slider " + value + " (" + min + ".." + max + ")"; }
	}

	public class NSImageView : NSControl
	{
		public NSImage Image { get; set; }
		internal override string Describe () { return "image " + Image; }
	}

	public class NSProgressIndicator : NSView
	{
		bool animating;
		public void StartAnimation (NSObject sender) { animating = true; }
		internal override string Describe () { return animating ? "spinner (spinning)" : "spinner"; }
	}

	public class NSTableColumn : NSObject { }

	public class NSTableViewDelegate : NSObject { }

	public class NSTableViewDataSource : NSObject
	{
		public NSTableViewDataSource () { }
		public NSTableViewDataSource (IntPtr handle) { }
	}

	public class NSTableView : NSControl
	{
		public NSTableViewDataSource DataSource { get; set; }
		public nint SelectedRow { get; private set; } = -1;
		public event EventHandler DoubleClick;

		/// <summary>Asks the data source by its Objective-C selectors, as the runtime does.</summary>
		object Ask (string selector, params object[] arguments)
		{
			var method = DataSource.GetType ().GetMethods ()
				.First (m => m.GetCustomAttribute<ExportAttribute> ()?.Selector == selector);
			return method.Invoke (DataSource, arguments);
		}

		int RowCount => DataSource == null ? 0 : Convert.ToInt32 (Ask ("numberOfRowsInTableView:", this));

		/// <summary>
		/// Choosing a row only sets SelectedRow, and an index outside the rows is ignored; no
		/// selection-change call reaches a delegate here, unlike Cocoa, which posts a
		/// selection-did-change notification.
		/// </summary>
		internal override void Choose (int index)
		{
			if (index >= 0 && index < RowCount)
				SelectedRow = index;
		}

		internal void DoubleClicked () { DoubleClick?.Invoke (this, EventArgs.Empty); }

		internal override string Describe ()
		{
			var rows = Enumerable.Range (0, RowCount).Select (row => Ask ("tableView:objectValueForTableColumn:row:", this, null, row)?.ToString ());
			return "table " + List (rows.ToList (), (int)SelectedRow);
		}
	}

	public delegate bool NSTabViewPredicate (NSTabView tabView, NSTabViewItem item);

	public class NSTabViewItem : NSObject
	{
		public string Label { get; set; }
		internal override string Describe () { return "tab \"" + Label + "\""; }
	}

	public class NSTabView : NSView
	{
		internal readonly List<NSTabViewItem> Items = new List<NSTabViewItem> ();
		int selected;

		public NSTabViewPredicate ShouldSelectTabViewItem { get; set; }

		internal override void Choose (int index)
		{
			if (index < 0 || index >= Items.Count)
				return;
			if (ShouldSelectTabViewItem == null || ShouldSelectTabViewItem (this, Items [index]))
				selected = index;
		}

		internal override string Describe () { return "tabs " + List (Items.Select (i => i.Label), selected); }
	}
}

// WARNING
//
// This file has been generated automatically by Visual Studio to store outlets and
// actions made in the UI designer. If it is removed, they will be lost.
// Manual changes to this file may not be handled correctly.
using Foundation;
using System.CodeDom.Compiler;

namespace PINGOMacRemote
{
	[Register ("NewSessionWindow")]
	partial class NewSessionWindow
	{
		[Outlet]
		AppKit.NSButton OpenButton { get; set; }

		[Outlet]
		AppKit.NSTableView SessionTableView { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (OpenButton != null) {
				OpenButton.Dispose ();
				OpenButton = null;
			}

			if (SessionTableView != null) {
				SessionTableView.Dispose ();
				SessionTableView = null;
			}
		}
	}

	[Register ("NewSessionWindowController")]
	partial class NewSessionWindowController
	{
		[Outlet]
		AppKit.NSButton OpenButton { get; set; }

		[Outlet]
		AppKit.NSTableView SessionTableView { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (SessionTableView != null) {
				SessionTableView.Dispose ();
				SessionTableView = null;
			}

			if (OpenButton != null) {
				OpenButton.Dispose ();
				OpenButton = null;
			}
		}
	}
}

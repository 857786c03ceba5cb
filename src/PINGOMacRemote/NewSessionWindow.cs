/*
 * Lists the events from SessionTableDataSource and opens a session window for the one chosen by
 * double-click or by the Open button. The chosen event is written to Settings.Session and given to
 * the new controller. This window is then minimized, and the session window floats above others.
 */
using System;
using AppKit;
using Foundation;
using WinRemote;

namespace PINGOMacRemote
{
		public partial class NewSessionWindowController : NSWindowController
		{
			public NewSessionWindowController (IntPtr handle) : base (handle)
			{
				Initialize ();
			}

			[Export("initWithCoder:")]
			public NewSessionWindowController (NSCoder coder) : base (coder)
			{
				Initialize ();
			}

			public NewSessionWindowController () : base ("NewSessionWindow")
			{
				Initialize ();
			}

			void Initialize ()
			{
			}

		    public override void WindowDidLoad ()
		    {
			    base.WindowDidLoad ();
			    PrepareView();
		    }

		    public void PrepareView() {
			SessionTableView.DataSource = new SessionTableDataSource();
			SessionTableView.DoubleClick += HandleSessionSelection;
			OpenButton.Activated += HandleSessionSelection;

			OpenButton.Title = I18n.Translate ("OpenSession");
		}

		    void HandleSessionSelection (object sender, EventArgs e)
		    {
		    nint row = SessionTableView.SelectedRow;
		    // SelectedRow is -1 when no row is selected, so nothing happens then.
		    if(row > -1) {
				var session = ((SessionTableView.DataSource) as SessionTableDataSource).GetEvent ((int)row);

				SessionWindowController swc = new SessionWindowController ();
			    Settings.Session = session;
				swc.CurrentEvent = session;
				// Reading Window loads the session window's nib, so its outlets exist when
				// PrepareView runs; CurrentEvent is set before that because PrepareView reads its
				// token.
				swc.Window.MakeKeyAndOrderFront (this);
				Window.PerformMiniaturize (this);

				swc.Window.Level = NSWindowLevel.Floating;
				swc.PrepareView();
			}
		}

		//strongly typed window accessor
		public new NewSessionWindow Window {
			get {
				return (NewSessionWindow)base.Window;
			}
		}
	}

	public partial class NewSessionWindow : NSWindow
	{
		public NewSessionWindow (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public NewSessionWindow (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}
	}
}

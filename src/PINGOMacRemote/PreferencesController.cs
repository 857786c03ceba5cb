/*
 * Runs the preferences window, where the web server and socket server addresses are edited. On
 * load it translates the labels, fills both fields with the stored addresses and gives each field
 * its own nested TextFieldDelegate. Every keystroke marks the field red or black by whether it
 * holds an absolute, well-formed address or is empty, and restarts a one-second Countdown. When
 * the countdown runs out, SetNewUrls stores the acceptable values through DBController and calls
 * UrlSettings.SetUrls so that Settings picks them up.
 */
using System;
using AppKit;
using System.Net.Sockets;
using Foundation;
using WinRemote;

namespace PINGOMacRemote
{
	[Register("PreferencesController")]
	public class PreferencesController : NSWindowController
	{
		#region Outlets

		[Outlet]
		NSToolbarItem PreferencesItem { get; set; }

		[Outlet]
		NSTextField SocketserverUrlInfo { get; set; }

		[Outlet]
		NSTextField SocketserverUrlLabel { get; set; }

		[Outlet]
		NSTextField SocketserverUrlTextField { get; set; }

		[Outlet]
		NSProgressIndicator SocketUrlSpinner { get; set; }

		[Outlet]
		NSTextField WebserverUrlInfo { get; set; }

		[Outlet]
		NSTextField WebserverUrlLabel { get; set; }

		[Outlet]
		NSProgressIndicator WebserverUrlSpinner { get; set; }

		[Outlet]
		NSTextField WebserverUrlTextField { get; set; }

		/// <summary>
		/// Disposes each outlet that is set and then clears it, so a second call does nothing.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (WebserverUrlSpinner != null) {
				WebserverUrlSpinner.Dispose ();
				WebserverUrlSpinner = null;
			}

			if (SocketUrlSpinner != null) {
				SocketUrlSpinner.Dispose ();
				SocketUrlSpinner = null;
			}

			if (PreferencesItem != null) {
				PreferencesItem.Dispose ();
				PreferencesItem = null;
			}

			if (SocketserverUrlInfo != null) {
				SocketserverUrlInfo.Dispose ();
				SocketserverUrlInfo = null;
			}

			if (SocketserverUrlLabel != null) {
				SocketserverUrlLabel.Dispose ();
				SocketserverUrlLabel = null;
			}

			if (SocketserverUrlTextField != null) {
				SocketserverUrlTextField.Dispose ();
				SocketserverUrlTextField = null;
			}

			if (WebserverUrlInfo != null) {
				WebserverUrlInfo.Dispose ();
				WebserverUrlInfo = null;
			}

			if (WebserverUrlLabel != null) {
				WebserverUrlLabel.Dispose ();
				WebserverUrlLabel = null;
			}

			if (WebserverUrlTextField != null) {
				WebserverUrlTextField.Dispose ();
				WebserverUrlTextField = null;
			}
		}

		#endregion

		#region Contructors

		// Called when created from unmanaged code
		public PreferencesController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public PreferencesController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		// Call to load from the XIB/NIB file
		public PreferencesController () : base ("Preferences")
		{
			Initialize ();
		}

		#endregion

		//strongly typed window accessor
		public new Preferences Window {
			// The cast throws InvalidCastException if the loaded window is not a Preferences.
			get {
				return (Preferences)base.Window;
			}
		}

		void Initialize ()
		{
		}

		/// <summary>
		/// Outlets are connected only once the window has loaded, so the labels and fields are
		/// filled here. The fields get their contents before the delegates are attached.
		/// </summary>
		public override void WindowDidLoad ()
		{
			base.WindowDidLoad ();

			Translate ();
			LoadUrls ();

			// Event handling
			WebserverUrlTextField.Delegate = new TextFieldDelegate { Ctrl = this };
			// Inside this class the name resolves to the nested delegate, not the top-level one.
			// Each field gets its own instance, so each has its own countdown and editing flag,
			// but either one saves both fields.
			SocketserverUrlTextField.Delegate = new TextFieldDelegate { Ctrl = this };

			// The placeholders show the current defaults, and an empty field means that default is
			// used.
			WebserverUrlTextField.PlaceholderString = Settings.DEFAULT_BASE_URL;
			SocketserverUrlTextField.PlaceholderString = Settings.DefaultSocketUrl;

			WebserverUrlSpinner.StartAnimation (this);
			SocketUrlSpinner.StartAnimation (this);

		}

		public void Translate ()
		{
			PreferencesItem.Label = I18n.Translate ("Preferences");
			WebserverUrlLabel.StringValue = I18n.Translate ("WebserverUrl");
			WebserverUrlInfo.StringValue = I18n.Translate ("WebserverInfo");
			SocketserverUrlLabel.StringValue = I18n.Translate ("SocketserverUrl");
			SocketserverUrlInfo.StringValue = I18n.Translate ("SocketserverInfo");
			Window.Title = I18n.Translate ("Preferences");
		}

		public void LoadUrls ()
		{
			// A stored value may be empty when the default is in use, and the placeholder then
			// shows that default.
			var baseUrl = DBController.RetrieveBaseUrl ();
			var baseSocketUrl = DBController.RetrieveBaseSocketUrl ();

			WebserverUrlTextField.StringValue = baseUrl;
			SocketserverUrlTextField.StringValue = baseSocketUrl;
		}

		void WebserverUrlTextField_Activated (object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Delays saving until editing pauses, using a one-second Countdown that each keystroke
		/// resets.
		/// </summary>
		public class TextFieldDelegate : NSTextFieldDelegate
		{
			public PreferencesController Ctrl { get; set; }
			public Countdown Countdown { get; set;}
			/// <summary>
			/// True from the first edit until the countdown runs out, so Start is not called again
			/// while the timer is still running.
			/// </summary>
			bool editingStarted;

			public TextFieldDelegate ()
			{
				// With Countdown(1), the save fires on the tick that reports -1. That is the
				// second tick after the last Reset, so between one and two seconds after typing
				// stops.
				this.Countdown = new Countdown (1);
				this.Countdown.CountdownChanged += (object sender, int remaining) => {
					if(remaining < 0){
						SetNewUrls();
						editingStarted = false;
					}
				};

			}

			public override void Changed (Foundation.NSNotification notification)
			{
				var textfield = notification.Object as NSTextField;
				var text = textfield.StringValue;

				if (textfield == Ctrl.WebserverUrlTextField) {
					Ctrl.WebserverUrlSpinner.Hidden = false;
				} else {
					Ctrl.SocketUrlSpinner.Hidden = false;
				}


				// Empty counts as acceptable because it stands for the default. Something like
				// "host" without a scheme is not absolute, so it turns red and both spinners hide.
				if(IsUrlValid(text) || text.Equals("")){
					textfield.TextColor = NSColor.Black;
				}
				else{
					textfield.TextColor = NSColor.Red;
					Ctrl.WebserverUrlSpinner.Hidden = true;
					Ctrl.SocketUrlSpinner.Hidden = true;
				}

				// reset timer
				Countdown.Reset(1);

				if (!editingStarted) {
					Countdown.Start();
				}

				editingStarted = true;
			}

			private void SetNewUrls()
			{
				// A value equal to the current default is turned into "", so the stored value
				// stays empty and keeps following the default. It is written back so the field
				// shows the placeholder.
				var webserverUrl = Ctrl.WebserverUrlTextField.StringValue;
				var socketserverUrl = Ctrl.SocketserverUrlTextField.StringValue;

				if (webserverUrl == Settings.DEFAULT_BASE_URL) {
					webserverUrl = "";
				}

				if (socketserverUrl == Settings.DefaultSocketUrl) {
					socketserverUrl = "";
				}

				Ctrl.WebserverUrlTextField.StringValue = webserverUrl;
				Ctrl.SocketserverUrlTextField.StringValue = socketserverUrl;

				var baseUrl = DBController.RetrieveBaseUrl ();
				var baseSocketUrl = DBController.RetrieveBaseSocketUrl ();

				if (IsUrlValid (webserverUrl) || "".Equals (webserverUrl)) {
					DBController.StoreUrls (webserverUrl, baseSocketUrl);
					baseUrl = webserverUrl;
				}

				if (IsUrlValid (socketserverUrl) || "".Equals (socketserverUrl)) {
					DBController.StoreUrls (baseUrl, socketserverUrl);
				}

				// Recomputes Settings from the defaults, a reachability check against the server
				// and the stored values.
				UrlSettings.SetUrls ();
				Ctrl.WebserverUrlSpinner.Hidden = true;
				Ctrl.SocketUrlSpinner.Hidden = true;
			}

			private bool IsUrlValid(string source){
				// Only absolute addresses pass; a relative one such as "/events" is rejected.
				return Uri.IsWellFormedUriString(source, UriKind.Absolute);
			}
		}
	}
}

/*
 * Shows a survey's results page in a WebView, together with the remaining time on a label and a
 * slider and the participant count. Url, CurrentEvent and Sender must be set before the window
 * loads. The time comes from a local Countdown until the first countdown message arrives over the
 * socket. That message aborts the local timer, and the socket drives the label from then on. When
 * the time reaches zero during a run, SurveyStopped resets the view, offers Resume and Repeat, and
 * lets the session window respond again.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using AppKit;
using Foundation;
using WebKit;
using WinRemote;

namespace PINGOMacRemote
{
	[Register ("WebViewWindowController")]
	public class WebViewWindowController : NSWindowController
	{
		#region Outlets

		[Outlet]
		NSButton ContinueButton { get; set; }

		[Outlet]
		NSTextField DurationLabel { get; set; }

		[Outlet]
		NSSlider DurationSlider { get; set; }

		[Outlet]
		WebView MainWebView { get; set; }

		[Outlet]
		NSTextField ParticipantsLabel { get; set; }

		[Outlet]
		NSButton RepeatButton { get; set; }

		[Outlet]
		NSButton StopButton { get; set; }

		/// <summary>
		/// Disposes each outlet that is set and clears it.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (ContinueButton != null) {
				ContinueButton.Dispose ();
				ContinueButton = null;
			}

			if (DurationLabel != null) {
				DurationLabel.Dispose ();
				DurationLabel = null;
			}

			if (DurationSlider != null) {
				DurationSlider.Dispose ();
				DurationSlider = null;
			}

			if (MainWebView != null) {
				MainWebView.Dispose ();
				MainWebView = null;
			}

			if (ParticipantsLabel != null) {
				ParticipantsLabel.Dispose ();
				ParticipantsLabel = null;
			}

			if (RepeatButton != null) {
				RepeatButton.Dispose ();
				RepeatButton = null;
			}

			if (StopButton != null) {
				StopButton.Dispose ();
				StopButton = null;
			}
		}

		#endregion

		#region Constructors

		// Called when created from unmanaged code
		public WebViewWindowController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public WebViewWindowController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		// Call to load from the XIB/NIB file
		public WebViewWindowController () : base ("WebViewWindow")
		{
			Initialize ();
		}

		#endregion

		//strongly typed window accessor
		public new WebViewWindow Window {
			// The cast throws InvalidCastException if the loaded window is not a WebViewWindow.
			get {
				return (WebViewWindow)base.Window;
			}
		}

		/// <summary>
		/// Loaded when the window loads, and rebuilt for the new survey on repeat.
		/// </summary>
		public string Url { get; set; }
		public Event CurrentEvent { get; set; }
		/// <summary>
		/// A Countdown set before the window loads is started by ConnectToSocketAndListen. It is
		/// null when no local timer drives the label.
		/// </summary>
		public Countdown Countdown {get;set; }
		/// <summary>
		/// The session window, which is told to stop the survey and to enable or disable its view.
		/// </summary>
		public SessionWindowController Sender {get; set;}

		/// <summary>
		/// While false, countdown values leave the label and slider alone and cannot call
		/// SurveyStopped again.
		/// </summary>
		bool surveyRunning;

		SocketHelper sh = new SocketHelper();
		/// <summary>
		/// The task of the latest connect attempt. listenedSurveyId names the survey already
		/// subscribed on it and is cleared on reconnect so that survey is subscribed again.
		/// </summary>
		Task connection;
		string listenedSurveyId;


		void Initialize ()
		{
		}

		public override void WindowDidLoad ()
		{
			base.WindowDidLoad ();
			PrepareView ();
		}

		private void PrepareView() {

			Window.BackgroundColor = NSColor.White;
			Window.Title = I18n.Translate ("Results");

			DurationSlider.Activated += HandleSliderAction;
			DurationSlider.MinValue = 0;
			// The slider spans zero up to the longest allowed duration, and HandleSliderAction
			// snaps values to the allowed steps.
			DurationSlider.MaxValue = Duration.DurationSeconds.Max ();
			MainWebView.MainFrame.LoadRequest (new NSUrlRequest (new NSUrl (Url)));

			ConnectToSocketAndListen ();

			surveyRunning = true;
			ContinueButton.Hidden = true;
			RepeatButton.Hidden = true;

			ContinueButton.Activated += HandleContinueButton;
			RepeatButton.Activated += HandleRepeatButton;
			StopButton.Activated += HandleStopButton;

			ContinueButton.Title = I18n.Translate ("Resume");
			RepeatButton.Title = I18n.Translate ("Repeat");
			ParticipantsLabel.StringValue = string.Format ("{0}: 0", I18n.Translate ("Participants"));
		}

		/// <summary>
		/// The handlers are added and the SocketHelper connected once per window, and connected
		/// again only after a failed attempt; each survey's channels are subscribed once on that
		/// connection, so resume and repeat add neither handlers nor connections. Subscribing waits
		/// for the connection; a server that can't be reached leaves only the local countdown.
		/// </summary>
		private void ConnectToSocketAndListen(){
			if (connection == null) {
				sh.CountdownChanged += (obj) => Console.Out.WriteLine(obj);
				sh.CountdownChanged += SocketCountdownMessageReceived;
				sh.VotersChanged += SocketVotersCountMessageReceived;
			}
			if (connection == null || connection.IsFaulted) {
				connection = sh.Execute ();
				listenedSurveyId = null;
			}

			var surveyId = CurrentEvent.LatestSurvey.Id;
			if (surveyId != listenedSurveyId) {
				listenedSurveyId = surveyId;
				// surveyId is captured in a local, so a later change of CurrentEvent doesn't alter
				// what is subscribed. A faulted or cancelled connection subscribes nothing.
				connection.ContinueWith (connected => {
					if (connected.IsCompletedSuccessfully) {
						sh.SubscribeToSurveyCountdown (surveyId);
						sh.SubscribeToSurveyVoters (surveyId);
					}
				});
			}

			// Only a countdown handed in before loading reaches here. The participants label stays
			// hidden until the first voters message arrives.
			if (this.Countdown != null) {
				this.Countdown.CountdownChanged += new Countdown.CountdownEventHandler (CountdownMessageReceived);
				ParticipantsLabel.Hidden = true;
				this.Countdown.Start ();
			}
		}

		/// <summary>
		/// Re-subscribes for the current survey, marks the run, reloads the page, swaps the buttons
		/// and blocks the session window.
		/// </summary>
		private void StartSurvey(){
			ConnectToSocketAndListen ();
			surveyRunning = true;
			MainWebView.MainFrame.Reload ();
			ContinueButton.Hidden = true;
			RepeatButton.Hidden = true;
			StopButton.Hidden = false;
			Sender.ViewShouldRespond (false);

		}

		public void SurveyStopped(){
			// Only the reference is dropped. The timer runs on to -1 and stops itself, and that
			// last tick does nothing because surveyRunning is false.
			this.Countdown = null;
			MainWebView.MainFrame.Reload ();
			surveyRunning = false;
			ContinueButton.Hidden = false;
			RepeatButton.Hidden = false;
			StopButton.Hidden = true;
			DurationLabel.TextColor = NSColor.Text;
			// Both the slider and the label return to the allowed duration closest to zero.
			DurationSlider.DoubleValue = Duration.GetClosestDuration(0);
			DurationLabel.StringValue = TimeSpan.FromSeconds(Duration.GetClosestDuration(0)).ToString(@"mm\:ss");
			Sender.ViewShouldRespond (true);
		}

		#region events

		void HandleContinueButton (object sender, EventArgs e)
		{
			StartSurvey ();
			// StartSurvey runs first so the current survey is listened to. The cast drops any
			// fraction of a second, so 90.7 starts at 90.
			CurrentEvent.LatestSurvey.Continue (DurationSlider.DoubleValue);
			this.Countdown = new Countdown((int) DurationSlider.DoubleValue);
			this.Countdown.CountdownChanged += new Countdown.CountdownEventHandler (CountdownMessageReceived);
			this.Countdown.Start ();
		}

		void HandleRepeatButton (object sender, EventArgs e)
		{
			CurrentEvent.LatestSurvey.Repeat (DurationSlider.DoubleValue);
			// Repeat makes a new survey, so the event is reloaded before its id is used to listen
			// and to build the results address, and handed on to the session window, whose
			// StopSurvey stops it.
			CurrentEvent = CurrentEvent.ReloadLatestSurvey ();
			Sender.CurrentEvent = CurrentEvent;
			StartSurvey ();
			this.Countdown = new Countdown((int) DurationSlider.DoubleValue);
			this.Countdown.CountdownChanged += new Countdown.CountdownEventHandler (CountdownMessageReceived);
			this.Countdown.Start ();
			// The results address for the new survey, carrying the auth token and the remote view
			// flag.
			Url = Settings.BaseUrl + "/events/" + CurrentEvent.Token + "/surveys/" + CurrentEvent.LatestSurvey.Id + "/?auth_token=" + Settings.AuthToken + "&remote_view=true";
			MainWebView.MainFrame.LoadRequest (new NSUrlRequest (new NSUrl (Url)));
		}

		void HandleStopButton (object sender, EventArgs e)
		{
			Sender.StopSurvey();
		}

		void HandleSliderAction(object sender, EventArgs e) {
			NSSlider slider = sender as NSSlider;
			// The sender is DurationSlider itself, so the label reads the snapped value. For
			// example, 90 seconds shows "01:30".
			int closestValue = Duration.GetClosestDuration ((int)slider.DoubleValue);
			DurationSlider.DoubleValue = closestValue;
			DurationLabel.StringValue = TimeSpan.FromSeconds (slider.DoubleValue).ToString(@"mm\:ss");
		}

		void SocketVotersCountMessageReceived (object message)
		{
			// The payload is shown as text, exactly as received.
			string payload = PingoRemoteEvent.FromMsg (message).Payload;
			base.BeginInvokeOnMainThread (() => {
				ParticipantsLabel.Hidden = false;
				ParticipantsLabel.StringValue = string.Format("{0}: {1}", I18n.Translate ("Participants"), payload);
			});
		}

		void SocketCountdownMessageReceived (object message)
		{
			// The local countdown is aborted and the label is driven from this value instead. The
			// timer belongs to the main thread, so it is stopped there.
			double remainingTime = Convert.ToDouble (PingoRemoteEvent.FromMsg (message).Payload);
			base.BeginInvokeOnMainThread (() => {
				if (this.Countdown != null) {
					this.Countdown.Abort ();
					this.Countdown = null;
				}
				UpdateDurationLabel (remainingTime);
			});
		}


		void CountdownMessageReceived (object sender, int remaining)
		{
			UpdateDurationLabel (remaining);
		}

		
		/// <summary>
		/// Runs on the main thread. A value of zero or below during a run stops the survey. Below
		/// ten the text turns red and stays red until SurveyStopped resets it. For example, 75
		/// shows "01:15" and moves the slider to 75.
		/// </summary>
		void UpdateDurationLabel (double seconds)
		{
			base.BeginInvokeOnMainThread (() => {
				if(seconds <= 0 && surveyRunning){
					SurveyStopped();
					return ;
				}

				if (seconds > 0 && surveyRunning) {
					if(seconds < 10)
						DurationLabel.TextColor = NSColor.Red;
					DurationLabel.StringValue = TimeSpan.FromSeconds (seconds).ToString (@"mm\:ss");
					DurationSlider.DoubleValue = seconds;
				}
			});
		}

		#endregion
	}
}

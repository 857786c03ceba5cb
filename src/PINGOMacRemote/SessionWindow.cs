/*
 * Runs surveys for one event. The controller lists stored questions, which can be filtered by tag,
 * and quick-start question types, and starts a survey with a chosen duration. The caller sets
 * CurrentEvent and then calls PrepareView, which fills the popups and wires the controls. A start
 * handler posts the survey, reloads the event, locks the controls through ViewShouldRespond(false)
 * and opens a floating results web view. While surveyRunning is true, the same buttons call
 * StopSurvey instead. The two duration sliders share one snapped value.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;
using System.Linq;
using WinRemote;

namespace PINGOMacRemote
{
	    public partial class SessionWindowController : NSWindowController
		{
			/// <summary>
			/// Must be set before PrepareView, which reads its Token; it is replaced by the
			/// reloaded event after each start.
			/// </summary>
			public Event CurrentEvent { set; get; }
			private Question[] Questions;
			/// <summary>
			/// The questions listed in QuestionSelectionPopup after the placeholder: either all of
			/// Questions or those of the chosen tag.
			/// </summary>
			private Question[] ShownQuestions;
			private string[] Tags;
			/// <summary>
			/// Results window of the most recently started survey; StopSurvey reaches its countdown
			/// through it.
			/// </summary>
			WebViewWindowController WebView { get; set; }

            /// <summary>
            /// Written only by ViewShouldRespond; while true, the start buttons stop the survey and
            /// tab switching is blocked.
            /// </summary>
            bool surveyRunning = false;

	    	public SessionWindowController (IntPtr handle) : base (handle)
	    	{
			        Initialize ();
		    }

		    [Export("initWithCoder:")]
		    public SessionWindowController (NSCoder coder) : base (coder)
		    {
			        Initialize ();
		    }

	    	public SessionWindowController () : base ("SessionWindow")
	    	{
			        Initialize ();
		    }

		    void Initialize ()
		    {
			// Questions and Tags are captured once; the questions popup shows them or those of
			// the chosen tag, offset by its placeholder entry.
			Questions = Settings.AllQuestionList.ToArray ();
			Tags = ExtractTags(Questions);
		    }

#region events and buttons
        /// <summary>
        /// Opens a floating results page for the latest survey, built as
        /// BaseUrl/events/{token}/surveys/{id}/?auth_token=...&amp;remote_view=true, with a
        /// countdown of the given seconds.
        /// </summary>
        void ShowResults(int duration) {
            WebView = new WebViewWindowController();
            WebView.CurrentEvent = CurrentEvent;
            WebView.Sender = this;
            WebView.Countdown = new Countdown(duration);
            WebView.Url = Settings.BaseUrl
                    + "/events/" 
                    + CurrentEvent.Token 
                    + "/surveys/" 
                    + CurrentEvent.LatestSurvey.Id
                    + "/?auth_token="
                    + Settings.AuthToken
                    + "&remote_view=true";

            WebView.Window.Level = NSWindowLevel.Floating;
            WebView.Window.MakeKeyAndOrderFront(this);
        }

        /// <summary>
        /// Reached from the start handlers only while surveyRunning is true. That flag is set just
        /// before ShowResults assigns WebView, so WebView is present by then.
        /// </summary>
        public void StopSurvey() {
            CurrentEvent.LatestSurvey.Stop();
            ViewShouldRespond(true);

            // The countdown is aborted and then dropped, so a later stop does not abort it again.
            if(WebView.Countdown != null) {
                WebView.Countdown.Abort();
                WebView.Countdown = null;
            }

            WebView.SurveyStopped();
        }

        	void QuickStartStartHandler(object sender, EventArgs e) {
            if(!surveyRunning) {
                //fetch necessary values
                var type = Startsettings.TypeList.ToArray()[QuestionTypesPopup.IndexOfSelectedItem];
                // The slider value is truncated to whole seconds; the type popup index above
                // matches TypeList because PopulateQuestionTypesPopup adds one name per type in
                // list order.
                int duration = (int)QuickStartSlider.DoubleValue;
                // Even when the choice popup is hidden it still holds its single item, so index 0
                // picks that option.
                var option = type.options.ToArray ()[QuestionChoicePopup.IndexOfSelectedItem];

                //post survey to pingo
                Survey.PostSurvey (CurrentEvent.Token, type.type, "" + duration, option.Name);
                // The reload has to come before ShowResults, so LatestSurvey is the survey just
                // posted and its Id goes into the results URL.
                CurrentEvent = CurrentEvent.ReloadLatestSurvey ();

                ViewShouldRespond(false);

                ShowResults(duration);
            } else {
                StopSurvey();
            }
        }

        	void QuestionStartHandler(object sender, EventArgs e) {
            if(!surveyRunning) {
                nint index = QuestionSelectionPopup.IndexOfSelectedItem;

                //popupbutton has a default entry at position 0, ignore this
                if(index == 0) {
                    return;
                }
                // Index 0 is the placeholder, so popup entry n maps to ShownQuestions[n-1].
                var question = ShownQuestions[index-1];

                //fetch duration
                int duration =  (int)DurationSlider.DoubleValue;

                question.StartInEvent (CurrentEvent.Token, "" + duration);
                // As in quick start, reloading first makes the results URL point at the survey
                // just started.
                CurrentEvent = CurrentEvent.ReloadLatestSurvey ();

                ViewShouldRespond(false);

                ShowResults(duration);
            } else {
                StopSurvey();
            }
        }

        	/// <summary>
        	/// Both sliders share this handler, so the sender decides which value is read.
        	/// </summary>
        	void HandleSliderAction (object sender, EventArgs e)
        {
    			var slider = sender as NSSlider;
    			int duration = (int)slider.DoubleValue;

    			//let both sliders stay in sync
    			int fixedDuration = Duration.GetClosestDuration (duration);
    			// Writing the snapped value back also moves the dragged slider, so the label below
    			// shows the snapped value.
    			DurationSlider.DoubleValue = fixedDuration;
    			QuickStartSlider.DoubleValue = fixedDuration;

    			//also update duration label
    			TimeSpan t = TimeSpan.FromSeconds (slider.DoubleValue);
    			// A snapped duration of 90 seconds, for example, shows as 01:30.
    			string answer = t.ToString (@"mm\:ss");
    			DurationLabel.StringValue = answer;
    			QuickStartSliderLabel.StringValue = answer;
    		}

    		void HandleTagSelection (object sender, EventArgs e)
    		{
    			nint selected = TagSelectionPopup.IndexOfSelectedItem;
    			// Entry 0 is the all-tags item added by PrepareView, so entry n maps to Tags[n-1],
    			// the same sorted list that filled the popup.
    			if(selected > 0) {
    				var questions = Question.Find_by_Tag (Tags [selected - 1]);
    				PopulateQuestionsPopup (questions.ToArray());
    			} else {
    				PopulateQuestionsPopup (Questions);
    			}
    		}

    		void HandleQuestionTypeSelection (object sender, EventArgs e)
    		{
    			// The index selects the TypeList entry in the order the names were added; options
    			// are always listed by their English name.
    			int index = (int)QuestionTypesPopup.IndexOfSelectedItem;
    			this.QuestionChoicePopup.RemoveAllItems ();

    			string[] source = (Startsettings.TypeList.ToArray () [index].options.Select (o => o.name_en)).ToArray();
    			// When a type's only option has an empty English name the popup is hidden, but
    			// that item is still added below.
    			QuestionChoicePopup.Hidden = source.Length == 1 && source[0].Equals("");

    			this.QuestionChoicePopup.AddItems ((Startsettings.TypeList.ToArray () [index].options.Select (o => o.name_en)).ToArray());
    		}
#endregion

		    #region further
            /// <summary>
            /// Needs CurrentEvent set first. It fills the tag and question popups with the full
            /// lists, wires the handlers on each call, and takes the slider ranges from
            /// Duration.DurationSeconds.
            /// </summary>
            public void PrepareView() {
			this.TagSelectionPopup.RemoveAllItems ();
			this.TagSelectionPopup.AddItem (I18n.Translate ("AllTags"));
			this.TagSelectionPopup.AddItems (Tags);
			this.PopulateQuestionsPopup (Questions);

            Window.Title = "Session #" + CurrentEvent.Token;

			//wire up events
			TagSelectionPopup.Activated += HandleTagSelection;
			DurationSlider.Activated += HandleSliderAction;
			QuickStartSlider.Activated += HandleSliderAction;
			QuestionTypesPopup.Activated += HandleQuestionTypeSelection;
			StartButton.Activated += QuestionStartHandler;
			QuickStartStartButton.Activated += QuickStartStartHandler;

			PopulateQuestionTypesPopup ();
			// Called directly to fill the choice popup for the type selected after filling,
			// because no activation has happened yet.
			HandleQuestionTypeSelection(null, null);

			DurationSlider.MinValue = Duration.DurationSeconds.Min ();
			DurationSlider.MaxValue = Duration.DurationSeconds.Max ();
			QuickStartSlider.MinValue = Duration.DurationSeconds.Min ();
			QuickStartSlider.MaxValue = Duration.DurationSeconds.Max ();

			//don't allow to switch tabs while session is running
			TabView.ShouldSelectTabViewItem += delegate {
				return !surveyRunning;
			};

			QuickStartTab.Label = I18n.Translate ("QuickStart");
			SelectQuestionTab.Label = I18n.Translate ("ChooseQuestion");
			}

			void PopulateQuestionTypesPopup ()
			{
    			// TypeList is fetched the first time it is needed; later calls reuse it.
    			if(Startsettings.TypeList == null) {
					Startsettings.get ();
				}

				string[] questionTypeNames;
				// A German UI culture shows the German type names and every other culture the
				// English ones; both keep the TypeList order.
				if (System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de") {
    				questionTypeNames = (Startsettings.TypeList.Select (t => t.Name_de)).ToArray ();
				} else {
    				questionTypeNames = (Startsettings.TypeList.Select (t => t.Name_en)).ToArray ();
				}
    			
    			this.QuestionTypesPopup.AddItems (questionTypeNames);
			}

    		void PopulateQuestionsPopup (Question[] list) {
    			// Kept so QuestionStartHandler can map a popup index back to a question; the
    			// placeholder is added next as entry 0.
    			ShownQuestions = list;
    			this.QuestionSelectionPopup.RemoveAllItems ();
    			this.QuestionSelectionPopup.AddItem (I18n.Translate("ChooseQuestion") + "...");

    			string[] allq = list.Select (i => i.ToString ()).ToArray ();
    			// Equal adjacent titles get a counter, so the popup entries differ from one
    			// another.
    			AddCountToDuplicates (allq);

    			this.QuestionSelectionPopup.AddItems (allq);
    		}

            public void ViewShouldRespond(bool value) {
                // true unlocks the controls for a new start and false locks them during a survey;
                // surveyRunning holds the inverse.
                surveyRunning = !value;

                QuestionSelectionPopup.Enabled = value;
                TagSelectionPopup.Enabled = value;
                QuestionChoicePopup.Enabled = value;
                QuestionTypesPopup.Enabled = value;
                DurationSlider.Enabled = value;
                QuickStartSlider.Enabled = value;

                if(surveyRunning) {
                    StartButton.Image = NSImage.ImageNamed (NSImageName.StopProgressTemplate);
                    QuickStartStartButton.Image = NSImage.ImageNamed (NSImageName.StopProgressTemplate);
                } else {
                    StartButton.Image = NSImage.ImageNamed (NSImageName.RightFacingTriangleTemplate);
                    QuickStartStartButton.Image = NSImage.ImageNamed (NSImageName.RightFacingTriangleTemplate);
                }
            }

    		/// <summary>
    		/// Numbers runs of equal adjacent strings in place: [A, A, A, B] becomes [A, A (2), A
    		/// (3), B]. A differing neighbour resets the count to 1.
    		/// </summary>
    		void AddCountToDuplicates (string[] strings)
    		{
    			int count = 1;
    			for (int i = 1; i < strings.Length; i++) {
    				string temp = strings [i-1];
    				if (count > 1) {
    					// The previous entry already carries a four-character suffix such as "
    					// (2)", which is cut off so that only its base text is compared.
    					temp = temp.Remove (temp.Length - 4);
    				}
    				if (temp.Equals (strings [i])) {
    					count++;
    					strings [i] += " (" + count + ")";
    				} else {
    					count = 1;
    				}
    			}
    		}

    		/// <summary>
    		/// Collects each tag once through the set and returns the tags sorted with the default
    		/// string comparer; the tag popup and HandleTagSelection both rely on this order.
    		/// </summary>
    		string[] ExtractTags (Question[] questions)
    		{
    			var tagSet = new HashSet<string> ();

    			foreach (Question q in questions) {

    				foreach (string tag in q.Tags) {
    					tagSet.Add (tag);
    				}
    			}

    			var tagList = tagSet.ToList ();
    			tagList.Sort ();

    			return tagList.ToArray ();
    		}
    		#endregion


    		//strongly typed window accessor
			    public new SessionWindow Window {
			// The cast throws if the loaded window is not a SessionWindow.
			get {
				return (SessionWindow)base.Window;
			}
		}
	}

	public partial class SessionWindow : NSWindow
	{
		public SessionWindow (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public SessionWindow (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}
	}
}

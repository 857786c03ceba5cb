/*
 * Runs the app to check the session list and the Session window's two ways to start a vote: quick
 * start and a prepared question. In the printed state an asterisk marks the selected item of a
 * popup or tab view. The server's latest_survey, read through Api, confirms what the app asked
 * for.
 */
namespace PINGOMacRemote.Tests;

public class SessionJobs
{
	[Fact]
	public void SessionListOpensTheChosenSession ()
	{
		using var run = new AppRun ();
		// OpenButton and a double-click come first with no row chosen; the single SessionWindow
		// line shows that only the later double-click on row 1 opens a session.
		var output = run.Run (run.Preferences + AppRun.Login + "show\nclick OpenButton\ndoubleclick SessionTableView\n"
			+ "choose SessionTableView 1\ndoubleclick SessionTableView\nshow\n");

		Assert.Contains ("SessionTableView: table \"Physics 101 — #10001\" | \"Statistics Tutorial — #10002\"\n", AppRun.Show (output, 0));
		Assert.Single (output.Split ('\n'), line => line == "window shown: SessionWindow");
		Assert.Contains ("window miniaturized: NewSessionWindow", output);
		Assert.Contains ("window: Session #10002 (key)", AppRun.Show (output, 1));
	}

	[Fact]
	public void QuickStartFollowsTheServersTypesAndDurations ()
	{
		using var run = new AppRun ();
		// Popup index 2 is Free text, which hides the choice popup; index 1 is Survey, whose
		// Yes/No options then appear.
		var output = run.Run (run.Preferences + AppRun.Login + AppRun.OpenFirstSession + "show\nchoose QuestionTypesPopup 2\nshow\n"
			+ "choose QuestionTypesPopup 1\nslide QuickStartSlider 50\nshow\nclick QuickStartStartButton\n"
			+ "focus Session\nchoose TabView 1\nshow\n");

		Assert.Contains ("QuestionTypesPopup: popup *\"Single choice\" | \"Survey\" | \"Free text\"", AppRun.Show (output, 0));
		Assert.Contains ("QuestionChoicePopup: popup *\"2\" | \"3\"", AppRun.Show (output, 0));
		Assert.Contains ("QuestionChoicePopup: popup *\"\" [hidden]", AppRun.Show (output, 1));
		var chosen = AppRun.Show (output, 2);
		Assert.Contains ("QuestionChoicePopup: popup *\"Yes/No\" | \"Yes/No/Abstention\"\n", chosen);
		// Sliding to 50 leaves the slider, its label and the duration at 45 seconds, the value the
		// server then records.
		Assert.Contains ("DurationSlider: slider 45 (10..300)", chosen);
		Assert.Contains ("QuickStartSliderLabel: text \"00:45\"", chosen);
		Assert.Contains ("DurationLabel: text \"00:45\"", chosen);
		Assert.Matches ("web view: http://localhost:\\d+/events/10001/surveys/1/\\?auth_token=\\w+&remote_view=true -> 200 Survey 1 running", output);
		var running = AppRun.Show (output, 3);
		// Choosing the second tab while the vote runs leaves the first one selected, and the type
		// popup is disabled.
		Assert.Contains ("TabView: tabs *\"Quick start\" | \"Choose question\"", running);
		Assert.Contains ("QuickStartStartButton: button \"\" image StopProgressTemplate", running);
		Assert.Contains ("QuestionTypesPopup: popup \"Single choice\" | *\"Survey\" | \"Free text\" [disabled]", running);
		var survey = run.Api ("api/events/10001") ["latest_survey"];
		Assert.Equal (("survey", 45, true), ((string)survey ["type"], (int)survey ["duration"], (bool)survey ["running"]));
	}

	[Fact]
	public void GermanLocaleShowsGermanTexts ()
	{
		using var run = new AppRun ();
		// The second argument sets LC_ALL for the app, and this run expects German texts.
		var output = run.Run (run.Preferences + "show\n" + AppRun.Login + AppRun.OpenFirstSession + "show\n", "de_DE.UTF-8");

		Assert.Contains ("LoginButton: button \"Anmelden\"", AppRun.Show (output, 0));
		Assert.Contains ("WebserverUrlLabel: text \"Webserver\"", AppRun.Show (output, 0));
		Assert.Contains ("QuestionTypesPopup: popup *\"Single Choice\" | \"Umfrage\" | \"Freitext\"", AppRun.Show (output, 1));
		Assert.Contains ("TabView: tabs *\"Schnellstart\" | \"Frage wählen\"", AppRun.Show (output, 1));
	}

	[Fact]
	public void PreparedQuestionStartsTheChosenQuestion ()
	{
		using var run = new AppRun ();
		// The first StartButton click comes before any question is chosen; only one Results window
		// is expected, from the second click.
		var output = run.Run (run.Preferences + AppRun.Login + AppRun.OpenFirstSession + "show\nclick StartButton\n"
			+ "choose TagSelectionPopup 1\nchoose QuestionSelectionPopup 2\nshow\nclick StartButton\n");

		var all = AppRun.Show (output, 0);
		Assert.Contains ("TagSelectionPopup: popup *\"All tags\" | \"feedback\" | \"physics\" | \"units\"", all);
		// Two questions with the same text are told apart by a (2) suffix.
		Assert.Contains ("\"Unit of energy?\" | \"Unit of energy? (2)\"", all);
		// Tag 1, feedback, narrows the list to its two questions plus the placeholder.
		Assert.Contains ("QuestionSelectionPopup: popup \"Choose question...\" | \"Was the pace right?\" | *\"What was unclear?\"\n", AppRun.Show (output, 1));
		Assert.Single (output.Split ('\n'), line => line.StartsWith ("window shown: Results"));
		Assert.Equal ("What was unclear?", (string)run.Api ("api/events/10001") ["latest_survey"] ["name"]);
	}

	[Fact]
	public void StartButtonStopsTheRunningVote ()
	{
		using var run = new AppRun ();
		// The second QuickStartStartButton click, on the refocused Session window, stops the vote
		// started by the first click.
		var output = run.Run (run.Preferences + AppRun.Login + AppRun.OpenFirstSession + "slide QuickStartSlider 60\n"
			+ "click QuickStartStartButton\nfocus Session\nclick QuickStartStartButton\nshow\n");

		var stopped = AppRun.Show (output, 0);
		Assert.Contains ("QuickStartStartButton: button \"\" image RightFacingTriangleTemplate", stopped);
		Assert.DoesNotContain ("[disabled]", stopped.Split ("window: Session") [1]);
		Assert.Contains ("StopButton: button \"\" [hidden]", stopped);
		Assert.False ((bool)run.Api ("api/events/10001") ["latest_survey"] ["running"]);
	}
}

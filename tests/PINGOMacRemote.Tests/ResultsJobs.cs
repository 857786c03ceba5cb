/*
 * Follows one quick-start survey through the Results window while votes arrive through the
 * server's API, then resumes, stops and repeats it. Unlike Run, Start keeps the app's input open,
 * so the test sends commands in steps and uses WaitFor to hold until the app has printed enough.
 */
namespace PINGOMacRemote.Tests;

public class ResultsJobs
{
	[Fact]
	public void ResultsWindowFollowsTheVoteAndStopsResumesAndRepeatsIt ()
	{
		using var run = new AppRun ();
		run.Start (run.Preferences + AppRun.Login + AppRun.OpenFirstSession + "choose QuestionTypesPopup 1\nclick QuickStartStartButton\n");
		run.WaitFor ("{\"type\":\"countdown\"");
		run.Api ("api/surveys/1/vote", "option", "yes_no");
		run.Api ("api/surveys/1/vote", "option", "yes_no");
		run.Send ("wait 1\nshow\nwait 10\nshow\n");
		// WaitFor returns once the text appears count times: Split gives one more piece than there
		// are occurrences, so two menu: lines give three pieces.
		run.WaitFor ("menu:", 2);
		var running = AppRun.Show (run.Output, 0);
		Assert.Contains ("ParticipantsLabel: text \"Participants: 2\"\n", running);
		Assert.Matches ("DurationLabel: text \"00:0[5-9]\" \\[red\\]", running);
		var ended = AppRun.Show (run.Output, 1);
		Assert.Contains ("-> 200 Survey 1 stopped, 2 votes", ended);
		Assert.Contains ("ContinueButton: button \"Resume\"\n", ended);
		Assert.Contains ("StopButton: button \"\" [hidden]", ended);
		// No control in the Session window may be disabled once the vote has ended.
		Assert.DoesNotContain ("[disabled]", ended.Split ("window: Session") [1]);

		run.Send ("click ContinueButton\nwait 1.5\nshow\n");
		run.WaitFor ("menu:", 3);
		Assert.Matches ("DurationLabel: text \"00:0[5-9]\" \\[red\\]", AppRun.Show (run.Output, 2));
		var resumed = run.Api ("api/events/10001") ["latest_survey"];
		Assert.Equal ((1, 2, true), ((int)resumed ["id"], (int)resumed ["iteration"], (bool)resumed ["running"]));

		run.Send ("click StopButton\nshow\n");
		run.WaitFor ("menu:", 4);
		Assert.False ((bool)run.Api ("api/events/10001") ["latest_survey"] ["running"]);

		run.Send ("click RepeatButton\n");
		// Passing the current piece count waits for one more countdown than is already printed:
		// with two so far, Split gives three pieces and WaitFor holds until a third countdown
		// appears.
		run.WaitFor ("{\"type\":\"countdown\"", run.Output.Split ("{\"type\":\"countdown\"").Length);
		run.Api ("api/surveys/2/vote", "option", "yes_no");
		run.Send ("wait 1\nshow\nclick StopButton\n");
		run.WaitFor ("menu:", 5);
		Assert.Contains ("ParticipantsLabel: text \"Participants: 1\"\n", AppRun.Show (run.Output, 4));
		Assert.Matches ("/surveys/2/\\?auth_token=\\w+&remote_view=true -> 200 Survey 2 running", run.Finish ());
		var repeated = run.Api ("api/events/10001") ["latest_survey"];
		Assert.Equal ((2, false), ((int)repeated ["id"], (bool)repeated ["running"]));
	}
}

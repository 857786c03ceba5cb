/*
 * Drives the built app through AppRun for the account jobs: logging in, keeping the token between
 * launches, logging out, and saving server addresses in Preferences. Each test gets its own HOME
 * and server process. Anything stored in one Run call is therefore seen by the next Run of the
 * same AppRun, but not by other tests. Show (output, n) cuts out the windows and menu printed by
 * the n-th show command, and most assertions look there.
 */
namespace PINGOMacRemote.Tests;

public class AccountJobs
{
	[Fact]
	public void LoginChecksTheInputThenOpensTheSessionList ()
	{
		using var run = new AppRun ();
		// The first LoginButton click comes with both fields empty and the second with a wrong
		// password; the single alert line checked below means only the wrong password raises one.
		var output = run.Run (run.Preferences + "show\nclick LoginButton\ntype EmailInput lecturer@example.com\n"
			+ "type PasswordInput wrong\nclick LoginButton\nclick SignUpButton\n" + AppRun.Login + "show\n");

		var login = AppRun.Show (output, 0);
		Assert.Contains ("window: Login (key)", login);
		Assert.Contains ("LoginButton: button \"Log in\"", login);
		// The menu items follow the login state: before login LogOutItem is disabled and
		// PreferencesItem enabled, and the last assertion expects the reverse once the session
		// list is shown.
		Assert.Contains ("LogOutItem: disabled\n  PreferencesItem: enabled", login);
		Assert.Single (output.Split ('\n'), line => line.StartsWith ("alert:"));
		Assert.Contains ("alert: Wrong e-mail address or password.", output);
		Assert.Contains ($"open: http://localhost:{run.Port}/users/sign_up", output);
		Assert.Contains ("window closed: Login\nwindow shown: NewSessionWindow", output);
		Assert.Contains ("LogOutItem: enabled\n  PreferencesItem: disabled", AppRun.Show (output, 1));
	}

	[Fact]
	public void LaunchOpensTheSessionListOnlyForAValidTokenOnAReachableServer ()
	{
		using var run = new AppRun ();
		run.Run (run.Preferences + AppRun.Login);

		// A second launch with no commands reaches the session list only because the token from
		// the first Run is still stored under the same HOME.
		var again = run.Run ("");
		Assert.Contains ("window shown: NewSessionWindow", again);
		Assert.DoesNotContain ("window shown: Login", again);

		run.StopServer ();
		var down = run.Run (AppRun.Login);
		Assert.Contains ("window shown: Login", down);
		Assert.Contains ("alert: No connection to the server.", down);

		// A new server process on the same port; the test expects it to refuse the stored token,
		// so the app falls back to the Login window.
		run.StartServer (run.Port);
		var rejected = run.Run ("");
		Assert.Contains ("window shown: Login", rejected);
		Assert.DoesNotContain ("NewSessionWindow", rejected);
	}

	[Fact]
	public void LogOutShowsTheLoginWindowAndForgetsTheToken ()
	{
		using var run = new AppRun ();
		var output = run.Run (run.Preferences + AppRun.Login + "menu LogOutItem\nshow\n");

		var shown = AppRun.Show (output, 0);
		Assert.Contains ("window: Login (key)", shown);
		Assert.DoesNotContain ("NewSessionWindow", shown);
		Assert.Contains ("LogOutItem: disabled\n  PreferencesItem: enabled", shown);
		// A fresh launch without commands stays off the session list, so logging out removed the
		// stored token.
		Assert.DoesNotContain ("NewSessionWindow", run.Run (""));
	}

	[Fact]
	public void PreferencesSaveGoodAddressesOnlyAndKeepThem ()
	{
		using var run = new AppRun ();
		var output = run.Run ("menu PreferencesItem\nshow\ntype WebserverUrlTextField not an address\nwait 3\nshow\n"
			+ "menu PreferencesItem\nshow\ntype WebserverUrlTextField http://localhost:3000\nwait 3\nshow\n"
			+ run.Preferences + AppRun.Login);

		var first = AppRun.Show (output, 0);
		Assert.Contains ("WebserverUrlLabel: text \"Web server\"", first);
		Assert.Contains ("WebserverUrlTextField: text \"\" placeholder \"http://localhost:3000\"", first);
		Assert.Contains ("SocketserverUrlTextField: text \"\" placeholder \"ws://localhost:3000/faye\"", first);
		// A malformed address is kept in the field but marked [red].
		Assert.Contains ("WebserverUrlTextField: text \"not an address\" placeholder \"http://localhost:3000\" [red]", AppRun.Show (output, 1));
		// Both the reopened window and the window after a web address typed without a socket
		// address show an empty web server field; splitting at the Preferences window looks only
		// at that window's fields.
		Assert.Contains ("WebserverUrlTextField: text \"\" placeholder", AppRun.Show (output, 2).Split ("window: Preferences") [1]);
		Assert.Contains ("WebserverUrlTextField: text \"\" placeholder", AppRun.Show (output, 3).Split ("window: Preferences") [1]);
		Assert.Contains ("window shown: NewSessionWindow", output);

		// The next launch still has the token, so the session list opens, and the Preferences
		// fields show the addresses typed by run.Preferences in the earlier process.
		var restart = run.Run ("menu LogOutItem\nmenu PreferencesItem\nshow\n");
		Assert.Contains ("window shown: NewSessionWindow", restart);
		Assert.Contains ($"WebserverUrlTextField: text \"http://localhost:{run.Port}\"", restart);
		Assert.Contains ($"SocketserverUrlTextField: text \"ws://localhost:{run.Port}/faye\"", restart);
	}
}

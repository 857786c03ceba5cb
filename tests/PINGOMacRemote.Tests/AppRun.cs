using System.Diagnostics;
using System.Text;
using Newtonsoft.Json.Linq;

namespace PINGOMacRemote.Tests;

/// <summary>
/// Runs the built app as a user does: commands on standard input, a fresh HOME, and its own server
/// stand-in on a free port, which the app is pointed at through the Preferences window.
/// </summary>
sealed class AppRun : IDisposable
{
	static readonly string Root = FindRoot (AppContext.BaseDirectory);
	static readonly HttpClient Http = new HttpClient ();
	readonly string home = Directory.CreateTempSubdirectory ("pingo-home").FullName;
	readonly StringBuilder output = new StringBuilder ();
	Process server, app;

	public int Port { get; private set; }

	public const string Login = "type EmailInput lecturer@example.com\ntype PasswordInput secret\nclick LoginButton\n";
	public const string OpenFirstSession = "choose SessionTableView 0\nclick OpenButton\n";

	public string Preferences => $"menu PreferencesItem\ntype WebserverUrlTextField http://localhost:{Port}\n"
		+ $"type SocketserverUrlTextField ws://localhost:{Port}/faye\nwait 3\nfocus Login\n";

	public AppRun () { StartServer (0); }

	static string FindRoot (string dir) => File.Exists (Path.Combine (dir, "PINGOMacRemote.slnx")) ? dir : FindRoot (Path.GetDirectoryName (dir.TrimEnd ('/')));

	public void StartServer (int port)
	{
		var start = new ProcessStartInfo ("node", Path.Combine (Root, "stubs/server/server.js")) { RedirectStandardOutput = true };
		start.Environment ["PORT"] = port.ToString ();
		server = Process.Start (start);
		Port = int.Parse (server.StandardOutput.ReadLine ().Split (' ').Last ());
	}

	public void StopServer ()
	{
		server.Kill ();
		server.WaitForExit ();
	}

	public void Start (string commands, string language = "en_US.UTF-8")
	{
		lock (output)
			output.Clear ();
		var start = new ProcessStartInfo ("dotnet", Path.Combine (AppContext.BaseDirectory, "PINGOMacRemote.dll")) {
			RedirectStandardInput = true, RedirectStandardOutput = true
		};
		start.Environment ["HOME"] = home;
		start.Environment ["LC_ALL"] = language;
		start.Environment ["PATH"] = Path.Combine (Root, "stubs/bin") + ":" + start.Environment ["PATH"];
		start.Environment.Remove ("XDG_CONFIG_HOME");
		app = Process.Start (start);
		app.OutputDataReceived += (_, line) => { lock (output) output.AppendLine (line.Data); };
		app.BeginOutputReadLine ();
		Send (commands);
	}

	public void Send (string commands)
	{
		app.StandardInput.Write (commands);
		app.StandardInput.Flush ();
	}

	public string Output { get { lock (output) return output.ToString (); } }

	/// <summary>Waits until the app has printed text count times.</summary>
	public void WaitFor (string text, int count = 1)
	{
		var watch = Stopwatch.StartNew ();
		while (Output.Split (text).Length <= count && watch.Elapsed < TimeSpan.FromSeconds (30))
			Thread.Sleep (100);
	}

	/// <summary>Ends the input, so the app quits, and gives all it printed.</summary>
	public string Finish ()
	{
		app.StandardInput.Close ();
		if (!app.WaitForExit (60000))
			app.Kill (true);
		app.WaitForExit ();
		return Output;
	}

	public string Run (string commands, string language = "en_US.UTF-8")
	{
		Start (commands, language);
		return Finish ();
	}

	/// <summary>What the n-th show command (from 0) printed: the windows, then the menu.</summary>
	public static string Show (string output, int n)
	{
		var parts = output.Split ("\nmenu:\n");
		var menu = parts [n + 1].Split ('\n').TakeWhile (line => line.StartsWith ("  "));
		return parts [n].Substring (Math.Max (0, parts [n].IndexOf ("window: "))) + "\nmenu:\n" + string.Join ("\n", menu);
	}

	/// <summary>Asks the server itself, as the lecturer's other device or a participant would.</summary>
	public JToken Api (string path, params string[] form)
	{
		var login = Post ("api/login", "email", "lecturer@example.com", "password", "secret");
		var url = $"http://localhost:{Port}/{path}?auth_token={login ["auth_token"]}";
		return form.Length == 0 ? JToken.Parse (Http.GetStringAsync (url).Result) : Post (path, form);
	}

	JToken Post (string path, params string[] form)
	{
		var fields = form.Chunk (2).Select (pair => new KeyValuePair<string, string> (pair [0], pair [1]));
		var response = Http.PostAsync ($"http://localhost:{Port}/{path}", new FormUrlEncodedContent (fields)).Result;
		return JToken.Parse (response.Content.ReadAsStringAsync ().Result);
	}

	public void Dispose ()
	{
		if (app != null && !app.HasExited)
			app.Kill (true);
		if (!server.HasExited)
			StopServer ();
		Directory.Delete (home, true);
	}
}

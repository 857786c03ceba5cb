/*
 * Calls the app's classes directly, without starting the app, to check message parsing, duration
 * snapping, type options, translations, stored settings and the result of a failed login. Several
 * tests set static members or a process-wide environment variable, and these stay set for later
 * code in the same test process.
 */
using Newtonsoft.Json.Linq;
using WinRemote;

namespace PINGOMacRemote.Tests;

public class Rules
{
	[Fact]
	public void SocketMessagesAreReadAsTheServerSendsThem ()
	{
		// Numeric payloads come back as strings, so 9 reads as "9", while iteration stays an int.
		var countdown = PingoRemoteEvent.FromMsg ("{\"type\":\"countdown\",\"payload\":9,\"iteration\":2}");
		Assert.Equal (("countdown", "9", 2), (countdown.Type, countdown.Payload, countdown.Iteration));
		Assert.Equal ("3", PingoRemoteEvent.FromMsg ("{\"type\":\"voters\",\"payload\":3,\"iteration\":1}").Payload);

		// A message with only a channel serializes to that one field.
		Assert.Equal ("{\"channel\":\"/s/1\"}", new JuggernautMessage { Channel = "/s/1" }.ToJsonString ());
		var message = JuggernautMessage.Deserialize (new JuggernautMessage {
			Channel = "/v/1", Type = "event", Data = new PingoRemoteEvent { Type = "voters", Payload = "4" }
		}.ToJsonString ());
		Assert.Equal (("/v/1", "event", "voters", "4"), (message.Channel, message.Type, message.Data.Type, message.Data.Payload));
	}

	[Fact]
	public void DurationsSnapToTheNearestChoiceAndReadAsMinutes ()
	{
		Startsettings.DURATION_CHOICES = Duration.toList (new JArray (10, 20, 30, 60));
		Duration.DurationSeconds = null;
		// With choices 10, 20, 30 and 60, 14 snaps to 10, the tie at 25 goes to the lower 20, 0
		// rises to the smallest choice and 500 falls to the largest.
		Assert.Equal (new [] { 10, 20, 10, 60 }, new [] { 14, 25, 0, 500 }.Select (Duration.GetClosestDuration));
		// Under a minute reads as seconds; from 60 on it reads as minutes and two-digit seconds,
		// so 125 gives 2:05 min.
		Assert.Equal (new [] { "45s", "1:00 min", "2:05 min" }, new [] { 45, 60, 125 }.Select (Duration.ConvertSeconds));
	}

	[Fact]
	public void TypeOptionsTakeLocalizedNamesOnlyWhenTheServerGivesThem ()
	{
		// Empty localized names fall back to the raw name in both languages.
		var raw = TypeOption.ToList (new JArray ("2", "3"), new JArray (""), new JArray (""));
		Assert.Equal (new [] { "3", "3", "3" }, new [] { raw [1].Name, raw [1].name_de, raw [1].name_en });
		var named = TypeOption.ToList (new JArray ("yes_no"), new JArray ("Ja/Nein"), new JArray ("Yes/No"));
		Assert.Equal (new [] { "yes_no", "Ja/Nein", "Yes/No" }, new [] { named [0].Name, named [0].name_de, named [0].name_en });
	}

	[Fact]
	public void EveryTextIsTranslatedInBothLanguages ()
	{
		var keys = new [] { "AllTags", "ChooseQuestion", "InvalidData", "Login", "Mail", "NoConnectionError", "OpenSession",
			"Participants", "Password", "Preferences", "QuickStart", "Repeat", "Results", "Resume", "SignUp",
			"SocketserverInfo", "SocketserverUrl", "WebserverInfo", "WebserverUrl" };
		foreach (var language in new [] { "de", "fr" }) {
			I18n.UserLocale = language;
			// The "?" fallback comes back only for a key without a translation, so each key must
			// exist in both de and fr.
			Assert.All (keys, key => Assert.NotEqual ("?", I18n.Translate (key, "?")));
		}
		Assert.Equal ("Log in", I18n.Translate ("Login"));
		// With no fallback given, an unknown key comes back as itself.
		Assert.Equal ("Missing", I18n.Translate ("Missing"));
	}

	[Fact]
	public void StorageKeepsTheTokenAndAddressesAsGiven ()
	{
		// Points storage at a new empty directory, so nothing stored earlier is found.
		Environment.SetEnvironmentVariable ("XDG_CONFIG_HOME", Directory.CreateTempSubdirectory ("pingo-config").FullName);
		Assert.Null (DBController.RetrieveAuthToken ());
		Assert.Equal (("", ""), (DBController.RetrieveBaseUrl (), DBController.RetrieveBaseSocketUrl ()));

		DBController.StoreAuthToken ("it's");
		// Quotes and SQL-like text must come back unchanged.
		DBController.StoreUrls ("http://a'; DROP TABLE settings; --", "ws://b");
		Assert.Equal (("it's", "http://a'; DROP TABLE settings; --", "ws://b"),
			(DBController.RetrieveAuthToken (), DBController.RetrieveBaseUrl (), DBController.RetrieveBaseSocketUrl ()));
		// Storing null clears the token.
		DBController.StoreAuthToken (null);
		Assert.Null (DBController.RetrieveAuthToken ());
	}

	[Fact]
	public void LoginCountsAnyAnswerButARefusalAsAConnectionIssue ()
	{
		using var run = new AppRun ();
		// Points the static BaseUrl at a path below the test server; the test expects the answer
		// from there, which is not a refusal, to count as connection_issue.
		Settings.BaseUrl = "http://localhost:" + run.Port + "/elsewhere";
		Assert.Equal ("connection_issue", User.Authenticate ("lecturer@example.com", "secret"));
	}
}

/*
 * Starts the Mac client and drives its window flow: launch checks reachability and a stored token,
 * then shows either the login window or the main session window. The Log Out and Preferences menu
 * items are switched on and off so that Preferences is available only while logged out and Log Out
 * only while the main window is up. I18n supplies translated strings, reading a language's resx
 * file the first time that language is needed.
 */
using Foundation;
using AppKit;
using System.Collections.Generic;
using WinRemote;
using System.IO;
using System.Globalization;

namespace PINGOMacRemote
{
  [Register("AppDelegate")]
  public class AppDelegate : NSApplicationDelegate
  {
	  NewSessionWindowController windowController;
	  LoginWindowController loginWindowController;
	  PreferencesController preferencesWindowController;

	  [Outlet]
	  NSMenuItem AboutItem { get; set; }

	  [Outlet]
	  NSMenuItem LogOutItem { get; set; }

	  [Outlet]
	  NSMenuItem PreferencesItem { get; set; }

	  public AppDelegate()
	  {
		  // Created up front because both the unreachable path and the invalid-token path show
		  // this window.
		  loginWindowController = new LoginWindowController();
	  }

	  public override void DidFinishLaunching(Foundation.NSNotification notification)
	  {
		  // Keeps only the two-letter code, so a culture such as de-AT becomes "de", which matches
		  // a key in the I18n file table.
		  I18n.UserLocale = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;

		  LogOutItem.Enabled = false;
		  PreferencesItem.Enabled = true;
		  UrlSettings.SetUrls();
		  // When the server can't be reached, the stored token is not checked at all and the login
		  // window is shown.
		  if (Reachability.IsPingoReachable()) {
			  CheckAuthentication();
		  } else {
			  loginWindowController.Window.MakeKeyAndOrderFront(this);
		  }
		  // Log Out is only enabled after LoadMainWindow, so windowController is set by the time
		  // this handler can run.
		  LogOutItem.Activated += (sender, e) => {
			  User.Logout();
			  windowController.Window.OrderOut(this);
			  loginWindowController.Window.MakeKeyAndOrderFront(this);
			  LogOutItem.Enabled = false;
			  PreferencesItem.Enabled = true;
		  };

		  PreferencesItem.Activated += (sender, e) => {
			  // A new controller is built on every click rather than reusing the previous one.
			  preferencesWindowController = new PreferencesController();
			  preferencesWindowController.Window.MakeKeyAndOrderFront(this);
		  };

	  }

	  public override void WillTerminate(Foundation.NSNotification notification)
	  {
	  }

	  /// <summary>
	  /// Builds a fresh session window and flips the menu state to logged in.
	  /// </summary>
	  public void LoadMainWindow()
	  {
		  windowController = new NewSessionWindowController();
		  windowController.Window.MakeKeyAndOrderFront(this);
		  LogOutItem.Enabled = true;
		  PreferencesItem.Enabled = false;
	  }

	  private void CheckAuthentication()
	  {
		  // Try to load authToke from local storage
		  string token = DBController.RetrieveAuthToken();
		  // A missing token and one that User.IsTokenValid rejects both lead to the login window.
		  if (token == null || false == User.IsTokenValid(token)) {
			  loginWindowController.Window.MakeKeyAndOrderFront(this);
			  return;
		  }

		  // The token is stored in Settings before BuildLists and the main window are created.
		  Settings.AuthToken = token;
		  Settings.BuildLists();

		  LoadMainWindow();
	  }

	  /// <summary>
	  /// Each outlet is disposed and set to null, so a second call skips them.
	  /// </summary>
	  void ReleaseDesignerOutlets()
	  {
		  if (AboutItem != null) {
			  AboutItem.Dispose();
			  AboutItem = null;
		  }

		  if (LogOutItem != null) {
			  LogOutItem.Dispose();
			  LogOutItem = null;
		  }

		  if (PreferencesItem != null) {
			  PreferencesItem.Dispose();
			  PreferencesItem = null;
		  }
	  }
  }

	/// <summary>
	/// Static string lookup keyed by UserLocale, with languages loaded lazily into a shared cache.
	/// </summary>
	public class I18n
	{

		public static string UserLocale { get; set; }

		/// <summary>
		/// Filled by LoadDotNetStrings with one key-to-text table per language code.
		/// </summary>
		static Dictionary<string, Dictionary<string, string>> locales = new Dictionary<string, Dictionary<string, string>>();
		/// <summary>
		/// Only "de" and "en" are known; any other locale falls back to "en".
		/// </summary>
		static Dictionary<string, string> files = new Dictionary<string, string>()
	  {
		{"de", "Locales/translate_de.resx"},
		{"en", "Locales/translate.resx"}
	  };


		/// <summary>
		/// Takes each data node's name attribute as the key and the text of its second child node
		/// as the value; Dictionary.Add throws if a name repeats.
		/// </summary>
		static void LoadDotNetStrings(string file, string lang)
		{
			var keyValues = new Dictionary<string, string>();
			var document = new System.Xml.XmlDocument();
			document.Load(Path.Combine(NSBundle.MainBundle.ResourcePath, file));
			foreach (System.Xml.XmlNode node in document.SelectNodes("//data")) {
				var key = node.Attributes["name"].Value;
				var keyValue = node.ChildNodes[1].InnerText;
				keyValues.Add(key, keyValue);
			}
			locales.Add(lang, keyValues);
		}



		public static string Translate(string key, string fallback = null)
		{
			if (fallback == null)
				fallback = key;
			// Overwrites UserLocale, so a locale such as "fr" is set to "en" for later calls as
			// well.
			if (UserLocale == null || !files.ContainsKey(UserLocale))
				UserLocale = "en";
			if (!locales.ContainsKey(UserLocale)) {
				LoadDotNetStrings(files[UserLocale], UserLocale);
			}
			string translated;
			locales[UserLocale].TryGetValue(key, out translated);
			// A key missing from the table returns the fallback, or the key itself when no
			// fallback was given.
			return translated == null ? fallback : translated;
		}

	}

}

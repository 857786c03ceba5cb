/*
 * Shows the login window: the controller sets localized captions and the logo, and on login sends
 * the entered email and password to User.Authenticate. A reply of "invalid" or "connection_issue"
 * shows an informational alert and keeps the window open. Any other reply is taken as the auth
 * token: it is stored in the database and in Settings, the window closes, and the app delegate
 * loads the main window. The sign-up button opens Settings.SignUpUrl through the system open
 * command.
 */
using System;
using System.Diagnostics;
using AppKit;
using Foundation;
using WinRemote;

namespace PINGOMacRemote
{
    public partial class LoginWindowController : NSWindowController
    { 
        public LoginWindowController (IntPtr handle) : base(handle)
        {
            Initialize ();
        }

        [Export("initWithCoder:")]
        public LoginWindowController (NSCoder coder) : base(coder)
        {
            Initialize ();
        }

        public LoginWindowController () : base ("LoginWindow")
        {
            Initialize ();
        }

        void Initialize ()
        {
        }

        public override void WindowDidLoad ()
        {
            base.WindowDidLoad ();
            StyleWindow();
            LoginButton.Activated += LogInButtonClicked;
            SignUpButton.Activated += delegate {
                // Runs the open executable directly with the URL as its argument, and macOS passes
                // the link to its default handler.
                var psi = new ProcessStartInfo ("open", Settings.SignUpUrl) { UseShellExecute = false };
                Process.Start (psi);
            };

            SignUpButton.Title = I18n.Translate ("SignUp");
            // These label fields only show translated captions; the values the user types are read
            // from EmailInput and PasswordInput.
            EmailTextField.StringValue = I18n.Translate ("Mail");
            PasswordTextField.StringValue = I18n.Translate ("Password");
            LoginButton.Title = I18n.Translate ("Login");
        }

        #region event handling
        void LogInButtonClicked(object sender, EventArgs e) {
            string email = EmailInput.StringValue;
            string password = PasswordInput.StringValue;
            var appDelegate = NSApplication.SharedApplication.Delegate as AppDelegate;

            // If either field is empty the click does nothing, and no alert is shown.
            if(!"".Equals(email) && !"".Equals(password)) {
                string result = User.Authenticate(email, password);

                if(result.Equals("invalid")) {
                    var alert = new NSAlert(){
                        AlertStyle = NSAlertStyle.Informational,
                        MessageText = I18n.Translate("InvalidData"),
                    };
                    alert.RunModal();
                } else if(result.Equals("connection_issue")) {
                    var alert = new NSAlert(){
                        AlertStyle = NSAlertStyle.Informational,
                        MessageText = I18n.Translate("NoConnectionError"),
                    };
                    alert.RunModal();
                } else {
                    // Settings.AuthToken is assigned before BuildLists and LoadMainWindow run, so
                    // code that reads it during those calls sees the new token.
                    DBController.StoreAuthToken(result);
                    Settings.AuthToken = result;

                    Window.PerformClose(appDelegate);

                    WinRemote.Settings.BuildLists();

                    appDelegate.LoadMainWindow();
                }
            }
        }
        #endregion /* event handling*/

        #region further
        void StyleWindow() {
            // The logo is loaded from the Assets folder inside the app bundle's resources, not
            // from the working directory.
            var path = System.IO.Path.Combine(NSBundle.MainBundle.ResourcePath, "Assets/logo_mit_text.png");
            LogoImage.Image = new NSImage (path);
            Window.Title = "Login";
            Window.BackgroundColor = NSColor.White;
        }
        #endregion /* further*/

        //strongly typed window accessor
        public new LoginWindow Window {
            get {
                return (LoginWindow)base.Window;
            }
        }
    }

    public partial class LoginWindow : NSWindow
    {
        public LoginWindow (IntPtr handle) : base (handle)
        {
            Initialize ();
        }

        [Export ("initWithCoder:")]
        public LoginWindow (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

        void Initialize ()
        {
        }
    }
}

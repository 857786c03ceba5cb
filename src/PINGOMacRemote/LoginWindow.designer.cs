// WARNING
//
// This file has been generated automatically by Visual Studio to store outlets and
// actions made in the UI designer. If it is removed, they will be lost.
// Manual changes to this file may not be handled correctly.
//
using Foundation;
using System.CodeDom.Compiler;

namespace PINGOMacRemote
{
	[Register ("LoginWindowController")]
	partial class LoginWindowController
	{
		[Outlet]
		AppKit.NSTextField EmailInput { get; set; }

		[Outlet]
		AppKit.NSTextField EmailTextField { get; set; }

		[Outlet]
		AppKit.NSButton LoginButton { get; set; }

		[Outlet]
		AppKit.NSImageView LogoImage { get; set; }

		[Outlet]
		AppKit.NSSecureTextField PasswordInput { get; set; }

		[Outlet]
		AppKit.NSTextField PasswordTextField { get; set; }

		[Outlet]
		AppKit.NSButton SignUpButton { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (PasswordTextField != null) {
				PasswordTextField.Dispose ();
				PasswordTextField = null;
			}

			if (EmailTextField != null) {
				EmailTextField.Dispose ();
				EmailTextField = null;
			}

			if (EmailInput != null) {
				EmailInput.Dispose ();
				EmailInput = null;
			}

			if (LoginButton != null) {
				LoginButton.Dispose ();
				LoginButton = null;
			}

			if (LogoImage != null) {
				LogoImage.Dispose ();
				LogoImage = null;
			}

			if (PasswordInput != null) {
				PasswordInput.Dispose ();
				PasswordInput = null;
			}

			if (SignUpButton != null) {
				SignUpButton.Dispose ();
				SignUpButton = null;
			}
		}
	}

	[Register ("LoginWindow")]
	partial class LoginWindow
	{
		void ReleaseDesignerOutlets ()
		{
		}
	}
}

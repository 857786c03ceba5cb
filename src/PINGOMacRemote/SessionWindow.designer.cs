// WARNING
//
// This file has been generated automatically by Visual Studio to store outlets and
// actions made in the UI designer. If it is removed, they will be lost.
// Manual changes to this file may not be handled correctly.
using Foundation;
using System.CodeDom.Compiler;

namespace PINGOMacRemote
{
	[Register ("SessionWindowController")]
	partial class SessionWindowController
	{
		[Outlet]
		AppKit.NSTextField DurationLabel { get; set; }

		[Outlet]
		AppKit.NSSlider DurationSlider { get; set; }

		[Outlet]
		AppKit.NSPopUpButton QuestionChoicePopup { get; set; }

		[Outlet]
		AppKit.NSPopUpButton QuestionSelectionPopup { get; set; }

		[Outlet]
		AppKit.NSPopUpButton QuestionTypesPopup { get; set; }

		[Outlet]
		AppKit.NSTextField QuestionVoterLabel { get; set; }

		[Outlet]
		AppKit.NSTextField QuickStartLabel { get; set; }

		[Outlet]
		AppKit.NSSlider QuickStartSlider { get; set; }

		[Outlet]
		AppKit.NSTextField QuickStartSliderLabel { get; set; }

		[Outlet]
		AppKit.NSButton QuickStartStartButton { get; set; }

		[Outlet]
		AppKit.NSTabViewItem QuickStartTab { get; set; }

		[Outlet]
		AppKit.NSTabViewItem SelectQuestionTab { get; set; }


		[Outlet]
		AppKit.NSButton StartButton { get; set; }

		[Outlet]
		AppKit.NSTabView TabView { get; set; }

		[Outlet]
		AppKit.NSPopUpButton TagSelectionPopup { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (QuickStartTab != null) {
				QuickStartTab.Dispose ();
				QuickStartTab = null;
			}

			if (SelectQuestionTab != null) {
				SelectQuestionTab.Dispose ();
				SelectQuestionTab = null;
			}

			if (DurationLabel != null) {
				DurationLabel.Dispose ();
				DurationLabel = null;
			}

			if (DurationSlider != null) {
				DurationSlider.Dispose ();
				DurationSlider = null;
			}

			if (QuestionChoicePopup != null) {
				QuestionChoicePopup.Dispose ();
				QuestionChoicePopup = null;
			}

			if (QuestionSelectionPopup != null) {
				QuestionSelectionPopup.Dispose ();
				QuestionSelectionPopup = null;
			}

			if (QuestionTypesPopup != null) {
				QuestionTypesPopup.Dispose ();
				QuestionTypesPopup = null;
			}

			if (QuestionVoterLabel != null) {
				QuestionVoterLabel.Dispose ();
				QuestionVoterLabel = null;
			}

			if (QuickStartLabel != null) {
				QuickStartLabel.Dispose ();
				QuickStartLabel = null;
			}

			if (QuickStartSlider != null) {
				QuickStartSlider.Dispose ();
				QuickStartSlider = null;
			}

			if (QuickStartSliderLabel != null) {
				QuickStartSliderLabel.Dispose ();
				QuickStartSliderLabel = null;
			}

			if (QuickStartStartButton != null) {
				QuickStartStartButton.Dispose ();
				QuickStartStartButton = null;
			}

			if (StartButton != null) {
				StartButton.Dispose ();
				StartButton = null;
			}

			if (TabView != null) {
				TabView.Dispose ();
				TabView = null;
			}

			if (TagSelectionPopup != null) {
				TagSelectionPopup.Dispose ();
				TagSelectionPopup = null;
			}
		}
	}

	[Register ("SessionWindow")]
	partial class SessionWindow
	{
		void ReleaseDesignerOutlets ()
		{
		}
	}
}

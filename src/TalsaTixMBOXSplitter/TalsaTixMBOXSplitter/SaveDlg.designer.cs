using Foundation;

namespace MsgViewer
{
	[Register("SaveDlg")]
	partial class SaveDlg
	{
		[Outlet]
		AppKit.NSButton Check1Button { get; set; }

		[Outlet]
		AppKit.NSTextField Check1TextField { get; set; }

		[Outlet]
		AppKit.NSButton Check2Button { get; set; }

		[Outlet]
		AppKit.NSTextField Check2TextField { get; set; }

		[Outlet]
		AppKit.NSButton Check3Button { get; set; }

		[Outlet]
		AppKit.NSDatePicker Check3EDPicker { get; set; }

		[Outlet]
		AppKit.NSDatePicker Check3SDPicker { get; set; }

		[Outlet]
		AppKit.NSTextField Check3TextField { get; set; }

		[Outlet]
		AppKit.NSButton Check4Button { get; set; }

		[Outlet]
		AppKit.NSTextField Check4SizeText { get; set; }

		[Outlet]
		AppKit.NSPopUpButton Check4SizeTypePopUp { get; set; }

		[Outlet]
		AppKit.NSButton Check5Button { get; set; }

		[Outlet]
		AppKit.NSButton Check61Button { get; set; }

		[Outlet]
		AppKit.NSButton Check621Button { get; set; }

		[Outlet]
		AppKit.NSButton Check622Button { get; set; }

		[Outlet]
		AppKit.NSButton Check623Button { get; set; }

		[Outlet]
		AppKit.NSButton Check624Button { get; set; }

		[Outlet]
		AppKit.NSButton Check62Button { get; set; }

		[Outlet]
		AppKit.NSButton Check63Button { get; set; }

		[Outlet]
		AppKit.NSTextField Check63SizeAtt1Text { get; set; }

		[Outlet]
		AppKit.NSTextField Check63SizeAtt2Text { get; set; }

		[Outlet]
		AppKit.NSPopUpButton Check63SizeTypeAtt1PopUp { get; set; }

		[Outlet]
		AppKit.NSPopUpButton Check63SizeTypeAtt2PopUp { get; set; }

		[Outlet]
		AppKit.NSButton Check6Button { get; set; }

		[Outlet]
		AppKit.NSTextField ExtStrText { get; set; }

		[Outlet]
		AppKit.NSTextField SavingDestPathText { get; set; }

		[Action("BrowseClick:")]
		partial void BrowseClick(Foundation.NSObject sender);

		[Action("CancelButtonClick:")]
		partial void CancelButtonClick(Foundation.NSObject sender);

		[Action("SaveButtonClick:")]
		partial void SaveButtonClick(Foundation.NSObject sender);

		void ReleaseDesignerOutlets()
		{
			if (Check1Button != null)
			{
				Check1Button.Dispose();
				Check1Button = null;
			}

			if (Check1TextField != null)
			{
				Check1TextField.Dispose();
				Check1TextField = null;
			}

			if (Check2Button != null)
			{
				Check2Button.Dispose();
				Check2Button = null;
			}

			if (Check2TextField != null)
			{
				Check2TextField.Dispose();
				Check2TextField = null;
			}

			if (Check3Button != null)
			{
				Check3Button.Dispose();
				Check3Button = null;
			}

			if (Check3EDPicker != null)
			{
				Check3EDPicker.Dispose();
				Check3EDPicker = null;
			}

			if (Check3SDPicker != null)
			{
				Check3SDPicker.Dispose();
				Check3SDPicker = null;
			}

			if (Check3TextField != null)
			{
				Check3TextField.Dispose();
				Check3TextField = null;
			}

			if (Check4Button != null)
			{
				Check4Button.Dispose();
				Check4Button = null;
			}

			if (Check4SizeText != null)
			{
				Check4SizeText.Dispose();
				Check4SizeText = null;
			}

			if (Check4SizeTypePopUp != null)
			{
				Check4SizeTypePopUp.Dispose();
				Check4SizeTypePopUp = null;
			}

			if (Check5Button != null)
			{
				Check5Button.Dispose();
				Check5Button = null;
			}

			if (Check61Button != null)
			{
				Check61Button.Dispose();
				Check61Button = null;
			}

			if (Check621Button != null)
			{
				Check621Button.Dispose();
				Check621Button = null;
			}

			if (Check622Button != null)
			{
				Check622Button.Dispose();
				Check622Button = null;
			}

			if (Check623Button != null)
			{
				Check623Button.Dispose();
				Check623Button = null;
			}

			if (Check624Button != null)
			{
				Check624Button.Dispose();
				Check624Button = null;
			}

			if (Check62Button != null)
			{
				Check62Button.Dispose();
				Check62Button = null;
			}

			if (Check63Button != null)
			{
				Check63Button.Dispose();
				Check63Button = null;
			}

			if (Check63SizeAtt1Text != null)
			{
				Check63SizeAtt1Text.Dispose();
				Check63SizeAtt1Text = null;
			}

			if (Check63SizeAtt2Text != null)
			{
				Check63SizeAtt2Text.Dispose();
				Check63SizeAtt2Text = null;
			}

			if (Check63SizeTypeAtt1PopUp != null)
			{
				Check63SizeTypeAtt1PopUp.Dispose();
				Check63SizeTypeAtt1PopUp = null;
			}

			if (Check63SizeTypeAtt2PopUp != null)
			{
				Check63SizeTypeAtt2PopUp.Dispose();
				Check63SizeTypeAtt2PopUp = null;
			}

			if (Check6Button != null)
			{
				Check6Button.Dispose();
				Check6Button = null;
			}

			if (ExtStrText != null)
			{
				ExtStrText.Dispose();
				ExtStrText = null;
			}

			if (SavingDestPathText != null)
			{
				SavingDestPathText.Dispose();
				SavingDestPathText = null;
			}
		}
	}
}

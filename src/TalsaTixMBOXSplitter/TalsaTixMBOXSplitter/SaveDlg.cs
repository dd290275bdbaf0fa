/*
 * Backs a save-options dialog. The user picks a destination folder and sets checkboxes, texts,
 * sizes, dates and attachment choices. Save copies every value into static Constants fields and
 * then posts the "From SaveDlg" notification, so whichever observer handles it reads the values
 * just stored. Cancel, and Save once the folder is given, close the dialog: they dismiss it if a
 * controller presented it, or close its window otherwise.
 */
using System;

using AppKit;
using Foundation;

namespace MsgViewer
{
	public partial class SaveDlg : NSViewController
	{

		public SaveDlg(IntPtr handle) : base(handle)
		{
		}

		public SaveDlg()
		{
		}

		public override void ViewWillAppear()
		{
			base.ViewWillAppear();
			try
			{
				// Any failure here, such as the view having no window yet, is swallowed by the
				// empty catch, leaving the tooltips unset.
				View.Window.StandardWindowButton(NSWindowButton.ZoomButton).Hidden = true;
				Check2TextField.ToolTip = Constants.To_HELP;
				ExtStrText.ToolTip = Constants.Att_HELP;
			}
			catch
			{}
		}

		partial void BrowseClick(NSObject sender)
		{
			try
			{
				NSOpenPanel dlg = NSOpenPanel.OpenPanel;
				dlg.CanChooseFiles = false;
				dlg.CanChooseDirectories = true;
				dlg.AllowsMultipleSelection = false;
				// A result of 1 means the user confirmed. With multiple selection off, only the
				// first chosen URL is used.
				if (dlg.RunModal() == 1 && dlg.Urls.Length > 0)
					SavingDestPathText.StringValue = dlg.Urls[0].Path;
			}
			catch (Exception Exp)
			{
				var ErrString = string.Format("{0} exception caught", Exp);
				Log.WriteErrorLog(" " + ErrString + " in SD.BC01");
			}
		}

		int CheckState(NSButton checkBox)
		{
			return checkBox.State == NSCellStateValue.On ? 1 : 0;
		}

		partial void SaveButtonClick(NSObject sender)
		{
			try
			{
				// The folder is the only required value. A blank or all-space path warns the user
				// and returns before any Constants field changes, so the dialog stays open.
				if (SavingDestPathText.StringValue.Trim().Length <= 0)
				{
					new NSAlert()
					{
						AlertStyle = NSAlertStyle.Warning,
						Icon = NSImage.ImageNamed(NSImageName.Caution),
						InformativeText = "Please select the destination folder.",
						MessageText = "Details Missing"
					}.RunModal();
					return;
				}
				Constants.savingDestPath = SavingDestPathText.StringValue.Trim();

				Constants.Check1 = CheckState(Check1Button);
				Constants.Check1Text = Check1TextField.StringValue;
				Constants.Check2 = CheckState(Check2Button);
				Constants.Check2Text = Check2TextField.StringValue;
				// ToList is cleared first so a second save does not add to the first. For example,
				// "a, ,b" gives the two entries "a" and "b", with empty pieces dropped.
				Constants.ToList.Clear();
				foreach (string strTo in Check2TextField.StringValue.Split(','))
				{
					if (strTo.Trim().Length > 0)
						Constants.ToList.Add(strTo.Trim());
				}
				Constants.Check3 = CheckState(Check3Button);
				Constants.Check3Text = Check3TextField.StringValue;

				Constants.Check4 = CheckState(Check4Button);
				Constants.Check4SizeDouble = Check4SizeText.DoubleValue;
				Constants.Check4SizeType = (int)Check4SizeTypePopUp.IndexOfSelectedItem;

				Constants.Check5 = CheckState(Check5Button);
				Constants.Check3SD = (DateTime)Check3SDPicker.DateValue;
				Constants.Check3ED = (DateTime)Check3EDPicker.DateValue;

				Constants.Check6 = CheckState(Check6Button);
				Constants.Check61 = CheckState(Check61Button);
				Constants.Check62 = CheckState(Check62Button);
				Constants.Check621 = CheckState(Check621Button);
				Constants.Check622 = CheckState(Check622Button);
				Constants.Check623 = CheckState(Check623Button);
				Constants.Check624 = CheckState(Check624Button);
				Constants.extStr = ExtStrText.StringValue;
				Constants.Check63 = CheckState(Check63Button);
				Constants.Check63SizeDoubleAtt1 = Check63SizeAtt1Text.DoubleValue;
				Constants.Check63SizeTypeAtt1 = (int)Check63SizeTypeAtt1PopUp.IndexOfSelectedItem;
				Constants.Check63SizeDoubleAtt2 = Check63SizeAtt2Text.DoubleValue;
				Constants.Check63SizeTypeAtt2 = (int)Check63SizeTypeAtt2PopUp.IndexOfSelectedItem;

				// True when any of the six top-level boxes is on. The nested Check61 to Check63
				// boxes do not count by themselves.
				Constants.filterCheck = Constants.Check1 == 1 || Constants.Check2 == 1 || Constants.Check3 == 1 || Constants.Check4 == 1 || Constants.Check5 == 1 || Constants.Check6 == 1;

				// Posted only after every field is stored, so an observer sees the whole set.
				NSNotificationCenter.DefaultCenter.PostNotificationName("From SaveDlg", this);
			}
			catch (Exception Exp)
			{
				var ErrString = string.Format("{0} exception caught", Exp);
				Log.WriteErrorLog(" " + ErrString + " in SD.SBC01");
			}
			// Also reached after an exception, so the dialog closes even when storing stopped
			// part-way, keeping the fields written so far.
			CancelButtonClick(sender);
		}

		partial void CancelButtonClick(NSObject sender)
		{
			// A controller shown by a sheet or modal segue has a presenter and is dismissed. One
			// shown any other way closes its own window.
			if (PresentingViewController == null)
			{
				View.Window.Close();
			}
			else
				DismissViewController(this);
		}
	}
}

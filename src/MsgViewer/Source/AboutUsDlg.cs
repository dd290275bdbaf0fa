/*
 * Drives the about dialog. Just before the view appears, it fills three text fields from Constants
 * and hides the window's zoom button. Each of three link actions opens a URL from Constants in the
 * default browser and logs any failure. The OK action closes the window or dismisses the dialog,
 * depending on how the dialog was shown.
 */
using System;

using AppKit;
using Foundation;

namespace MsgViewer
{
	public partial class AboutUsDlg : NSViewController
	{

		public AboutUsDlg(IntPtr handle) : base(handle)
		{
		}

		public AboutUsDlg()
		{
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
		}

		public override void ViewWillAppear()
		{
			base.ViewWillAppear();
			// Filling stops at the first exception and the rest is skipped without a log entry,
			// for example when an outlet or the window is null; fields set before the failure keep
			// their new text.
			try
			{
				ProdNameLabelText.StringValue = Constants.PRODUCTNAMEFORIMAGE1;
				View.Window.StandardWindowButton(NSWindowButton.ZoomButton).Hidden = true;
				Text1.StringValue = Constants.ABOUTUS_VERSION;
				Text2.StringValue = Constants.ABOUTUS_COPYRIGHT;
			}
			catch 
			{}
		}

		public override void ViewWillDisappear()
		{
			base.ViewWillDisappear();
		}

		partial void AboutBoxURL1(NSObject sender)
        {
			try
			{
				// UseShellExecute = true has the operating system open the URL with its default
				// handler instead of trying to start it as a program.
				System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Constants.WEBSITE) { UseShellExecute = true });
			}
			catch (Exception Exp)
			{
				var ErrString = string.Format("{0} exception caught", Exp);
				Log.WriteErrorLog(" " + ErrString + " in AUD.001 func");
			}
        }
		partial void AboutBoxURL2(NSObject sender)
        {
			try
			{
				System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Constants.BUYURL) { UseShellExecute = true });
			}
			catch (Exception Exp)
			{
				var ErrString = string.Format("{0} exception caught", Exp);
				Log.WriteErrorLog(" " + ErrString + " in AUD.001 func");
			}
        }
		partial void AboutBoxURL3(NSObject sender)
        {
			try
			{
				System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Constants.SUPPORTURL) { UseShellExecute = true });
			}
			catch (Exception Exp)
			{
				var ErrString = string.Format("{0} exception caught", Exp);
				Log.WriteErrorLog(" " + ErrString + " in AUD.001 func");
			}
        }

		partial void OkButtonClick(NSObject sender)
		{

			// With no presenting controller the dialog owns its window, so closing that window is
			// the way out; otherwise DismissViewController hands control back to the presenter.
			if (PresentingViewController == null)
			{
				View.Window.Close();
			}
			else
				DismissViewController(this);
		}

	}
}

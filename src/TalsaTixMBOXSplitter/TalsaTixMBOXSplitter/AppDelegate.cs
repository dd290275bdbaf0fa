/*
 * Lets the application quit once its last window closes, but holds back a quit while a window
 * titled with "(Demo)" is open and Constants.flag is 0, showing that window's exit dialog instead.
 */
using System;
using AppKit;
using Foundation;

namespace MsgViewer
{
	[Register("AppDelegate")]
	public class AppDelegate : NSApplicationDelegate
	{
		public AppDelegate()
		{
		}

		public override bool ApplicationShouldTerminateAfterLastWindowClosed(NSApplication sender)
		{
			return true;
		}

		public override NSApplicationTerminateReply ApplicationShouldTerminate(NSApplication sender)
		{
			try
			{
				foreach (NSWindow window in sender.Windows)
				{
					ViewController controller = window.ContentViewController as ViewController;
					// The first matching window cancels the quit. If an exception occurs, it is
					// logged and the quit goes ahead.
					if (controller != null && window.Title.Contains("(Demo)") && Constants.flag == 0)
					{
						controller.ShowExitDlg();
						return NSApplicationTerminateReply.Cancel;
					}
				}
			}
			catch (Exception Exp)
			{
				var ErrString = string.Format("{0} exception caught", Exp);
				Log.WriteErrorLog(" " + ErrString + " in AD.AST01");
			}
			return NSApplicationTerminateReply.Now;
		}
	}
}

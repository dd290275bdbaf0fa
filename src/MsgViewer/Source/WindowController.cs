/*
 * Controller for the main window. On nib load it locates the config folder, reads the decrypted
 * product type and disables the activate and buy toolbar items unless the value is "1". Add and
 * remove actions go to the content ViewController, and link actions open URLs from Constants.
 * Before the Activation segue on a demo window, it connects the dialog's HideActButton event to
 * ViewController.PostActivation.
 */
using System;

using AppKit;
using Foundation;
using System.IO;

namespace MsgViewer
{
	public partial class WindowController : NSWindowController
	{
		#region Constructors

		// Called when created from unmanaged code

		public string CONFIGFILEPATH;
		public WindowController(IntPtr handle) : base(handle)
		{
		    
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			string tmpSpecialFolder = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
			// This must be set before ReadEntryFromConfigFile runs, because that method builds the
			// file path from it.
			CONFIGFILEPATH = tmpSpecialFolder + "/" + Constants.PRODUCTNAMEDIR;
			string tmpPType = ReadEntryFromConfigFile(Constants.CONFIGFILE, "PType:");
			// A missing config file or a read error yields "1" and keeps the items enabled; a file
			// with no matching entry yields "" and disables them.
			if (tmpPType != "1")
			{
				ActivateButton.Enabled = false;
				BuyButton.Enabled = false;
			}
		}

		public override void PrepareForSegue(NSStoryboardSegue segue, NSObject sender)
		{
			base.PrepareForSegue(segue, sender);
			try
			{
				switch (segue.Identifier)
				{
					case "Activation":							
							// Only windows whose title marks a demo hook the event; others return
							// before touching the destination controller.
							if (!this.Window.Title.Contains("(Demo)"))
								return;
							
							var act = segue.DestinationController as ActivateLicDlg;
							act.HideActButton += (s, e) => {
								(this.ContentViewController as ViewController).PostActivation(); };
						break;
				case "AboutUS":
						break;
				}
			}
			catch (Exception Exp)
			{
				var ErrString = string.Format("{0} exception caught", Exp);
				Log.WriteErrorLog(" " + ErrString + " in WC.PFSC01");
			}
		}

		/// <summary>
		/// Decrypts each line with Security.Decrypt and the key from Constants, and stops at the
		/// first line that contains the tag. It returns the text after the tag's length counted
		/// from the line's start, for example "PType:1" with "PType:" gives "1". The result is ""
		/// when no line matches.
		/// </summary>
		public string ReadEntryFromConfigFile(string strFileName, string strDataToRead)
		{
			string file_name; string strReadData = "";
			try
			{
				file_name = CONFIGFILEPATH + "/" + strFileName;
				if (File.Exists(file_name))
				{
					StreamReader sr = new StreamReader(new FileStream(file_name, FileMode.Open, FileAccess.Read));
					string strLine = "";
					while ((strLine = sr.ReadLine()) != null)
					{
						string strDecrString = Security.Decrypt(strLine, Constants.ENC_DEC_KEY);
						if (strDecrString.Contains(strDataToRead))
						{
							strReadData = strDecrString.Substring(strDataToRead.Length);
							break;
						}
					}
				}
				else
				{
					strReadData = "1";
				}
			}
			catch (Exception Exp)
			{
				var ErrString = string.Format("{0} exception caught", Exp);
				Log.WriteErrorLog(" " + ErrString + " in WC.REFCF01");
				NSAlert alert = null;
				alert = new NSAlert() { AlertStyle = NSAlertStyle.Warning, MessageText = "ErrorCode008: Error in reading product config file. ", Icon = NSImage.ImageNamed(NSImageName.Caution) };
				// The alert runs modally, so the caller waits until the user dismisses it before
				// the default is returned.
				alert.RunModal();
				strReadData = "1"; //Free version by default
			}
			return strReadData;
		}




		#endregion

		partial void AddFileClick(NSObject sender)
		{
			(this.ContentViewController as ViewController).AddFiles(sender);
		}

		partial void AddFolderClick(NSObject sender)
		{
			(this.ContentViewController as ViewController).AddFolder(sender);
		}

		partial void BuyClick(NSObject sender)
		{
			try
			{
				System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Constants.HELPURL) { UseShellExecute = true });
			}
			catch (Exception Exp)
			{
				var ErrString = string.Format("{0} exception caught", Exp);
				Log.WriteErrorLog(" " + ErrString + " in WC.BC02");
			}
		}


		partial void HelpClick(NSObject sender)
		{
			try
			{
				System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Constants.HELPURL) { UseShellExecute = true });
			}
			catch (Exception Exp)
			{
				var ErrString = string.Format("{0} exception caught", Exp);
				Log.WriteErrorLog(" " + ErrString + " in WC.HC02");
			}
		}

		partial void TalsaTixClick(NSObject sender)
		{
			try
			{
				System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Constants.WEBSITE) { UseShellExecute = true });
			}
			catch (Exception Exp)
			{
				var ErrString = string.Format("{0} exception caught", Exp);
				Log.WriteErrorLog(" " + ErrString + " in WC.MUC01");
			}
		}


		partial void RemoveItemClick(NSObject sender)
		{
			(this.ContentViewController as ViewController).RemoveItem(sender);
		}

		partial void SaveClick(NSObject sender)
		{
			// Starts the segue with identifier SaveDlg, passing this controller as the sender.
			PerformSegue("SaveDlg", this);
		}
	    
	}

}

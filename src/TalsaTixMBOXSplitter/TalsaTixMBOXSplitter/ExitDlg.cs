/*
 * A macOS view controller for an exit prompt with two actions. ExitClick closes or dismisses the
 * dialog, opens Constants.BUYURL through the shell, then kills the running process. ExitImageClick
 * sets Constants.flag to 1 and only closes or dismisses the dialog. The title-bar buttons are
 * hidden before the view appears.
 */
using AppKit;
using Foundation;
using System;

namespace MsgViewer
{
    [Register ("ExitDlg")]
    public partial class ExitDlg : AppKit.NSViewController
    {
        #region Constructors

        // Called when created from unmanaged code
        public ExitDlg (IntPtr handle) : base (handle)
        {
        }
        
        public ExitDlg ()
        {
        }

        #endregion

        public override void AwakeFromNib ()
        {
            base.AwakeFromNib ();
        }

        public override void ViewWillAppear ()
        {
            base.ViewWillAppear ();

            // If the view has no window yet, the exception is swallowed and the buttons stay
            // visible.
            try {
                View.Window.StandardWindowButton (NSWindowButton.ZoomButton).Hidden = true;
                View.Window.StandardWindowButton (NSWindowButton.CloseButton).Hidden = true;
                View.Window.StandardWindowButton (NSWindowButton.FullScreenButton).Hidden = true;
            } catch {
            }
        }

        partial void ExitClick (Foundation.NSObject sender)
        {
            // Shown as its own window, the dialog has no presenter, so its window is closed; when
            // another controller presented it, it must be dismissed instead.
            if (this.PresentingViewController == null) {
                this.View.Window.Close ();
            } else {
                this.DismissViewController (this);
            }
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Constants.BUYURL) { UseShellExecute = true });
            // Kill ends the process at once, skipping normal shutdown, after the shell has been
            // asked to open the URL.
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }

        partial void ExitImageClick (Foundation.NSObject sender)
        {
            // The process keeps running on this path; the only state left behind is Constants.flag
            // set to 1.
            Constants.flag = 1;
            if (this.PresentingViewController == null) {
                this.View.Window.Close ();
            } else {
                this.DismissViewController (this);
            }
        }
    }
}

/*
 * View controller that builds an empty NSView in code instead of loading one.
 */
using AppKit;
using Foundation;


namespace MsgViewer
{
    public class NewVC:NSViewController
    {
        public NewVC()
        { }

        public override void LoadView()
        {
            View = new NSView();
        }
    }
}

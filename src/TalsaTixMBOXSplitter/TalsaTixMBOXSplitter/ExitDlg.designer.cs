using Foundation;

namespace MsgViewer
{
    partial class ExitDlg
    {
        [Action ("ExitClick:")]
        partial void ExitClick (Foundation.NSObject sender);

        [Action ("ExitImageClick:")]
        partial void ExitImageClick (Foundation.NSObject sender);

        void ReleaseDesignerOutlets ()
        {
        }
    }
}

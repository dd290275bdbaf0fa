using Foundation;

namespace MsgViewer
{
	[Register("WindowController")]
	partial class WindowController
	{
		[Outlet]
		AppKit.NSToolbarItem ActivateButton { get; set; }

		[Outlet]
		AppKit.NSToolbarItem BuyButton { get; set; }

		[Action("AddFileClick:")]
		partial void AddFileClick(Foundation.NSObject sender);

		[Action("AddFolderClick:")]
		partial void AddFolderClick(Foundation.NSObject sender);

		[Action("BuyClick:")]
		partial void BuyClick(Foundation.NSObject sender);

		[Action("HelpClick:")]
		partial void HelpClick(Foundation.NSObject sender);

		[Action("TalsaTixClick:")]
		partial void TalsaTixClick(Foundation.NSObject sender);

		[Action("RemoveItemClick:")]
		partial void RemoveItemClick(Foundation.NSObject sender);

		[Action("SaveClick:")]
		partial void SaveClick(Foundation.NSObject sender);

		void ReleaseDesignerOutlets()
		{
			if (ActivateButton != null)
			{
				ActivateButton.Dispose();
				ActivateButton = null;
			}

			if (BuyButton != null)
			{
				BuyButton.Dispose();
				BuyButton = null;
			}
		}
	}
}

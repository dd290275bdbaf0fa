using Foundation;

namespace MsgViewer
{
	[Register("AboutUsDlg")]
	partial class AboutUsDlg
	{
		[Outlet]
		AppKit.NSTextField ProdNameLabelText { get; set; }

		[Outlet]
		AppKit.NSTextField Text1 { get; set; }

		[Outlet]
		AppKit.NSTextField Text2 { get; set; }

		[Action("AboutBoxURL1:")]
		partial void AboutBoxURL1(Foundation.NSObject sender);

		[Action("AboutBoxURL2:")]
		partial void AboutBoxURL2(Foundation.NSObject sender);

		[Action("AboutBoxURL3:")]
		partial void AboutBoxURL3(Foundation.NSObject sender);

		[Action("OkButtonClick:")]
		partial void OkButtonClick(Foundation.NSObject sender);

		void ReleaseDesignerOutlets()
		{
			if (Text1 != null)
			{
				Text1.Dispose();
				Text1 = null;
			}

			if (Text2 != null)
			{
				Text2.Dispose();
				Text2 = null;
			}

			if (ProdNameLabelText != null)
			{
				ProdNameLabelText.Dispose();
				ProdNameLabelText = null;
			}
		}
	}
}

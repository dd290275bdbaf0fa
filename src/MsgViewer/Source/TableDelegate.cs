/*
 * Supplies cell views for the message table from the rows in a TableDataSource, choosing content
 * by the column's title. The "Att" column gets an image cell that shows the attachment icon when
 * the row's FirstColumn is "true". Every other column gets a read-only text field that truncates
 * at the tail, with text and tooltip taken from one Table column. Cells come from the table's
 * reuse queue when it has one.
 */
using System;
using System.Drawing;
using AppKit;


namespace MsgViewer
{
	public class TableDelegate : NSTableViewDelegate
	{
		private const string CellIdentifier = "ProdCell";
		/// <summary>
		/// This must be the list the table view counts rows from, because the row number passed in
		/// is used directly as an index into its TableList.
		/// </summary>
		private TableDataSource DataSource;
		public TableDelegate()
		{
		}
		public TableDelegate(TableDataSource datasource)
		{
			DataSource = datasource;
		}
		public override bool ShouldSelectRow(NSTableView tableView, nint row)
		{
			return true;
		}

		public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			if (tableColumn.Title == "Att")
			{
				NSTableCellView cellView = (NSTableCellView)tableView.MakeView(tableColumn.Title, this);
				if (cellView == null)
				{
					cellView = new NSTableCellView();
					if (tableColumn.Title == "Att")
					{
						cellView.ImageView = new NSImageView(new CoreGraphics.CGRect(0, 0, 16, 16));
						cellView.AddSubview(cellView.ImageView);
						// Only the exact lowercase string "true" shows the icon; any other value
						// leaves the image empty.
						if (DataSource.TableList[(int)row].FirstColumn == "true")
						{
							cellView.ImageView.Image = NSImage.ImageNamed("Att.png");
						}
					}
				}
				return cellView;
			}
			NSTextField view;
			//reuse or create the NSTextField cell
			view = (NSTextField)tableView.MakeView(CellIdentifier, this);
			if (view == null)
			{
				view = new NSTextField();
				// Setting the identifier lets later MakeView calls with CellIdentifier hand this
				// field back for reuse.
				view.Identifier = CellIdentifier;
				view.BackgroundColor = NSColor.Clear;
				view.Bordered = false;
				view.Selectable = false;
				view.Editable = false;
				view.Cell.LineBreakMode = NSLineBreakMode.TruncatingTail;
			}
			try
			{
				// From, Sender and Contact Name all read SecondColumn, and Email and To both read
				// ThirdColumn, so one Table layout serves several list kinds. A title not listed
				// leaves the field's current text as it is.
				switch (tableColumn.Title)
				{
					case "From":
						view.ToolTip = DataSource.TableList[(int)row].SecondColumn;
						view.StringValue = DataSource.TableList[(int)row].SecondColumn;
						break;
					case "Sender":
						view.ToolTip = DataSource.TableList[(int)row].SecondColumn;
						view.StringValue = DataSource.TableList[(int)row].SecondColumn;
						break;
					case "Contact Name":
						view.ToolTip = DataSource.TableList[(int)row].SecondColumn;
						view.StringValue = DataSource.TableList[(int)row].SecondColumn;
						break;
					case "Email":
						view.ToolTip = DataSource.TableList[(int)row].ThirdColumn;
						view.StringValue = DataSource.TableList[(int)row].ThirdColumn;
						break;
					case "To":
						view.StringValue = DataSource.TableList[(int)row].ThirdColumn;
						view.ToolTip = DataSource.TableList[(int)row].ThirdColumn;
						break;
					case "Subject":
						view.StringValue = DataSource.TableList[(int)row].ForthColumn;
						view.ToolTip = DataSource.TableList[(int)row].ForthColumn;
						break;
					case "Sent":
						view.StringValue = DataSource.TableList[(int)row].FifthColumn;
						view.ToolTip = DataSource.TableList[(int)row].FifthColumn;
						break;
					case "Received":
						view.StringValue = DataSource.TableList[(int)row].SixthColumn;
						view.ToolTip = DataSource.TableList[(int)row].SixthColumn;
						break;
				}
			}
			catch (Exception Exp)
			{
				// A row index outside TableList throws inside the switch; the error is logged and
				// the field is returned without new text.
				var ErrString = string.Format("{0} exception caught", Exp);
				Log.WriteErrorLog(" " + ErrString + " VC.GVFI02");
			}
			return view;
		}
	}
}

/*
 * Supplies the text cell for each row and column of a four-column table. It reads the row's entry
 * from the data source's Tab22TableList and picks the field by the column's header title. It logs
 * any failure instead of letting it escape, and it returns the cell either way.
 */
using System;
using AppKit;

namespace MsgViewer
{
    public class Tab22TableDelegate : NSTableViewDelegate
    {
        private const string CellIdentifier = "Tab22Cell";
        private Tab22TableDataSource DataSource;

        public Tab22TableDelegate(Tab22TableDataSource datasource)
        {
            DataSource = datasource;
        }

        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            // MakeView may hand back a cell put aside for reuse. A new one is built and styled
            // only when it gives null, so a reused cell keeps the styling it got when it was made.
            NSTextField view = (NSTextField)tableView.MakeView(CellIdentifier, this);
            if (view == null)
            {
                view = new NSTextField();
                view.Identifier = CellIdentifier;
                view.BackgroundColor = NSColor.Clear;
                view.Bordered = false;
                view.Selectable = false;
                view.Editable = false;
                view.Cell.LineBreakMode = NSLineBreakMode.TruncatingTail;
            }
            // Any exception while reading the row is logged under T22TD.GVFI01, and the view is
            // still returned with whatever text it already held.
            try
            {
                // Cells are matched by header text, so a column whose title matches no case keeps
                // its old text: empty for a new cell, or the previous row's text for a reused one.
                switch (tableColumn.Title)
                {
                    case "File":
                        view.StringValue = DataSource.Tab22TableList[(int)row].FirstColumn;
                        break;
                    case "Total Items":
                        view.StringValue = DataSource.Tab22TableList[(int)row].SecondColumn;
                        break;
                    case "Exported Items":
                        view.StringValue = DataSource.Tab22TableList[(int)row].ThirdColumn;
                        break;
                    case "Status":
                        view.StringValue = DataSource.Tab22TableList[(int)row].ForthColumn;
                        break;
                }
                // The tooltip repeats the full value, because the cell cuts long text off at the
                // tail.
                view.ToolTip = view.StringValue;
            }
            catch (Exception Exp)
            {
                var ErrString = string.Format("{0} exception caught", Exp);
                Log.WriteErrorLog(" " + ErrString + " T22TD.GVFI01");
            }
            return view;
        }
    }
}

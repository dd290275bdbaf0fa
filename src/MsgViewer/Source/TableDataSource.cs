using System;
using System.Collections.Generic;
using Aspose.Email.Mapi;
using AppKit;

namespace MsgViewer
{
	public class TableDataSource : NSTableViewDataSource
	{
		/*
		*  TableList stores the collection of items for storing message items
		*/
		public List<Table> TableList = new List<Table>();
		public TableDataSource()
		{
		}
		#region public override methods
		public override nint GetRowCount(NSTableView tableView)
		{
			// Locks the list itself. Code that adds or removes rows must lock the same list for
			// the count to stay consistent.
			lock (TableList) return TableList.Count;
		}
		#endregion
	}
}

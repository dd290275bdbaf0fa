/*
 * Holds rows of four strings and serves their count to an NSTableView. The data source reports
 * Tab22TableList.Count as the row count, so a row shows up as soon as it is added to that public
 * list.
 */
using System;
using Foundation;
using AppKit;
using System.Collections.Generic;

namespace MsgViewer
{
    public class Tab22Table
    {
        /// <summary>
        /// Each column starts as "" rather than null when a row is built with the empty
        /// constructor.
        /// </summary>
        public string FirstColumn { get; set; } = "";
        public string SecondColumn { get; set; } = "";
        public string ThirdColumn { get; set; } = "";
        public string ForthColumn { get; set; } = "";

        public Tab22Table()
        {
        }

        public Tab22Table(string FirstColumn, string SecondColumn, string ThirdColumn, string ForthColumn)
        {
            this.FirstColumn = FirstColumn;
            this.SecondColumn = SecondColumn;
            this.ThirdColumn = ThirdColumn;
            this.ForthColumn = ForthColumn;
        }
    }

    public class Tab22TableDataSource : NSTableViewDataSource
    {
        /// <summary>
        /// This public list is the only row store. GetRowCount reads its current Count on each
        /// call.
        /// </summary>
        public List<Tab22Table> Tab22TableList = new List<Tab22Table>();
        public Tab22TableDataSource()
        {

        }

        public override nint GetRowCount(NSTableView tableView)
        {
            return Tab22TableList.Count;
        }


    }

}

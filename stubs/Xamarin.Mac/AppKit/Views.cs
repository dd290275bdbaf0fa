// Stand-in for Xamarin.Mac's AppKit views and controls (macOS only, served by no registry):
// plain, with no drawing, layout or styles; only the members that the project calls.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public enum NSCellStateValue { Mixed = -1, Off = 0, On = 1 }

	public enum NSButtonType { Switch = 3 }

	public enum NSLineBreakMode { TruncatingTail = 4 }

	public class NSColor : NSObject
	{
		public static NSColor Clear { get; } = new NSColor();
	}

	public static class NSImageName
	{
		public const string Caution = "NSCaution";
		public const string Information = "NSInfo";
		public const string StatusAvailable = "NSStatusAvailable";
	}

	public class NSImage : NSObject
	{
		public string Name { get; private set; }

		public static NSImage ImageNamed(string name) => new NSImage { Name = name };
	}

	public class NSResponder : NSObject
	{
		public NSResponder() { }

		public NSResponder(IntPtr handle) : base(handle) { }
	}

	public class NSView : NSResponder
	{
		public NSView() { }

		/// <summary>
		/// The frame is ignored, while AppKit sets the view's Frame from it.
		/// </summary>
		public NSView(CGRect frameRect) { }

		public List<NSView> Subviews { get; } = new List<NSView>();
		public NSWindow Window { get; internal set; }
		public bool Hidden { get; set; }
		public string ToolTip { get; set; }
		public string Identifier { get; set; }

		/// <summary>
		/// Only appends to the list, while AppKit also sets the subview's superview and window.
		/// </summary>
		public void AddSubview(NSView aView) => Subviews.Add(aView);
	}

	public class NSCell : NSObject
	{
		public NSLineBreakMode LineBreakMode { get; set; }
	}

	public class NSControl : NSView
	{
		public NSControl() { }

		public NSControl(CGRect frameRect) : base(frameRect) { }

		public bool Enabled { get; set; } = true;
		public virtual string StringValue { get; set; } = "";
		/// <summary>
		/// Read-only here, while AppKit's DoubleValue can also be set.
		/// </summary>
		public double DoubleValue => double.TryParse(StringValue, out double value) ? value : 0;
		public NSCell Cell { get; } = new NSCell();
		public event EventHandler Activated;

		internal void SendAction() => Activated?.Invoke(this, EventArgs.Empty);
	}

	public class NSTextField : NSControl
	{
		public NSTextField() { }

		public NSTextField(CGRect frameRect) : base(frameRect) { }

		public NSColor BackgroundColor { get; set; }
		public bool Bordered { get; set; }
		public bool Selectable { get; set; }
		public bool Editable { get; set; }
	}

	public class NSButton : NSControl
	{
		public NSButton() { }

		public NSButton(CGRect frameRect) : base(frameRect) { }

		public NSCellStateValue State { get; set; }
		public bool AllowsMixedState { get; set; }
		public string Title { get; set; } = "";
		internal bool IsCheckbox { get; private set; }

		public void SetButtonType(NSButtonType aType) => IsCheckbox = aType == NSButtonType.Switch;

		// A click: a checkbox changes its state first, then the action is sent.
		public void PerformClick(NSObject sender)
		{
			if (IsCheckbox)
				State = State == NSCellStateValue.On ? NSCellStateValue.Off : NSCellStateValue.On;
			SendAction();
		}
	}

	public class NSPopUpButton : NSButton
	{
		internal List<string> Items { get; } = new List<string>();

		/// <summary>
		/// Starts at 0 even when there are no items, where AppKit gives -1.
		/// </summary>
		public nint IndexOfSelectedItem { get; private set; }

		public void AddItem(string title) => Items.Add(title);

		public void SelectItem(nint index) => IndexOfSelectedItem = index;
	}

	public class NSDatePicker : NSControl
	{
		public NSDatePicker() { StringValue = DateTime.Today.ToString("yyyy-MM-dd"); }

		public NSDate DateValue => new NSDate(DateTime.Parse(StringValue));
	}

	public class NSImageView : NSView
	{
		public NSImageView(CGRect frameRect) : base(frameRect) { }

		public NSImage Image { get; set; }
	}

	public class NSTableCellView : NSView
	{
		public NSImageView ImageView { get; set; }
		public NSTextField TextField { get; set; }
	}

	public class NSProgressIndicator : NSView
	{
		internal bool Busy { get; private set; }

		public void StartAnimation(NSObject sender) => Busy = true;

		public void StopAnimation(NSObject sender) => Busy = false;
	}

	public class NSTextStorage : NSObject
	{
		public NSMutableString MutableString { get; } = new NSMutableString();
	}

	public class NSTextView : NSView
	{
		public NSTextStorage TextStorage { get; } = new NSTextStorage();
	}

	public class NSTabViewItem : NSObject
	{
		public string Label { get; set; }
	}

	public class NSTabView : NSView
	{
		internal List<NSTabViewItem> Items { get; } = new List<NSTabViewItem>();
		internal NSTabViewItem Selected { get; private set; }

		public NSTabViewItem Item(nint index) => Items[(int)index];

		public void Select(NSTabViewItem item) => Selected = item;
	}

	public class NSToolbarItem : NSObject
	{
		public bool Enabled { get; set; } = true;
		public string Label { get; set; }
		public event EventHandler Activated;

		internal void SendAction() => Activated?.Invoke(this, EventArgs.Empty);
	}

	public class NSScrollView : NSView { }

	public class NSBox : NSView { }

	public class NSSplitView : NSView { }

	public class NSTableColumn : NSObject
	{
		public string Title { get; set; }
	}

	public class NSTableViewDataSource : NSObject
	{
		public virtual nint GetRowCount(NSTableView tableView) => 0;
	}

	public class NSTableViewDelegate : NSObject
	{
		public virtual bool ShouldSelectRow(NSTableView tableView, nint row) => true;

		public virtual NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row) => null;
	}

	public class NSTableView : NSControl
	{
		internal List<NSTableColumn> Columns { get; } = new List<NSTableColumn>();
		internal int RowCount { get; set; }

		public NSTableViewDataSource DataSource { get; set; }
		public NSTableViewDelegate Delegate { get; set; }
		public nint ClickedRow { get; internal set; } = -1;

		public void AddColumn(NSTableColumn tableColumn) => Columns.Add(tableColumn);

		// Asks the data source, as AppKit does on a reload.
		public virtual void ReloadData() => RowCount = DataSource == null ? 0 : (int)DataSource.GetRowCount(this);

		/// <summary>
		/// Does nothing here, while AppKit scrolls the enclosing view until the row shows.
		/// </summary>
		public void ScrollRowToVisible(nint row) { }

		// No view is ever put aside for reuse.
		public NSView MakeView(string identifier, NSObject owner) => null;

		internal virtual NSView ViewFor(NSTableColumn column, int row) => Delegate?.GetViewForItem(this, column, row);
	}

	public class NSOutlineViewDataSource : NSObject
	{
		public virtual nint GetChildrenCount(NSOutlineView outlineView, NSObject item) => 0;
		public virtual bool ItemExpandable(NSOutlineView outlineView, NSObject item) => false;
		public virtual NSObject GetObjectValue(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item) => null;
		public virtual NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item) => null;
	}

	public class NSOutlineViewDelegate : NSObject
	{
		public virtual NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item) => null;
	}

	public class NSOutlineView : NSTableView
	{
		readonly HashSet<NSObject> expanded = new HashSet<NSObject>();
		internal List<KeyValuePair<NSObject, int>> Rows { get; } = new List<KeyValuePair<NSObject, int>>();

		public new NSOutlineViewDataSource DataSource { get; set; }
		public new NSOutlineViewDelegate Delegate { get; set; }

		// The rows are the visible items: an item's children are rows while it is expanded.
		public override void ReloadData()
		{
			Rows.Clear();
			if (DataSource != null)
				AddRows(null, 0);
			RowCount = Rows.Count;
		}

		void AddRows(NSObject parent, int level)
		{
			nint count = DataSource.GetChildrenCount(this, parent);
			for (nint i = 0; i < count; i++)
			{
				NSObject item = DataSource.GetChild(this, i, parent);
				Rows.Add(new KeyValuePair<NSObject, int>(item, level));
				if (expanded.Contains(item) && DataSource.ItemExpandable(this, item))
					AddRows(item, level + 1);
			}
		}

		/// <summary>
		/// expandChildren is ignored, so children never open along with their parent, as they do in
		/// AppKit when it is true.
		/// </summary>
		public void ExpandItem(NSObject item, bool expandChildren)
		{
			expanded.Add(item);
			ReloadData();
		}

		internal void ToggleItem(NSObject item)
		{
			if (!expanded.Remove(item))
				expanded.Add(item);
			ReloadData();
		}

		public NSObject ItemAtRow(nint row) => row >= 0 && row < Rows.Count ? Rows[(int)row].Key : null;

		internal override NSView ViewFor(NSTableColumn column, int row) => Delegate?.GetView(this, column, Rows[row].Key);
	}
}

/*
 * Feeds an NSOutlineView from a tree of Node objects rooted at the node given to the constructor.
 * The view asks with a null item for the top level, which has exactly one child, the root node.
 * For a Node item, the answers come from that node's NodeList. Every callback catches exceptions
 * and logs them.
 */
using System;
using AppKit;
using Foundation;

namespace MsgViewer
{
	public class TreeDataSource : NSOutlineViewDataSource
	{
		protected Node tdsNode; 

		public TreeDataSource()
		{ }

		public TreeDataSource(Node tmpNode)
		{
			tdsNode = tmpNode;
		}

		public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
		{
			nint iChildCount;
			try
			{
				if (item == null)
				{
					// The top level reports one row even when tdsNode is null; GetChild then
					// returns that null root.
					iChildCount = 1;
					return iChildCount;
				}
				Node child = item as Node;

				if (child != null)
				{
					iChildCount = child.NodeList.Count;
				}
				else
				{
					// Items that are not a Node count as leaves with no children.
					iChildCount = 0;
				}

			}
			catch (Exception Exp)
			{
				var ErrString = string.Format("{0} exception caught", Exp);
				Log.WriteErrorLog(" " + ErrString + " in T2TDS.GetChildrenCount");
				iChildCount = 0;
			}
			return iChildCount;
		}

		public override bool ItemExpandable(NSOutlineView outlineView, NSObject item)
		{
			bool bResult;
			try
			{
				if (item != null)
				{
					var child = item as Node;
					if (child != null)
					{
						bResult = child.HasChildren;
					}
					else
					{
						bResult = false;
					}
				}
				else
				{
					// A null item here asks about the top level, answered from the root's own
					// children.
					if (tdsNode == null)
						return false;
					bResult = tdsNode.HasChildren;
				}
			}
			catch (Exception Exp)
			{
				var ErrString = string.Format("{0} exception caught", Exp);
				Log.WriteErrorLog(" " + ErrString + " in T2TDS.ItemExpandable");
				bResult = false;
			}
			return bResult;
		}

		public override NSObject GetObjectValue(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
		{
			NSObject objResult;
			try
			{
				if (item == null)
				{
					objResult = new NSString(tdsNode.Name);
					return objResult;
				}
				Node child = item as Node;
				if (child != null)
				{
					objResult = new NSString(child.Name);
				}
				else
				{
					// An item that is not a Node gets an empty label.
					objResult = new NSString();
				}
			}
			catch (Exception Exp)
			{
				var ErrString = string.Format("{0} exception caught", Exp);
				Log.WriteErrorLog(" " + ErrString + " in T2TDS.GetObjectValue");
				objResult = new NSString(tdsNode.Name);
			}
			return objResult;
		}

		public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
		{
			try
			{
				//item represents the parent! It is nil for 'root' items
				if (item == null)
					return this.tdsNode;

				//all the normal nodes
				Node parent = item as Node;

				// A non-Node parent, which makes parent null, or an index past the end throws; the
				// catch returns the root node instead.
				return parent.NodeList[(int)childIndex];// returns the child at index
			}
			catch (Exception Exp)
			{
				var ErrString = string.Format("{0} exception caught", Exp);
				Log.WriteErrorLog(" " + ErrString + " in T2TDS.GetChild");
				return this.tdsNode;
			}
		}

	}
}

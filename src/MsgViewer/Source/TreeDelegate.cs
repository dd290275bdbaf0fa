/*
 * Builds each outline row as a tri-state checkbox, an icon and a read-only name, and keeps
 * checkbox states consistent across a Node tree. States are 1 unchecked, 2 checked and 3 mixed. A
 * click sets the node's new state and ShowAllNodes pushes it down to every descendant.
 * ShowAllParent then walks up recalculating each ancestor, and the reload makes every row reread
 * Node.State.
 */
using System;
using AppKit;
using Foundation;
using System.IO;
using CoreGraphics;

namespace MsgViewer
{
	public class TreeDelegate : NSOutlineViewDelegate
	{
		public TreeDelegate()
		{
		}

		public TreeDelegate(TreeDataSource datasource)
		{
		}

		/// <summary>
		/// An ancestor takes the new state only when all its children already have it; otherwise it
		/// becomes mixed. Example: with state 1 and children {1, 2}, CheckChildCheckBoxState
		/// returns 1, so the ancestor becomes 3.
		/// </summary>
		public void ShowAllParent(Node node, int state)
		{
			try
			{
				if (node == null)
					return;
				if (node != null)
				{
					if (CheckChildCheckBoxState(node, state) == 0)
						node.State = state;
					else
						node.State = 3;

					// Only at the node with no parent: if every child is unchecked, the node is
					// forced to 1 whatever state was passed. Example: passed 2 with children {1,
					// 1} first gives 3, then 1.
					if (node.Parent == null && node.HasChildren)
					{
						int iFlag = 0;
						foreach (Node child in node.leaf)
						{
							if (child.State != 1)
							{
								iFlag++;
							}
						}
						if (iFlag == 0)
						{
							node.State = 1;
						}
					}

					// Recursion ends at the null parent, which the check at the top handles.
					this.ShowAllParent(node.Parent, state);

				}
			}
			catch (Exception Exp)
			{
				var ErrString = string.Format("{0} exception caught", Exp);
				Log.WriteErrorLog(" " + ErrString + " in T2TD.ShowAllParent");
			}
		}

		/// <summary>
		/// Returns 0 when the node has no children or every child's State equals state, and 1 at
		/// the first child that differs; it also returns 0 after an exception.
		/// </summary>
		public int CheckChildCheckBoxState(Node node, int state)
		{
			try
			{
				int iNodeState = state;
				int iFlag = 0;
				if (node.HasChildren)
				{
					foreach (Node child in node.leaf)
					{
						if (iNodeState != child.State)
						{
							iFlag = 1;
							break;
						}
					}
				}
				return iFlag;
			}
			catch (Exception Exp)
			{
				var ErrString = string.Format("{0} exception caught", Exp);
				Log.WriteErrorLog(" " + ErrString + " in T2TD.CheckChildCheckBoxState");
				return 0;
			}
		}

		/// <summary>
		/// Sets every descendant depth first, but not the node itself; the click handler sets that
		/// before calling.
		/// </summary>
		public void ShowAllNodes(Node node, int state)
		{
			try
			{
				if (node.HasChildren)
				{
					foreach (Node child in node.leaf)
					{
						child.State = state;
						this.ShowAllNodes(child, state);
					}
				}
			}
			catch (Exception Exp)
			{
				var ErrString = string.Format("{0} exception caught", Exp);
				Log.WriteErrorLog(" " + ErrString + " in T2TD.ShowAllNodes");
			}
		}

		public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
		{
			Node NodeObj; 
			try
			{
				NodeObj = (Node)item;

				// A new cell and button are built on each call, so each button's handler closes
				// over this row's Node and the outline view passed in.
				NSTableCellView view = new NSTableCellView();
				NSButton btn = null;

				btn = new NSButton(new CoreGraphics.CGRect(5, 0, 16, 16));
				view.AddSubview(btn);
				btn.SetButtonType(NSButtonType.Switch);
				btn.AllowsMixedState = true;
				// The button only displays Node.State; the click handler decides from Node.State,
				// never from the button's own state.
				btn.State = GetNodeObjState(NodeObj);

				view.TextField = new NSTextField(new CGRect(45, 0, 800, 16));
				view.AddSubview(view.TextField);
				view.TextField.BackgroundColor = NSColor.Clear;
				view.TextField.Bordered = false;
				view.TextField.Editable = false;
				view.TextField.Selectable = false;
				view.TextField.StringValue = NodeObj.Name;
				view.TextField.ToolTip = NodeObj.Name;
				
				try
				{
					btn.Activated += (sender, e) =>
					{
						// Traced through the branches: 1 becomes 2, and 2 or 3 (or any other
						// value) becomes 1, whether or not the node has a parent or children. The
						// same value is then sent down to descendants and up to ancestors.
						int selState = 0, parState = 0;//1 - unchecked; 2 - checked; 3 - partially checked

						if (NodeObj.Parent == null)
						{
							if (NodeObj.State == 1)
							{
								NodeObj.State = 2;
								selState = 2; // state for the child nodes
								parState = 2; // state for the parent nodes
							}
							else if (NodeObj.State == 2)
							{
								NodeObj.State = 1;
								selState = 1;
								parState = 1;
							}
							else
							{
								NodeObj.State = 1;
								selState = 1;
								parState = 1;
							}
						}
						else
						{
							if (NodeObj.State == 1)
							{
								NodeObj.State = 2;
								parState = 2;
								selState = 2;
							}
							else if (NodeObj.State == 2)
							{
								if (NodeObj.HasChildren)
								{
									NodeObj.State = 1;
									selState = 1;
									parState = 1;
								}
								else
								{
									NodeObj.State = 1;
									selState = 1;
									parState = 1;
								}
							}
							else
							{
								if (NodeObj.HasChildren)
								{
									NodeObj.State = 1;
									selState = 1;
									parState = 1;
								}
								else
								{
									NodeObj.State = 1;
									selState = 1;
									parState = 1;
								}
							}
						}
						this.ShowAllNodes(NodeObj, selState);
						this.ShowAllParent(NodeObj.Parent, parState);
						// Reloading rebuilds every visible row through GetView, so changed
						// descendants and ancestors show their new states.
						outlineView.ReloadData();
					};
				}
				catch (Exception Exp)
				{
					var ErrString = string.Format("{0} exception caught", Exp);
					Log.WriteErrorLog(" " + ErrString + " in T2TD.GetView1");
				}

				// With flag 1 the icon sits at x=25, right of the checkbox; otherwise it uses the
				// checkbox's own frame at x=5.
				if (NodeObj.checkBoxFlag == 1)
				{
					view.ImageView = new NSImageView(new CGRect(25, 0, 16, 16));
				}
				else
				{
					view.ImageView = new NSImageView(new CGRect(5, 0, 16, 16));
				}
				view.AddSubview(view.ImageView);
				string filename;
				filename = "FolderY.png";

				// Icons are set only for this exact column title. itemFlag 0, 1 and 2 win over
				// names. Otherwise the keywords are tested in order on the trimmed lowercase name,
				// the first hit wins, and FolderY.png is the fallback. Example: itemFlag 3 with
				// "Sent Items Archive" gives Sent.png.
				if (tableColumn.Title == "MBOX Files/ Folders")
				{
					if (NodeObj.itemFlag == 0)
					{
						filename = "Root.png";
					}
					else if (NodeObj.itemFlag == 1)//Folder
					{
						filename = "Folder.png";
					}
					else if (NodeObj.itemFlag == 2)//File
					{
						filename = "File.png";
					}
					else if (NodeObj.Name.ToLower().Trim().Contains("address book") || NodeObj.Name.ToLower().Trim().Contains("contacts") || NodeObj.Name.ToLower().Trim().Contains("blacklist") || NodeObj.Name.ToLower().Trim().Contains("whitelist") || NodeObj.Name.ToLower().Trim().Contains("kontakte") || NodeObj.Name.ToLower().Trim().Contains("adressbuch"))
					{
						filename = "Contact.png";
					}
					else if (NodeObj.Name.ToLower().Trim().Contains("calendar") || NodeObj.Name.ToLower().Trim().Contains("kalender"))
					{
						filename = "Calender.png";
					}
					else if (NodeObj.Name.ToLower().Trim().Contains("deleted items") || NodeObj.Name.ToLower().Trim().Contains("trash"))
					{
						filename = "Deleted.png";
					}
					else if (NodeObj.Name.ToLower().Trim().Contains("drafts"))
					{
						filename = "Draft.png";
					}
					else if (NodeObj.Name.ToLower().Trim().Contains("inbox"))
					{
						filename = "Inbox.png";
					}
					else if (NodeObj.Name.ToLower().Trim().Contains("sent items"))
					{
						filename = "Sent.png";
					}
					else if (NodeObj.Name.ToLower().Trim().Contains("notes"))
					{
						filename = "Notes.png";
					}
					else if (NodeObj.Name.ToLower().Trim().Contains("tasks"))
					{
						filename = "Task.png";
					}
					view.ImageView.Image = NSImage.ImageNamed(filename);
					view.TextField.StringValue = NodeObj.Name;

				}


				return view;
			}
			catch (Exception Exp)
			{
				var ErrString = string.Format("{0} exception caught", Exp);
				Log.WriteErrorLog(" " + ErrString + " in T2TD.GetView2");
				return new NSTableCellView();
			}
			
		}

		/// <summary>
		/// Maps button state to the node numbering: On 2, Off 1, Mixed 3, and anything else 1.
		/// </summary>
		private int GetCheckboxState(NSButton checkbox)
		{
			try
			{
				switch (checkbox.State)
				{
					case NSCellStateValue.On:
						return 2;
					case NSCellStateValue.Off:
						return 1;
					case NSCellStateValue.Mixed:
						return 3;
				}
				return 1;
			}
			catch (Exception Exp)
			{
				var ErrString = string.Format("{0} exception caught", Exp);
				Log.WriteErrorLog(" " + ErrString + " in T2TD.GetCheckboxState");
				return 1;
			}
		}

		/// <summary>
		/// The inverse of GetCheckboxState. Any value other than 1, 2 or 3, such as a new Node's
		/// default 0, displays as unchecked.
		/// </summary>
		private NSCellStateValue GetNodeObjState(Node NodeObj)
		{
			try
			{
				switch (NodeObj.State)
				{
					case 2:
						return NSCellStateValue.On;
					case 1:
						return NSCellStateValue.Off;
					case 3:
						return NSCellStateValue.Mixed;
					default:
						return NSCellStateValue.Off;
				}
			}
			catch (Exception Exp)
			{
				var ErrString = string.Format("{0} exception caught", Exp);
				Log.WriteErrorLog(" " + ErrString + " in T2TD.GetNodeObjState");
				return NSCellStateValue.Off;
			}
		}


		/// <summary>
		/// Appends a line to DirInfo.txt on the desktop and returns false on any failure; this is
		/// separate from Log.WriteLog.
		/// </summary>
		public bool WriteLog(string strMessage)
		{
			try
			{
				string tmpSpecialFolder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

				string path_name = tmpSpecialFolder + "/DirInfo.txt";
				FileStream fs = new FileStream(path_name, FileMode.Append, FileAccess.Write);
				StreamWriter m_streamWriter = new StreamWriter(fs);
				m_streamWriter.WriteLine(strMessage);
				m_streamWriter.Close();
				fs.Close();

				return true;
			}
			catch (Exception )
			{
				return false;
			}
		}

	}
}

/*
 * Tree node for the outline view. It holds a display name, a full path, a type flag, a checkbox
 * state and a list of children with a back link to the parent.
 */
using System.Collections.Generic;

using AppKit;
using Foundation;

namespace MsgViewer
{
	public class Node : NSObject
	{
		public string Name { get; set; }
		public string FullName { get; set; }
		public int itemFlag { get; set; }
		public int State { get; set; }
		/// <summary>
		/// Adding a node to leaf does not set that node's Parent; the caller must link it.
		/// </summary>
		public IList<Node> leaf = new List<Node>();
		public Node Parent;
		public string root;
		/// <summary>
		/// Get-only, so only the five-argument constructor sets it.
		/// </summary>
		public int checkBoxFlag { get; }

		public Node()
		{
		}

		public IList<Node> NodeList
		{
			get { return leaf; }
			set { leaf = value; }
		}

		public bool HasChildren
		{
			get { return leaf.Count > 0; }
		}

		public Node(string fldname, string FullAddr, string rootName, int flag, int CheckFlag)
		{
			Name = fldname;
			FullName = FullAddr;
			itemFlag = flag;
			root = rootName;
			checkBoxFlag = CheckFlag;
		}

		public override string ToString()
		{
			return Name.ToString();
		}
	}
}

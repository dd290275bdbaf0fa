/*
 * Tests the program's helpers directly: the encryption round trip, the config reader's fallback to
 * the trial value, checkbox states moving through the tree, and the collection of checked files
 * with their roots. In the tree, as these tests use it, state 1 is unchecked, 2 checked and 3
 * mixed.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using AppKit;
using MsgViewer;
using Xunit;

namespace TalsaTixMBOXSplitter.Tests
{
	// The rules that the start and the tree rest on.
	public class RulesTests
	{
		[Fact]
		public void SecurityDecryptsWhatItEncryptedAndNothingUnderAnotherKey()
		{
			string encrypted = Security.Encrypt("PType:1", Constants.ENC_DEC_KEY);
			Assert.Equal("PType:1", Security.Decrypt(encrypted, Constants.ENC_DEC_KEY));
			string other;
			// A wrong key may throw or may decrypt to other text; either way the plain text must
			// not come back.
			try { other = Security.Decrypt(encrypted, "another key"); }
			catch (CryptographicException) { other = null; }
			Assert.NotEqual("PType:1", other);
		}

		[Fact]
		public void AMissingOrUnreadableConfigFileMeansTheTrialEdition()
		{
			App.Start();
			var controller = (WindowController)NSApplication.SharedApplication.Windows[0].WindowController;
			// Before the test writes any config file, the reader is expected to give 1 for PType.
			Assert.Equal("1", controller.ReadEntryFromConfigFile(Constants.CONFIGFILE, "PType:"));

			App.File("MBOXSplitter/Config.plist", "not a config line\n");
			string value = null;
			Assert.Contains("alert (Warning): ErrorCode008: Error in reading product config file.", App.Run(() => value = controller.ReadEntryFromConfigFile(Constants.CONFIGFILE, "PType:")));
			Assert.Equal("1", value);
		}

		/// <summary>
		/// Builds a child of parent with the path /x/&lt;name&gt;; the calls pass itemFlag 1 for
		/// folders and 2 for .mbox files.
		/// </summary>
		static Node Child(Node parent, string name, int itemFlag, int state, string root = "")
		{
			var node = new Node(name, "/x/" + name, root, itemFlag, 1) { Parent = parent, State = state };
			parent.NodeList.Add(node);
			return node;
		}

		[Fact]
		public void CheckboxesPropagateToChildrenAndParents()
		{
			var tree = new TreeDelegate();
			var desktop = new Node("Desktop", "DesktopRoot", "", 0, 1) { State = 1 };
			Node folder = Child(desktop, "f", 1, 2), r1 = Child(folder, "r1.mbox", 2, 1), r2 = Child(folder, "r2.mbox", 2, 1);

			tree.ShowAllNodes(folder, 2);
			// Every child of Desktop is now checked, so Desktop becomes 2 as well.
			tree.ShowAllParent(desktop, 2);
			Assert.Equal(new[] { 2, 2, 2 }, new[] { r1.State, r2.State, desktop.State });

			r1.State = 1;
			// With one of its two files unchecked, f becomes mixed, and so does Desktop above it.
			tree.ShowAllParent(folder, 1);
			Assert.Equal(new[] { 3, 3 }, new[] { folder.State, desktop.State });

			r2.State = 1;
			tree.ShowAllParent(folder, 1);
			Assert.Equal(new[] { 1, 1 }, new[] { folder.State, desktop.State });

			// The root with no child checked is cleared, whatever state it is handed.
			tree.ShowAllParent(desktop, 2);
			Assert.Equal(1, desktop.State);
		}

		[Fact]
		public void GetSelectedItemsTakesTheCheckedFilesWithTheirFolders()
		{
			var controller = new ViewController(IntPtr.Zero);
			var desktop = new Node("Desktop", "DesktopRoot", "", 0, 1) { State = 3 };
			Node a = Child(desktop, "a.mbox", 2, 2);
			Node f = Child(desktop, "f", 1, 3);
			Child(f, "r1.mbox", 2, 2, "f");
			Child(f, "r2.mbox", 2, 1, "f");
			Child(Child(desktop, "g", 1, 1), "q.mbox", 2, 2, "g");

			// q.mbox is left out although it is checked, because its folder g is unchecked; each
			// file taken keeps the root string it was built with.
			controller.GetSelectedItems(desktop);
			Assert.Equal(new[] { "/x/a.mbox", "/x/r1.mbox" }, controller.inputListFin);
			Assert.Equal(new[] { "", "f" }, controller.inputListFinRoot);
		}
	}
}

/*
 * Drives the app's main window through text commands and checks the text each command prints. It
 * covers the trial window at start, adding files and folders to the tree, removing checked
 * entries, the About box and refused activation. Every test first calls App.Start. App.Do takes
 * commands in order, and the asserts read its returned text. App.Show prints the current window.
 */
using System.IO;
using Xunit;

namespace TalsaTixMBOXSplitter.Tests
{
	// The start, the tree's Add File, Add Folder and Remove, About and Activation, through the storyboard.
	public class StartTests
	{
		[Fact]
		public void StartShowsTheTrialWindowWithItsToolbarTreeAndTable()
		{
			// The title carries the version and the trial marker. The tree starts with a single
			// unchecked Desktop root, and the table has only its column headers.
			Assert.Contains("window: TalsaTix MBOX Splitter v1.0.3 (Demo)\n", App.Start());
			string shown = App.Show();
			Assert.Contains("ActivateButton: enabled\n", shown);
			Assert.Contains("BuyButton: enabled\n", shown);
			Assert.Contains("TreeOutlineView: \n  [ ] Desktop\nRPaneTable: Att | From | To | Subject | Sent | Received\n", shown);
		}

		[Fact]
		public void AddFileTakesMboxFilesAndRemoveTakesTheCheckedOnes()
		{
			App.Start();
			// The text file is picked along with the two mbox files so that the test can show it
			// is not added to the tree.
			string a = App.File("x/a.mbox", App.Mbox(1)), b = App.File("x/b.mbox", App.Mbox(1)), notes = App.File("x/notes.txt", "notes");
			// The click is paired with the paths to pick, joined by semicolons. Only a and b end
			// up under Desktop, in the order given.
			string shown = App.Open("click AddFileClick", $"{a};{b};{notes}") + App.Show();
			Assert.Contains($"  [ ] Desktop\n    [ ] {a}\n    [ ] {b}\nRPaneTable", shown);

			// Row 0 is Desktop, so row 1 is a. Checking it marks a with [x], and Desktop turns to
			// [-] because only one of its two children is checked.
			shown = App.Do("check TreeOutlineView 1", "show");
			Assert.Contains($"  [-] Desktop\n    [x] {a}\n    [ ] {b}\n", shown);

			// Remove drops only the checked entry, and Desktop returns to [ ] once no child is
			// checked.
			shown = App.Do("click RemoveItemClick", "show");
			Assert.Contains($"  [ ] Desktop\n    [ ] {b}\nRPaneTable", shown);
			// With nothing checked, Remove shows a warning alert instead of removing anything.
			Assert.Contains("alert (Warning): No Selection |", App.Do("click RemoveItemClick"));
		}

		[Fact]
		public void AddFolderAddsItsMboxFilesUnderTheirFolders()
		{
			App.Start();
			App.File("f/s/r.mbox", App.Mbox(1));
			// An empty mbox file sits directly in f, and the expected tree below lists nothing for
			// it beside s.
			App.File("f/e.mbox", "");
			string f = Path.Combine(App.Home, "f");
			App.Open("click AddFolderClick", f);
			// The tree is read with WaitFor until f shows up with its subfolder s still collapsed.
			App.WaitFor($"    [ ] {f}\n      [ ] s\nRPaneTable");

			// Rows are Desktop 0, f 1 and s 2, so expanding row 2 reveals r.mbox.
			string shown = App.Do("expand TreeOutlineView 2", "show");
			Assert.Contains($"    [ ] {f}\n      [ ] s\n        [ ] r.mbox\nRPaneTable", shown);

			// A second folder with a subfolder of the same name keeps its own.
			App.File("g/s/q.mbox", App.Mbox(1));
			string g = Path.Combine(App.Home, "g");
			App.Open("click AddFolderClick", g);
			App.WaitFor($"    [ ] {g}\n      [ ] s\nRPaneTable");
			// The rows are now Desktop 0, f 1, s 2, r.mbox 3, g 4 and s 5. Expanding row 5 opens
			// g's own s, which lists q.mbox rather than r.mbox.
			shown = App.Do("expand TreeOutlineView 5", "show");
			Assert.Contains($"        [ ] r.mbox\n    [ ] {g}\n      [ ] s\n        [ ] q.mbox\nRPaneTable", shown);
		}

		[Fact]
		public void AboutShowsTheVersionAndOkClosesIt()
		{
			App.Start();
			string shown = App.Do("click AboutUS", "show");
			Assert.Contains("ProdNameLabelText: TalsaTix MBOX Splitter\nText1: TalsaTix MBOX Splitter Version 1.0.3\nText2: Copyright (C) 2022 TalsaTix\n", shown);
			Assert.StartsWith("window: TalsaTix MBOX Splitter v1.0.3 (Demo)\n", App.Do("click OkButtonClick", "show"));
		}

		[Fact]
		public void ActivationRefusesMissingAndWrongDetails()
		{
			App.Start();
			Assert.Contains("window: Activation\n", App.Do("click ActivateButton"));
			// Each missing field gets its own message, checked in order: first the email, then the
			// key.
			Assert.Contains("| Email id is missing. Please enter Email id.", App.Do("click ApplyButton"));
			Assert.Contains("| License key is missing. Please enter License key.", App.Do("type EmailText user@example.com", "click ApplyButton"));
			Assert.Contains("| Wrong Email id or License key.", App.Do("type LicText 0123456789ABCDEF0123456789ABCDEF", "click ApplyButton"));
			// A refused key leaves no MBOXSplitter folder in the home directory.
			Assert.False(Directory.Exists(Path.Combine(App.Home, "MBOXSplitter")));
			Assert.StartsWith("window: TalsaTix MBOX Splitter v1.0.3 (Demo)\n", App.Do("click OKButtonClick", "show"));
		}
	}
}

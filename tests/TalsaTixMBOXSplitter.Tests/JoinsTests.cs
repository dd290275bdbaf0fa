/*
 * Starts the program afresh for each test and drives it with App's gestures. The tests check three
 * things: the help, log and support links reach the desktop opener, whose script records each one
 * in $HOME/opened.txt; a file added twice raises a warning and stays listed once; and quitting the
 * trial edition first shows the Exit window.
 */
using System.IO;
using System.Linq;
using AppKit;
using MsgViewer;
using Xunit;

namespace TalsaTixMBOXSplitter.Tests
{
	// Links that open through the desktop, files added once, and the trial edition's exit dialog.
	public class JoinsTests
	{
		[Fact]
		public void LinksAndTheLogOpenThroughTheDesktopOpener()
		{
			App.Start();
			string opened = Path.Combine(App.Home, "opened.txt");
			App.Do("click HelpClick", "click Tab22ShowClick", "click AboutUS", "click AboutBoxURL3");
			// Four clicks are expected to record three entries, and these may arrive later, so the
			// test polls the file's line count.
			App.WaitFor(() => File.Exists(opened) && File.ReadAllLines(opened).Length == 3);
			// Both lists are sorted, so the order in which the openings were recorded does not
			// matter.
			Assert.Equal(new[] { Constants.HELPURL, Path.Combine(App.Home, "Desktop/TalsaTix/MBOXSplitter/SavingLog.txt"), Constants.SUPPORTURL }.OrderBy(l => l),
				File.ReadAllLines(opened).OrderBy(l => l));
		}

		[Fact]
		public void AFileAddedTwiceStandsOnceUntilRemoved()
		{
			App.Start();
			string a = App.File("a.mbox", App.Mbox(1));
			App.Open("click AddFileClick", a);
			Assert.Contains("alert (Warning): Already Exists |", App.Open("click AddFileClick", a));
			Assert.Contains($"  [ ] Desktop\n    [ ] {a}\nRPaneTable", App.Show());
			// Among several, the file already there is passed over and the others are added.
			string b = App.File("b.mbox", App.Mbox(1));
			App.Open("click AddFileClick", $"{a};{b}");
			Assert.Contains($"  [ ] Desktop\n    [ ] {a}\n    [ ] {b}\nRPaneTable", App.Show());
			// Row 2 is b, after Desktop and a; removing it leaves a at row 1 for the next check.
			App.Do("check TreeOutlineView 2", "click RemoveItemClick");

			App.Do("check TreeOutlineView 1", "click RemoveItemClick");
			App.Open("click AddFileClick", a);
			Assert.Contains($"  [ ] Desktop\n    [ ] {a}\nRPaneTable", App.Show());
		}

		[Fact]
		public void QuittingTheTrialEditionOffersTheExitDialogOnce()
		{
			App.Start();
			try
			{
				Assert.Contains("window: Exit\n", App.Do("quit"));
				Assert.False(NSApplication.SharedApplication.Terminated);

				App.Do("click ExitImageClick");
				Assert.StartsWith("window: TalsaTix MBOX Splitter v1.0.3 (Demo)\n", App.Show());
				App.Do("quit");
				Assert.True(NSApplication.SharedApplication.Terminated);
			}
			finally
			{
				// Later tests share this static state, so it is put back to 0 even when an
				// assertion fails.
				Constants.flag = 0;
			}
		}
	}
}

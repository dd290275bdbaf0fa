/*
 * Splits mbox files through the Save dialog as a user would, and tests the filter helpers directly
 * through ViewController and the static Constants fields they read. Split fills the dialog with
 * gestures, waits for the trial notice that ends each split, and returns the single <time> folder
 * under a fresh destination. The messages come from App.Mbox, so each one has a known sender,
 * recipient, subject, date and size.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Mbox;
using MsgViewer;
using Xunit;

namespace TalsaTixMBOXSplitter.Tests
{
	// Splitting through the save dialog and its notification, and the filter rules that it rests on.
	public class SplitTests
	{
		// Adds the file and checks it, the last row of the tree.
		static void AddAndCheck(string mbox)
		{
			App.Open("click AddFileClick", mbox);
			string[] lines = App.Show().Split('\n');
			// The tree's rows follow the line "TreeOutlineView: " and end just before RPaneTable,
			// so the last row's index is the gap between the two lines less 2; with Desktop and
			// one file, the two lines sit at 0 and 3, giving row 1.
			App.Do("check TreeOutlineView " + (Array.FindIndex(lines, l => l.StartsWith("RPaneTable")) - Array.IndexOf(lines, "TreeOutlineView: ") - 2));
		}

		/// <summary>
		/// Counts the trial notices printed so far, plus one; only its growth is used, to tell that
		/// a split has finished.
		/// </summary>
		static int Splits() => App.Output.Split("alert (Informational): Trial version").Length;

		// Saves the checked files into a fresh folder, with the dialog filled by the gestures; returns the
		// <time> folder that the split wrote into.
		static string Split(params string[] dialog)
		{
			string destination = Path.Combine(App.Home, "D" + Guid.NewGuid().ToString("N"));
			int splits = Splits();
			App.Do("click SaveClick", "type SavingDestPathText " + destination);
			App.Do(dialog);
			App.Do("click SaveButtonClick");
			App.WaitFor(() => Splits() > splits);
			// The destination is new on each call, so the split's folder is the only one in it;
			// Single fails otherwise.
			return Directory.GetDirectories(destination).Single();
		}

		static string[] Subjects(string mbox) =>
			File.ReadAllLines(mbox).Where(l => l.StartsWith("Subject: ")).Select(l => l.Substring(9)).ToArray();

		[Fact]
		public void TheTrialSplitWritesTheFirst25MessagesAsTheyWere()
		{
			App.Start();
			string p = App.File("p.mbox", App.Mbox(30));
			AddAndCheck(p);
			// A file with no message is passed over, and let go of.
			string notes = App.File("notes.mbox", "notes\n");
			AddAndCheck(notes);
			string folder = Split();
			// IsOpen lists /proc/self/fd, the descriptors that this process holds open.
			Assert.False(App.IsOpen(notes));
			Assert.False(App.IsOpen(Path.Combine(folder, "notes.mbox")));

			// The trial stops after 25 of the 30 messages, and the copy equals App.Mbox's text for
			// 25 messages, From_ lines included.
			Assert.Equal(App.Mbox(25), File.ReadAllText(Path.Combine(folder, "p.mbox")));
			Assert.Contains($"Tab22Table: File | Total Items | Exported Items | Status\n  {p} | 30 | 25 | Complete\n", App.Show());
			Assert.Contains("alert (Informational): Conversion Complete |", App.Output);
			Assert.Contains("Total Emails Converted : 25/30", File.ReadAllText(Path.Combine(App.Home, "Desktop/TalsaTix/MBOXSplitter/SavingLog.txt")));
		}

		[Fact]
		public void SplittingBySizeCutsTheFileIntoParts()
		{
			App.Start();
			AddAndCheck(App.File("q.mbox", App.Mbox(6, 560)));
			string folder = Split("click Check4Button", "type Check4SizeText 150", "pick Check4SizeTypePopUp 1");
			// Each part starts at 100 KB, as CheckSize counts it, and takes messages of about 42 KB while under 150 KB.
			Assert.Equal(new[] { "q.mbox", "q_1.mbox", "q_2.mbox", "q_3.mbox" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
			Assert.Equal(new[] { "Message 0" }, Subjects(Path.Combine(folder, "q.mbox")));
			Assert.Equal(new[] { "Message 1", "Message 2" }, Subjects(Path.Combine(folder, "q_1.mbox")));
			Assert.Equal(new[] { "Message 5" }, Subjects(Path.Combine(folder, "q_3.mbox")));
		}

		[Fact]
		public void SplittingSeveralFilesBySizeStartsEachAfreshAndKeepsToTheOtherFilters()
		{
			App.Start();
			AddAndCheck(App.File("p.mbox", App.Mbox(5, 560)));
			AddAndCheck(App.File("q.mbox", App.Mbox(6, 560)));
			string[] bySize = { "click Check4Button", "type Check4SizeText 150", "pick Check4SizeTypePopUp 1" };
			string folder = Split(bySize);
			Assert.Equal(new[] { "Message 0" }, Subjects(Path.Combine(folder, "q.mbox")));
			Assert.Equal(new[] { "Message 1", "Message 2" }, Subjects(Path.Combine(folder, "q_1.mbox")));

			// Messages from 1 to 3 March: a message past the size that the dates leave out starts no part.
			folder = Split(bySize.Concat(new[] { "click Check5Button", "type Check3SDPicker 2022-03-01", "type Check3EDPicker 2022-03-04" }).ToArray());
			// Message i is dated 1 March plus i days and the end day is left out, so only messages
			// 0 to 2 of each file qualify, giving two parts per file.
			Assert.Equal(new[] { "p.mbox", "p_1.mbox", "q.mbox", "q_1.mbox" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
			Assert.Equal(new[] { "Message 1", "Message 2" }, Subjects(Path.Combine(folder, "p_1.mbox")));
		}

		[Fact]
		public void SenderRecipientAndSubjectFiltersKeepJustTheMatchingMessages()
		{
			App.Start();
			AddAndCheck(App.File("p.mbox", App.Mbox(12)));
			// Of the senders containing sender1 (1, 10 and 11), message 10 goes to to0 and message
			// 1 has another subject, which leaves 11; TO1 matches to1 despite its case.
			string folder = Split("click Check1Button", "type Check1TextField sender1", "click Check2Button",
				"type Check2TextField x@y.example, TO1@t.example", "click Check3Button", "type Check3TextField Message 11");
			Assert.Equal(new[] { "Message 11" }, Subjects(Path.Combine(folder, "p.mbox")));
		}

		[Fact]
		public void ASecondSplitLandsInItsOwnFolderRoot()
		{
			App.Start();
			App.File("f/s/r.mbox", App.Mbox(2));
			App.Open("click AddFolderClick", Path.Combine(App.Home, "f"));
			// The folder's tree fills in the background, so the test waits until s is shown before
			// checking row 1, the folder f.
			App.WaitFor("      [ ] s\n");
			App.Do("check TreeOutlineView 1");
			// The split keeps each file's path below the parent of the added folder.
			Assert.True(File.Exists(Path.Combine(Split(), "f/s/r.mbox")));

			// Unchecking f leaves only p.mbox for the second split, and it lands at the root of
			// that split's own folder.
			App.Do("check TreeOutlineView 1");
			AddAndCheck(App.File("p.mbox", App.Mbox(2)));
			Assert.True(File.Exists(Path.Combine(Split(), "p.mbox")));
		}

		[Fact]
		public void SavingWithoutACheckedFileOrADestinationSaysWhatIsMissing()
		{
			App.Start();
			string destination = Path.Combine(App.Home, "D");
			Assert.Contains("alert (Warning): Details Missing | You have not selected any file/folders.",
				App.Do("click SaveClick", "type SavingDestPathText " + destination, "click SaveButtonClick"));
			// No folder is created when the warning stops the save.
			Assert.False(Directory.Exists(destination));

			Assert.Contains("alert (Warning): Details Missing | Please select the destination folder.", App.Do("click SaveClick", "click SaveButtonClick"));
			// The Save window stays at the front after the warning.
			Assert.StartsWith("window: Save\n", App.Show());
		}

		[Fact]
		public void CheckDateKeepsTheStartDayAndLeavesTheEndDayOut()
		{
			var controller = new ViewController(IntPtr.Zero);
			Constants.Check3SD = new DateTime(2022, 3, 5, 12, 0, 0);
			Constants.Check3ED = new DateTime(2022, 3, 10, 12, 0, 0);
			// The bounds fall at noon, yet the comparison goes by day: late on 4 March is out,
			// midnight on 5 March is in, late on 9 March is in and midnight on 10 March is out.
			Assert.False(controller.CheckDate(new DateTime(2022, 3, 4, 23, 59, 0)));
			Assert.True(controller.CheckDate(new DateTime(2022, 3, 5, 0, 0, 0)));
			Assert.True(controller.CheckDate(new DateTime(2022, 3, 9, 23, 59, 0)));
			Assert.False(controller.CheckDate(new DateTime(2022, 3, 10, 0, 0, 0)));
		}

		static MailMessage Message(params string[] attachments)
		{
			var mbox = new StringBuilder("From a@a.example Tue Mar  1 10:00:00 2022\nFrom: a@a.example\nSubject: s\nContent-Type: multipart/mixed; boundary=b\n\n--b\nContent-Type: text/plain\n\nbody\n");
			foreach (string attachment in attachments)
			{
				string[] nameAndSize = attachment.Split(':');
				// Each name:size pair adds an attachment of that many x characters; in MIME the
				// line break before the next boundary belongs to the boundary, so the content is
				// exactly that size.
				mbox.Append($"--b\nContent-Type: application/octet-stream\nContent-Disposition: attachment; filename={nameAndSize[0]}\n\n{new string('x', int.Parse(nameAndSize[1]))}\n");
			}
			mbox.Append("--b--\n\n");
			return new MboxrdStorageReader(new MemoryStream(Encoding.ASCII.GetBytes(mbox.ToString())), false).ReadNextMessage();
		}

		static bool CheckAtt(int check61, int check62, int[] types, string extStr, int check63, params string[] attachments)
		{
			Constants.Check61 = check61;
			Constants.Check62 = check62;
			Constants.Check621 = types[0];
			Constants.Check622 = types[1];
			Constants.Check623 = types[2];
			Constants.Check624 = types[3];
			Constants.extStr = extStr;
			Constants.Check63 = check63;
			MailMessage message = Message(attachments);
			// The Constants fields are static, so each call sets every attachment filter afresh
			// before it checks the message in both its mail and MAPI forms.
			return new ViewController(IntPtr.Zero).CheckAtt(message, MapiMessage.FromMailMessage(message, MapiConversionOptions.UnicodeFormat));
		}

		[Fact]
		public void CheckAttTakesMessagesByTheirAttachments()
		{
			int[] none = { 0, 0, 0, 0 }, doc = { 1, 0, 0, 0 }, xls = { 0, 1, 0, 0 }, pdf = { 0, 0, 1, 0 }, other = { 0, 0, 0, 1 };
			Constants.savingDestPath = Path.Combine(Path.GetTempPath(), "mboxsplitter-tests");
			Constants.Check63SizeDoubleAtt1 = 1;
			Constants.Check63SizeTypeAtt1 = 1;
			Constants.Check63SizeDoubleAtt2 = 2;
			Constants.Check63SizeTypeAtt2 = 1;

			// 61: without attachments.
			Assert.True(CheckAtt(1, 0, none, "", 0));
			Assert.False(CheckAtt(1, 0, none, "", 0, "a.pdf:10"));
			// 62: with attachments of the checked types; with none checked, any message.
			Assert.True(CheckAtt(0, 1, doc, "", 0, "a.txt:1", "r.DOCX:1"));
			Assert.True(CheckAtt(0, 1, xls, "", 0, "s.xls:1"));
			Assert.True(CheckAtt(0, 1, pdf, "", 0, "a.pdf:1"));
			// Only the last extension counts.
			Assert.False(CheckAtt(0, 1, pdf, "", 0, "a.pdf.txt:1"));
			Assert.True(CheckAtt(0, 1, other, ".csv,.png", 0, "n.csv:1"));
			Assert.False(CheckAtt(0, 1, other, ".csv,.png", 0, "n.gif:1"));
			Assert.True(CheckAtt(0, 1, none, "", 0));
			// 63: an attachment whose size lies strictly between the two sizes (1 KB and 2 KB).
			Assert.True(CheckAtt(0, 0, none, "", 1, "a.bin:10", "b.bin:1500"));
			// Attachments of exactly 1024 and 2048 bytes lie on the bounds and are not taken,
			// while the 1500-byte attachment above lay between them and was.
			Assert.False(CheckAtt(0, 0, none, "", 1, "a.bin:1024", "b.bin:2048"));
		}
	}
}

/*
 * Loads one mbox file holding three messages, selects it in the tree and checks the message table
 * and the detail panes. Load is the shared setup, and both tests wait until the footer reads 3 / 3
 * before asserting. Each message covers one case: a multipart mail with Cc, Bcc and two
 * attachments, a body with quoted From lines, and an HTML body.
 */
using System.IO;
using Xunit;

namespace TalsaTixMBOXSplitter.Tests
{
	// Viewing a file's messages and a message's details, through the storyboard-made ViewController.
	public class ViewingTests
	{
		/// <summary>
		/// The first message has two Received headers, and the expected output uses the first one
		/// listed. The other two messages have no Received header.
		/// </summary>
		const string Messages = @"From alice@a.example Tue Mar  1 10:00:00 2022
From: Alice Smith <alice@a.example>
To: bob@b.example
Cc: Dan Cole <dan@d.example>, eve@e.example
Bcc: Frank <frank@f.example>
Subject: Files
Date: Tue, 1 Mar 2022 10:00:00 +0000
Received: from mx by mail; Tue, 1 Mar 2022 10:05:00 +0000
Received: from a by mx; Tue, 1 Mar 2022 10:02:00 +0000
Content-Type: multipart/mixed; boundary=""b""

--b
Content-Type: text/plain

See the files.
--b
Content-Type: application/pdf
Content-Disposition: attachment; filename=a.pdf
Content-Transfer-Encoding: base64

JVBERi0xLjQ=
--b
Content-Type: text/plain
Content-Disposition: attachment; filename=b.txt

b
--b--

From bob@b.example Wed Mar  2 11:00:00 2022
From: bob@b.example
To: alice@a.example
Subject: Quoting
Date: Wed, 2 Mar 2022 11:00:00 +0000

>From here
>>From there

From carol@c.example Thu Mar  3 12:00:00 2022
From: carol@c.example
To: alice@a.example
Subject: Html
Date: Thu, 3 Mar 2022 12:00:00 +0000
Content-Type: text/html

<html><style>p {}</style><p>Hello &amp; welcome</p></html>

";

		static void Load()
		{
			App.Start();
			// A verbatim string keeps the source file's line endings, so CRLF is turned into LF
			// first.
			App.Open("click AddFileClick", App.File("m.mbox", Messages.Replace("\r\n", "\n")));
			// Row 0 is Desktop, so row 1 is the added file.
			App.Do("row TreeOutlineView 1");
		}

		[Fact]
		public void ClickingAFileListsItsMessages()
		{
			Load();
			string shown = App.WaitFor("FooterLabelText: Items: 3 / 3\n");
			// Only the first message shows the Att.png marker, and its display name is quoted.
			// Without a Received header, the Received column repeats the sent time.
			Assert.Contains("RPaneTable: Att | From | To | Subject | Sent | Received\n"
				+ "  Att.png | \"Alice Smith\" <alice@a.example> | bob@b.example | Files | 03/01/2022 10:00:00 | 03/01/2022 10:05:00\n"
				+ "   | bob@b.example | alice@a.example | Quoting | 03/02/2022 11:00:00 | 03/02/2022 11:00:00\n"
				+ "   | carol@c.example | alice@a.example | Html | 03/03/2022 12:00:00 | 03/03/2022 12:00:00\n", shown);
			// Once the messages are listed, the mbox file is no longer held open.
			Assert.False(App.IsOpen(Path.Combine(App.Home, "m.mbox")));
		}

		[Fact]
		public void ClickingAMessageShowsItsHeadersAttachmentsAndBody()
		{
			Load();
			App.WaitFor("FooterLabelText: Items: 3 / 3\n");
			// Cc and Bcc show the display name where there is one and the address otherwise,
			// joined by "; ". Each attachment name ends with "; ". Tab1Date shows the Received
			// time, not the Date header.
			Assert.Contains("Tab1From: \"Alice Smith\" <alice@a.example>\nTab1To: bob@b.example\nTab1Sub: Files\nTab1Date: 03/01/2022 10:05:00\n"
				+ "Tab1Cc: Dan Cole; eve@e.example\nTab1Bcc: Frank\nTab1Att: a.pdf; b.txt; \nMailBodyTextView: See the files.\n", App.Do("row RPaneTable 0", "show"));
			// One leading > is stripped from each quoted From line: ">From" becomes "From" and
			// ">>From" becomes ">From". The second line is printed with a four-space indent.
			Assert.Contains("MailBodyTextView: From here\n    >From there\n", App.Do("row RPaneTable 1", "show"));
			// The HTML tags and the style block's text are dropped, and &amp; is decoded.
			Assert.Contains("MailBodyTextView: Hello & welcome\n", App.Do("row RPaneTable 2", "show"));
		}
	}
}

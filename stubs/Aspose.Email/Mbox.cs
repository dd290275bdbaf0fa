// Stand-in for Aspose.Email's mbox storage (a paid library that may not be used): reads and writes
// mboxrd files, handing each message's MIME work on to MimeKit. Only the members that the project calls.
using System;
using System.Globalization;
using System.IO;
using MimeKit;

namespace Aspose.Email.Storage.Mbox
{
	static class MboxLines
	{
		// One line with its end of line, or null at the end of the stream.
		internal static byte[] Read(Stream stream)
		{
			var line = new MemoryStream();
			int b;
			while ((b = stream.ReadByte()) != -1)
			{
				line.WriteByte((byte)b);
				if (b == '\n')
					break;
			}
			return line.Length == 0 ? null : line.ToArray();
		}

		// Whether the line starts with "From " after `quotes` '>' characters and no other.
		internal static bool IsFrom(byte[] line, out int quotes)
		{
			quotes = 0;
			while (quotes < line.Length && line[quotes] == '>')
				quotes++;
			return line.Length >= quotes + 5 && line[quotes] == 'F' && line[quotes + 1] == 'r' && line[quotes + 2] == 'o'
				&& line[quotes + 3] == 'm' && line[quotes + 4] == ' ';
		}

		internal static bool IsBlank(byte[] line) => line.Length == 1 || (line.Length == 2 && line[0] == '\r');
	}

	public class MboxrdStorageReader : IDisposable
	{
		readonly Stream stream;
		readonly bool leaveOpen;
		bool started, atEnd, lastBlank = true;

		public MboxrdStorageReader(Stream stream, bool leaveOpen)
		{
			this.stream = stream;
			this.leaveOpen = leaveOpen;
		}

		// The next From_ line: a line that starts with "From ", at the start or after a blank line.
		bool IsSeparator(byte[] line)
		{
			bool separator = lastBlank && MboxLines.IsFrom(line, out int quotes) && quotes == 0;
			lastBlank = MboxLines.IsBlank(line);
			return separator;
		}

		// The stream's next message, or null after the last.
		public MailMessage ReadNextMessage()
		{
			byte[] line;
			if (!started)
			{
				started = true;
				while ((line = MboxLines.Read(stream)) != null && !IsSeparator(line)) { }
				atEnd = line == null;
			}
			if (atEnd)
				return null;

			var message = new MemoryStream();
			byte[] last = null;
			while ((line = MboxLines.Read(stream)) != null && !IsSeparator(line))
			{
				if (last != null)
					message.Write(last, 0, last.Length);
				// mboxrd: a quoted From line loses one '>'.
				last = MboxLines.IsFrom(line, out int quotes) && quotes > 0 ? line[1..] : line;
			}
			atEnd = line == null;
			// The blank line after each message belongs to the mbox, not to the message.
			if (last != null && !MboxLines.IsBlank(last))
				message.Write(last, 0, last.Length);
			message.Position = 0;
			return new MailMessage(MimeMessage.Load(message));
		}

		public int GetTotalItemsCount()
		{
			int count = 0;
			byte[] line;
			while ((line = MboxLines.Read(stream)) != null)
				if (IsSeparator(line))
					count++;
			return count;
		}

		public void Dispose()
		{
			if (!leaveOpen)
				stream.Dispose();
		}
	}

	public abstract class MboxStorageWriter : IDisposable
	{
		readonly Stream stream;
		readonly bool leaveOpen;

		protected MboxStorageWriter(Stream stream, bool leaveOpen)
		{
			this.stream = stream;
			this.leaveOpen = leaveOpen;
		}

		// Appends a From_ line and the message, a '>' added to each line that matches ^>*From .
		public void WriteMessage(MailMessage message)
		{
			DateTime date = message.Date;
			string from = string.Format(CultureInfo.InvariantCulture, "From {0} {1:ddd MMM} {2,2} {1:HH:mm:ss yyyy}\n",
				message.From?.Address ?? "MAILER-DAEMON", date, date.Day);
			var eml = new MemoryStream();
			message.Save(eml, SaveOptions.DefaultEml);
			eml.Position = 0;
			var output = new MemoryStream();
			output.Write(System.Text.Encoding.ASCII.GetBytes(from));
			byte[] line = null;
			byte[] last = null;
			while ((line = MboxLines.Read(eml)) != null)
			{
				if (MboxLines.IsFrom(line, out _))
					output.WriteByte((byte)'>');
				output.Write(line, 0, line.Length);
				last = line;
			}
			if (last != null && last[last.Length - 1] != '\n')
				output.WriteByte((byte)'\n');
			output.WriteByte((byte)'\n');
			output.WriteTo(stream);
			stream.Flush();
		}

		public void Dispose()
		{
			if (stream.CanWrite)
				stream.Flush();
			if (!leaveOpen)
				stream.Dispose();
		}
	}

	public class MboxrdStorageWriter : MboxStorageWriter
	{
		public MboxrdStorageWriter(Stream stream, bool leaveOpen) : base(stream, leaveOpen) { }
	}
}

// Stand-in for Aspose.Email's MAPI view of a message (a paid library that may not be used),
// handing the MIME work on to MimeKit. Only the members that the project calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MimeKit;
using MimeKit.IO;
using MimeKit.Text;
using MimeKit.Utils;

namespace Aspose.Email.Mapi
{
	public class MapiConversionOptions
	{
		public static MapiConversionOptions UnicodeFormat { get; } = new MapiConversionOptions();
	}

	public static class MapiPropertyTag
	{
		public const long PR_MESSAGE_SIZE = 0x0E080003;
	}

	public class MapiAttachment
	{
		readonly MimePart part;

		internal MapiAttachment(MimePart part) { this.part = part; }

		public string LongFileName => part.FileName;
		public string DisplayName => part.FileName;
		public string FileName => part.FileName;

		// Writes the attachment's decoded content.
		public void Save(Stream stream) => part.Content.DecodeTo(stream);
	}

	public class MapiMessage
	{
		public string Body { get; private set; }
		public string DisplayCc { get; private set; }
		public string DisplayBcc { get; private set; }
		public DateTime DeliveryTime { get; private set; }
		public List<MapiAttachment> Attachments { get; private set; }
		public Dictionary<long, long> Properties { get; } = new Dictionary<long, long>();

		public static MapiMessage FromMailMessage(MailMessage message, MapiConversionOptions options)
		{
			MimeMessage mime = message.Message;
			var size = new MeasuringStream();
			mime.WriteTo(MailMessage.Unix, size);
			var received = mime.Headers.Where(h => h.Id == HeaderId.Received)
				.Select(h => DateUtils.TryParse(h.Value.Substring(h.Value.LastIndexOf(';') + 1), out DateTimeOffset date) ? date : (DateTimeOffset?)null)
				.Where(d => d != null).ToList();
			var mapi = new MapiMessage
			{
				Body = mime.TextBody ?? HtmlText(mime.HtmlBody ?? ""),
				DisplayCc = Display(mime.Cc),
				DisplayBcc = Display(mime.Bcc),
				DeliveryTime = (received.Count > 0 ? received.Max().Value : mime.Date).DateTime,
				Attachments = mime.Attachments.OfType<MimePart>().Select(p => new MapiAttachment(p)).ToList()
			};
			mapi.Properties[MapiPropertyTag.PR_MESSAGE_SIZE] = size.Length;
			return mapi;
		}

		// The recipients' names, else their addresses.
		static string Display(InternetAddressList list) =>
			string.Join("; ", list.Mailboxes.Select(m => string.IsNullOrEmpty(m.Name) ? m.Address : m.Name));

		// The text of an HTML body: its data, without scripts and styles, a line a paragraph or break.
		static string HtmlText(string html)
		{
			var text = new StringBuilder();
			var tokenizer = new HtmlTokenizer(new StringReader(html));
			bool skip = false;
			while (tokenizer.ReadNextToken(out HtmlToken token))
			{
				if (token is HtmlTagToken tag)
				{
					if (tag.Id == HtmlTagId.Script || tag.Id == HtmlTagId.Style)
						skip = !tag.IsEndTag;
					else if (tag.Id == HtmlTagId.Br || (tag.IsEndTag && (tag.Id == HtmlTagId.P || tag.Id == HtmlTagId.Div)))
						text.Append('\n');
				}
				else if (token is HtmlDataToken data && !skip)
					text.Append(data.Data);
			}
			return text.ToString().Trim();
		}
	}
}

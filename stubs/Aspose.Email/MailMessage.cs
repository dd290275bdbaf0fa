// Stand-in for Aspose.Email (a paid library that may not be used): the mail message and its addresses,
// handing the MIME work on to MimeKit. Only the members that the project calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MimeKit;

namespace Aspose.Email
{
	public class SaveOptions
	{
		public static SaveOptions DefaultEml { get; } = new SaveOptions();
	}

	public class MailAddress
	{
		readonly MailboxAddress mailbox;

		public MailAddress(string address) : this(MailboxAddress.Parse(address)) { }

		internal MailAddress(MailboxAddress mailbox) { this.mailbox = mailbox; }

		public string Address => mailbox.Address;

		public override string ToString() => mailbox.ToString();
	}

	public class MailAddressCollection : List<MailAddress>
	{
		internal MailAddressCollection(InternetAddressList list) : base(list.Mailboxes.Select(m => new MailAddress(m))) { }

		public new bool Contains(MailAddress address) =>
			this.Any(a => string.Equals(a.Address, address.Address, StringComparison.OrdinalIgnoreCase));

		public override string ToString() => string.Join(", ", this);
	}

	public class MailMessage
	{
		internal static readonly FormatOptions Unix = FormatOptions.Default.Clone();

		static MailMessage() { Unix.NewLineFormat = NewLineFormat.Unix; }

		internal MailMessage(MimeMessage message) { Message = message; }

		internal MimeMessage Message { get; }

		public MailAddress From => Message.From.Mailboxes.Select(m => new MailAddress(m)).FirstOrDefault();
		public MailAddressCollection To => new MailAddressCollection(Message.To);
		public string Subject => Message.Subject ?? "";
		public DateTime Date => Message.Date.DateTime;
		/// <summary>
		/// Setting this changes nothing that Save writes in this stub; in Aspose.Email it sets the
		/// encoding of the body.
		/// </summary>
		public Encoding BodyEncoding { get; set; }

		// Writes the message as EML.
		public void Save(Stream stream, SaveOptions options) => Message.WriteTo(Unix, stream);
	}

	// No licence is ever valid here: every call refuses, as a licence check with no licence does.
	public class License
	{
		public void SetLicense(Stream stream) => throw new InvalidOperationException("The Aspose.Email stand-in takes no licence.");
	}
}

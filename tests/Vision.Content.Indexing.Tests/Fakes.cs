/*
 * In-memory implementations of the configuration, recipient, message and attachment interfaces,
 * which the indexing tests feed to the index writer. Each Attachment constructor writes its
 * content as a file under root and adds itself to the parent message's Files list, which
 * Attachments returns. So a message must be built before its attachments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Vision.Common;
using Vision.Common.Enums;
using Vision.Common.Identifiers;
using Vision.Common.Storage;

namespace Vision.Content.Indexing.Tests
{
	/// <summary>
	/// Configuration held in memory; tags that share a stored value share an entry.
	/// </summary>
	public class MemoryConfiguration : IConfiguration
	{
		/// <summary>
		/// The dictionary is keyed by the enum, so two tag names with the same numeric value are
		/// one key, and setting either one changes both.
		/// </summary>
		private Dictionary<ConfigurationTags, string[]> _Values = new Dictionary<ConfigurationTags, string[]>();
		private string _Root;

		public MemoryConfiguration(string root)
		{
			_Root = root;
		}

		public string IndexDataLocation { get { return _Root; } }

		/// <summary>
		/// Gives the first stored value, or "" when the tag is unset or was set to an empty array.
		/// </summary>
		public string GetTagValue(ConfigurationTags tag) { return GetTagValues(tag).Length > 0 ? GetTagValues(tag)[0] : ""; }

		public string[] GetTagValues(ConfigurationTags tag) { return _Values.ContainsKey(tag) ? _Values[tag] : new string[0]; }

		public void SetTagValue(ConfigurationTags tag, string val) { _Values[tag] = new[] { val }; }

		public void SetTagValue(ConfigurationTags tag, string[] val) { _Values[tag] = val; }

		/// <summary>
		/// A date is stored as its tick count in decimal text.
		/// </summary>
		public void SetTagValue(ConfigurationTags tag, DateTime val) { SetTagValue(tag, val.Ticks.ToString()); }

		public MemoryConfiguration Copy()
		{
			MemoryConfiguration copy = new MemoryConfiguration(_Root);
			// The copy gets its own dictionary, so a tag set on it leaves the original unchanged.
			// The value arrays are shared, but the setters replace arrays rather than change them.
			copy._Values = new Dictionary<ConfigurationTags, string[]>(_Values);
			return copy;
		}
	}

	class Address : IRecipient
	{
		public Address(string name, string smtp, RECIPIENT type = RECIPIENT.RECIPIENT_TO)
		{
			DisplayName = name;
			SMTPAddress = smtp;
			Type = type;
		}

		public string DisplayName { get; }
		public string SMTPAddress { get; }
		public string NativeAddress { get { return SMTPAddress; } }
		public RECIPIENT Type { get; }
	}

	class Message : IMessage
	{
		public Message(long id, Guid store, DateTime sent, Address from, Address[] to, string subject, string body)
		{
			Identifier = new ItemPrimaryKey2(id);
			StoreKey = store;
			DateSent = sent;
			// Received is always one hour after sent, so sorting by either date puts the messages
			// in the same order.
			DateReceived = sent.AddHours(1);
			Senders = new[] { from };
			Recipients = to;
			Subject = subject;
			Body = body;
		}

		public string Subject, Body;
		/// <summary>
		/// Filled by the Attachment constructor; Attachments returns this same list.
		/// </summary>
		public List<IAttachment> Files = new List<IAttachment>();

		public ItemPrimaryKey2 Identifier { get; }
		public Guid StoreKey { get; }
		public MessageShortTermIdentifier ShortTermIdentifier { get { return MessageShortTermIdentifier.Construct(Identifier.Identifier, StoreKey); } }
		public bool Journaled { get { return false; } }
		public int IndexVersion { get { return 1; } }
		public DateTime DateSent { get; }
		public DateTime DateReceived { get; }
		public IEnumerable Recipients { get; }
		public IEnumerable Senders { get; }
		public IEnumerable Attachments { get { return Files; } }
		public TextReader OpenTextBody() { return new StringReader(Body); }
		public TextReader OpenSubject() { return new StringReader(Subject); }
	}

	/// <summary>
	/// An attachment kept as a file below root, as the archive keeps it.
	/// </summary>
	class Attachment : IAttachment
	{
		public Attachment(Message parent, int id, string root, string displayName, string content)
		{
			Identifier = new ItemPrimaryKey2(id);
			MessageIdentifier = parent.Identifier;
			StoreKey = parent.StoreKey;
			Root = root;
			DisplayName = displayName;
			Extension = Path.GetExtension(displayName).TrimStart('.');
			// Data holds the UTF-8 name of the file, "<id>.dat", not its content. The content is
			// written to that file under root.
			Data = Encoding.UTF8.GetBytes(id + ".dat");
			File.WriteAllText(Path.Combine(root, id + ".dat"), content);
			parent.Files.Add(this);
		}

		public ItemPrimaryKey2 Identifier { get; }
		public ItemPrimaryKey2 MessageIdentifier { get; }
		/// <summary>
		/// Every attachment reports store identifier 7.
		/// </summary>
		public ItemPrimaryKey2 StoreIdentifier { get { return new ItemPrimaryKey2(7); } }
		public Guid StoreKey { get; }
		/// <summary>
		/// The identifier is narrowed to int for the short-term identifier.
		/// </summary>
		public AttachmentShortTermIdentifier ShortTermIdentifier { get { return AttachmentShortTermIdentifier.Construct((int)Identifier.Identifier, MessageIdentifier.Identifier, StoreKey); } }
		public int IndexVersion { get { return 1; } }
		public int Type { get { return (int)DataLocation.DataHtfsFile; } }
		public string DisplayName { get; }
		public string Extension { get; }
		public string Root { get; }
		public byte[] Data { get; }
	}
}

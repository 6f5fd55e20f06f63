using System;
using System.Collections;
using System.IO;
using Vision.Common.Identifiers;

namespace Vision.Common
{
	/// <summary>
	/// An archived message as the content indexer reads it.
	/// </summary>
	public interface IMessage
	{
		ItemPrimaryKey2 Identifier { get; }

		Guid StoreKey { get; }

		MessageShortTermIdentifier ShortTermIdentifier { get; }

		bool Journaled { get; }

		int IndexVersion { get; }

		DateTime DateSent { get; }

		DateTime DateReceived { get; }

		/// <summary>
		/// IRecipient items.
		/// </summary>
		IEnumerable Recipients { get; }

		/// <summary>
		/// IAddress items.
		/// </summary>
		IEnumerable Senders { get; }

		/// <summary>
		/// IAttachment items.
		/// </summary>
		IEnumerable Attachments { get; }

		TextReader OpenTextBody();

		TextReader OpenSubject();
	}
}

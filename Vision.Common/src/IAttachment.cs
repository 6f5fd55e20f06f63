using System;
using Vision.Common.Identifiers;

namespace Vision.Common
{
	/// <summary>
	/// An archived attachment as the content indexer reads it.
	/// </summary>
	public interface IAttachment
	{
		ItemPrimaryKey2 Identifier { get; }

		ItemPrimaryKey2 MessageIdentifier { get; }

		ItemPrimaryKey2 StoreIdentifier { get; }

		Guid StoreKey { get; }

		AttachmentShortTermIdentifier ShortTermIdentifier { get; }

		int IndexVersion { get; }

		/// <summary>
		/// Where the data is kept (a DataLocation value).
		/// </summary>
		int Type { get; }

		string DisplayName { get; }

		string Extension { get; }

		/// <summary>
		/// The attachment root folder; for file-system data, Data holds the path below it.
		/// </summary>
		string Root { get; }

		byte[] Data { get; }
	}
}

using Vision.Common.Storage;

namespace Vision.Common.Enums {
	/// <summary>
	/// Entry flags tested against a message's stored Flags (MessageFlags). A message that is not
	/// archived any more is one flagged Deleted.
	/// </summary>
	public static class ENTRYFLAGS{
		public const MessageFlags ENTRYFLAGS_NOTARCHIVE = MessageFlags.Deleted;
	}
}

using Vision.Common.Storage;

namespace Vision.Common
{
	/// <summary>
	/// The account a session runs for, as stored with its logins.
	/// </summary>
	public abstract class Identifier
	{
		public abstract byte[] Data { get; }

		public abstract LoginOrigin Origin { get; }

		public abstract string AccountName { get; }
	}
}

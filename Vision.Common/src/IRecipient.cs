using Vision.Common.Enums;

namespace Vision.Common
{
	/// <summary>
	/// A recipient address of a message, with its TO/CC/BCC type.
	/// </summary>
	public interface IRecipient : IAddress
	{
		RECIPIENT Type { get; }
	}
}

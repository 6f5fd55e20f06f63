namespace Vision.Common
{
	/// <summary>
	/// A sender or receiver address of a message.
	/// </summary>
	public interface IAddress
	{
		string DisplayName { get; }

		string SMTPAddress { get; }

		string NativeAddress { get; }
	}
}

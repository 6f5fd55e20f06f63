namespace Vision.Configuration
{
	/// <summary>
	/// A user picked in a directory tree.
	/// </summary>
	public interface ISelectedUser
	{
	}
}

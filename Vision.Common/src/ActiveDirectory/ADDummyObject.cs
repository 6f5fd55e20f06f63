namespace Vision.Common.ActiveDirectory
{
	/// <summary>
	/// Placeholder child of a tree node whose children have not been read from the directory yet.
	/// </summary>
	public class ADDummyObject
	{
	}
}

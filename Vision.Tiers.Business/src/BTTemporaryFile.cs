namespace Vision.Tiers.Business
{
	using Vision.Common.IO;

	/// <summary>
	/// Holds attachment data on its way into the archive.
	/// </summary>
	public class BTTemporaryFile : TempFile
	{
	}

	/// <summary>
	/// The holder chosen for attachments under 10 MB.
	/// </summary>
	public class BTMemTemporaryFile : BTTemporaryFile
	{
	}
}

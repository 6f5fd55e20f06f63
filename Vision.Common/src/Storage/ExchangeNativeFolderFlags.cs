namespace Vision.Common.Storage
{
	/// <summary>
	/// Folder flags of archived Exchange folders, as constants of FolderFlags so they test a
	/// folder's stored Flags.
	/// </summary>
	public static class ExchangeNativeFolderFlags
	{
		public const FolderFlags Root = FolderFlags.Root;
	}
}

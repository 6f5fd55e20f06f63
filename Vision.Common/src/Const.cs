namespace Vision.Common
{
	/// <summary>
	/// Flags shared by the MAPI calls.
	/// </summary>
	public static class Const
	{
		public const uint MAPI_UNICODE = 0x80000000;
	}
}

/*
 * Service access rights: single bits, plus four combined masks.
 */
namespace Vision.Common.Services
{
	public enum ServiceRights
	{
		/// <summary>
		/// Read is ReadPermission 131072 plus 1, 4, 8 and 128, which gives 131213.
		/// </summary>
		Read = 131213,
		Write = 131074,
		Execute = 131440,
		FullControl = 983551,
		QueryConfiguration = 1,
		ChangeConfiguration = 2,
		QueryStatus = 4, 
		EnumerateDependents =8,
		Start = 16,
		Stop = 32,
		PauseOrContinue = 64,
		Interrogate = 128,
		SendUserDefinedControl = 256,
		Delete = 65536,
		ReadPermission = 131072,
		ChangePermission = 262144,
		TakeOwnership = 524288
	}
}

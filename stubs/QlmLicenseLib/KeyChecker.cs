// Stand-in for the QlmLicenseLib licence-key library (not served on NuGet): only the members that
// ValvoLio.License.Client.License calls. It knows no key format, so it refuses every key.
using System;

namespace QlmLicenseLib
{
	[Flags]
	public enum KeyState
	{
		Invalid = 1,
		ProductInvalid = 2,
		VersionInvalid = 4,
		MachineInvalid = 8,
		Tampered = 16,
		Expired = 32,
		NeedsActivation = 64,
		Demo = 128,
		Permanent = 256,
		Valid = 512
	}

	public class KeyChecker
	{
		private KeyState _Status = KeyState.Invalid;

		public int Seats
		{
			get { return 0; }
		}

		public int ProductID
		{
			get { return 0; }
		}

		public DateTime Expires
		{
			get { return DateTime.MinValue; }
		}

		public string Check(string licenseKey, string computerID)
		{
			_Status = KeyState.Invalid;
			return "Invalid license key.";
		}

		public int State()
		{
			return (int)_Status;
		}
	}
}

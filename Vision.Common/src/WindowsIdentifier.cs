using System.Security.Principal;
using Vision.Common.Storage;
using WindowsSignIn;

namespace Vision.Common
{
	/// <summary>
	/// A Windows account, identified by the SID of its token.
	/// </summary>
	public class WindowsIdentifier : Identifier
	{
		private WindowsIdentity _Identity;

		/// <summary>
		/// Uses the identity of the current thread or process.
		/// </summary>
		public WindowsIdentifier() : this(WindowsIdentity.GetCurrent())
		{
		}

		public WindowsIdentifier(WindowsIdentity identity)
		{
			_Identity = identity;
		}

		public WindowsIdentity Identity
		{
			get { return _Identity; }
		}

		public byte[] BinarySID
		{
			get
			{
				SecurityIdentifier sid = SignIn.User(_Identity.Token);
				byte[] data = new byte[sid.BinaryLength];
				sid.GetBinaryForm(data, 0);
				return data;
			}
		}

		public override byte[] Data
		{
			get { return BinarySID; }
		}

		public override LoginOrigin Origin
		{
			get { return LoginOrigin.Windows; }
		}

		/// <summary>
		/// "DOMAIN\name".
		/// </summary>
		public override string AccountName
		{
			get { return SignIn.AccountName(_Identity.Token); }
		}
	}
}

using System.Security.Principal;
using Vision.Common.Storage;

namespace Vision.Common
{
	/// <summary>
	/// The Windows account that the security authority knows under the account name of another
	/// identifier (for example when a login was stored under an older SID of that account).
	/// </summary>
	public class LookUpAccountName : Identifier
	{
		private string _AccountName;
		private byte[] _Data;

		public LookUpAccountName(Identifier identifier)
		{
			_AccountName = identifier.AccountName;
			try
			{
				SecurityIdentifier sid = (SecurityIdentifier)new NTAccount(_AccountName).Translate(typeof(SecurityIdentifier));
				_Data = new byte[sid.BinaryLength];
				sid.GetBinaryForm(_Data, 0);
			}
			catch (IdentityNotMappedException)
			{
			}
		}

		/// <summary>
		/// False when no account has the name; Data is null then.
		/// </summary>
		public bool Succes
		{
			get { return _Data != null; }
		}

		public override byte[] Data
		{
			get { return _Data; }
		}

		public override LoginOrigin Origin
		{
			get { return LoginOrigin.Windows; }
		}

		public override string AccountName
		{
			get { return _AccountName; }
		}
	}
}

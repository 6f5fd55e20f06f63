using System.DirectoryServices;

namespace Vision.Common.ActiveDirectory
{
	/// <summary>
	/// An Exchange server object of the directory's configuration.
	/// </summary>
	public class ADExchangeServer : ADObject
	{
		private bool _Dirty;

		internal ADExchangeServer(string prefix, SearchResult result) : base(prefix, result)
		{
		}

		/// <summary>
		/// Set when the server's archiving settings changed and still have to be saved.
		/// </summary>
		public bool Dirty
		{
			get { return _Dirty; }
			set { _Dirty = value; }
		}

		/// <summary>
		/// The name that mailboxes (msExchHomeServerName) and MAPI profiles give the server.
		/// </summary>
		public string LegacyExchangeDN
		{
			get { return Text("legacyExchangeDN"); }
		}
	}
}

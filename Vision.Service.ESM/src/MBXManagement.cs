using System;
using System.Data;
using System.Windows.Forms;
using Vision.Common.ActiveDirectory;
using Vision.Common.MBXManagement;
using Vision.Common.Threading;

namespace Vision.Service.ESM
{
	/// <summary>
	/// One managed mailbox or journal account of a job run (a row of the mailbox management), archived
	/// on a thread of its own.
	/// </summary>
	internal class MBXManagement : ThreadBase
	{
		private DataRow _Row;
		private bool _Journal;

		internal MBXManagement(DataRow row, bool journal)
		{
			_Row = row;
			_Journal = journal;
		}

		/// <summary>
		/// A mailbox whose user the directory no longer holds is logged and left out.
		/// </summary>
		protected override void Run()
		{
			try
			{
				ADUser user = FindUser(_Row);
				if (user == null)
				{
					throw new Exception(string.Format("Mailbox {0} not found", _Row["DN"]));
				}

				if (_Journal)
				{
					new JournalMBX(user, this, _Row, new ADMBXManagementObject(user, (CheckState)Convert.ToInt32(_Row["State"]))).Start();
				}
				else
				{
					new MBX(user, this).Start();
				}
			}
			catch (Exception ex)
			{
				Common.LogException(ex, _Row["DN"].ToString());
			}
		}

		/// <summary>
		/// The user with the row's object GUID (Identifier) in its domain (DomainName); null when
		/// there is none.
		/// </summary>
		internal static ADUser FindUser(DataRow row)
		{
			return ADObject.Initalize((Guid)row["Identifier"], row["DomainName"].ToString(), "LDAP://") as ADUser;
		}
	}
}

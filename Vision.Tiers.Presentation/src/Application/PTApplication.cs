using System;
using System.Reflection;
using System.Data;
using System.ServiceProcess;
using System.Globalization;
using Vision.Common.Storage;
using Vision.Tiers.Business;


using ValvoLio.Management.Databases;

namespace Vision.Tiers.Presentation.Application
{
	/// <summary>

	/// Stores MSSQL information details.
	/// </summary>
	public class PTApplication
	{
		private CultureInfo _Cult;

		#region Service status

		public PTWin32Service ExhangeService
		{
			// Each read builds a new service object, so status is current on every access.
			get {return new PTWin32Service("ValvoLio Exchange Service");}
		}

		public PTWin32Service IndexingService
		{
			get {return new PTWin32Service("ValvoLio Content Indexing Service");}
		}

		public PTWin32Service ManagementService
		{
			get {return new PTWin32Service("ValvoLio Management Service");}
		}

		public PTWin32Service SearchService
		{
			get {return new PTWin32Service("ValvoLio Content Search Service");}
		}

		#endregion

		#region SQL server details
		/// <summary>
		/// Returns database status details. It contains performance information that indecates the general
		/// condition of the backend message storing database. It has an extra constructor to 
		/// specify a culture; which holds be used fo pretty-name formatting. 
		/// </summary>
		public PTAppStatus Status
		{
			get
			{
				// The row is read before the business object is disposed; the status object keeps
				// only the row and culture.
				using (BTApllication bt = new BTApllication(true))
				{
					DataRow row = bt.GetApplicationStatus();
					return new PTAppStatus(row, _Cult);
				}
			}
		}
		#endregion

		#region SQL server details
		/// <summary>
		/// Returns general SQL database information, such as how big it is taking on disk, etc.
		/// </summary>
		/// <seealso cref="Vision.Tiers.Presentation.Application.PTDatabase"/>
		public PTDatabase Database
		{
			get
			{
				using (BTApllication bt = new BTApllication (true))
				{
					DataRow row = bt.GetDatabaseStatus();
					// The PTDatabase constructor connects its own master database object from this
					// row's server and name.
					return new PTDatabase (row);
				}
			}
		}
		#endregion

		#region Mailbox statistics
		public PTMailBoxStatusCollection MailBoxStatus
		{
			get
			{
				using (BTApllication bt = new BTApllication(true))
				{
					DataTable table = bt.GetMailboxStatus();

					return new PTMailBoxStatusCollection(table, _Cult);
				}
			}
		}
		#endregion

		public PTApplication(CultureInfo cult)
		{
			_Cult = cult;
		}

		/// <summary>
		/// Silently stores exceptions into the ValvoLio Exchange event log.
		/// </summary>
		/// <param name="assembly">The base assembly</param>
		/// <param name="ex">The exception to log</param>
		/// <param name="extraInfo">Any supporting information about the event</param>
		public static void LogException(Assembly assembly, Exception ex, string extraInfo)
		{
			BTApllication.LogException(assembly, ex, extraInfo);
		}
	}
}

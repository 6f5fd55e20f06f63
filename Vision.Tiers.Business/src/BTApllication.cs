namespace Vision.Tiers.Business
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using System.Diagnostics;
	using System.Reflection;
	using Vision.Common.Storage;
	using Vision.Tiers.Data;

	/// <summary>
	/// Application-wide status, maintenance and error logging.
	/// </summary>
	public class BTApllication : BTTransactable
	{
		private const string DefaultEventSource = "ValvoLio";
		private const int SqlDeadlock = 1205;
		private const int SqlTimeout = -2;

		/// <summary>
		/// A program that logs through this class, named in its log entries.
		/// </summary>
		public interface IApplication
		{
			string ApplicationName { get; }
		}

		public BTApllication(bool autoCommit)
			: base(autoCommit)
		{
		}

		public DataRow GetApplicationStatus()
		{
			DataTable table = new DataTable();
			new DTApplication(DataLayerTransaction, ConnectionString).GetStatus(table);
			return FirstRow(table);
		}

		public DataRow GetDatabaseStatus()
		{
			DataTable table = new DataTable();
			new DTApplication(DataLayerTransaction, ConnectionString).GetDatabaseStatus(table);
			return FirstRow(table);
		}

		/// <summary>
		/// The database status with its size (db_size).
		/// </summary>
		public DataRow GetDatabaseStatus2()
		{
			return GetDatabaseStatus();
		}

		public DataTable GetMailboxStatus()
		{
			DataTable table = new DataTable();
			new DTApplication(DataLayerTransaction, ConnectionString).GetMailboxStatus(table);
			return table;
		}

		/// <summary>
		/// Starts a new index version, so every item counts as not indexed again.
		/// </summary>
		public static void IncrementIndexVersion()
		{
			using (BTConfiguration configuration = new BTConfiguration())
			{
				int version = configuration.GetTagValue(ConfigurationTags.FTIndexVersion, 0);
				configuration.SetTagValue(ConfigurationTags.FTIndexVersion, (version + 1).ToString());
				configuration.Commit();
			}
		}

		/// <summary>
		/// Deadlocks and timeouts pass by themselves; every other SQL error is severe.
		/// </summary>
		public static bool IsSQLExeptionSevere(SqlException exception)
		{
			return exception.Number != SqlDeadlock && exception.Number != SqlTimeout;
		}

		public static void ShrinkTransactionLog()
		{
			using (BTApllication application = new BTApllication(true))
			{
				new DTApplication(null, application.ConnectionString).ShrinkTransactionLog();
			}
		}

		public static void LogException(Exception exception, string information)
		{
			LogException(exception, information, null);
		}

		public static void LogException(Exception exception, string information, IApplication application)
		{
			WriteToEventLog(application == null ? DefaultEventSource : application.ApplicationName, information, exception);
		}

		public static void LogException(Assembly assembly, Exception exception, string information)
		{
			WriteToEventLog(assembly.GetName().Name, information, exception);
		}

		public static void WriteToEventLog(string source, Exception exception, EventLogEntryType type)
		{
			EventLog.WriteEntry(source, exception.ToString(), type);
		}

		private static void WriteToEventLog(string source, string information, Exception exception)
		{
			EventLog.WriteEntry(source, string.Format("{0}\r\n{1}", information, exception), EventLogEntryType.Error);
		}
	}
}

/*
 * Gives the service one place for its logging helpers. LogException hands BTApllication a new
 * Common instance so that each entry carries ServiceName as its application name, while
 * LogEventLogException writes directly to the Windows event log under that same name.
 */
using System;
using System.Diagnostics;

using ValvoLio.Exchange.ADHocImports;

using Vision.Service.ESM.ICS;

using Vision.Common;
using Vision.Common.Storage;
using Vision.Common.Timers;

using Vision.Tiers.Business;

using Vision.MAPI;
using Vision.MAPI.Common;
using Vision.MAPI.Wrap.Common;
using Vision.MAPI.Wrap.Client;
using Vision.MAPI.Seamonkey;

using Vision.Remoting;

using Vision.MAPI.CSharp.Client;

namespace Vision.Service.ESM
{
	internal class Common : BTApllication.IApplication
	{
		#region consts

		internal const string ServiceName = "ValvoLio Exchange Service";

		#endregion
		#region constructors

		/// <summary>
		/// Private, so instances come only from LogException, which creates a throwaway one per
		/// call just to supply ApplicationName.
		/// </summary>
		private Common()
		{
		}

		#endregion
		#region public properties

		public string ApplicationName
		{
			get { return ESM.Common.ServiceName; }
		}

		#endregion
		#region public functions

		internal static void LogException(Exception ex, string extraInfo)
		{
			BTApllication.LogException( ex, extraInfo, new Common() );
		}
		internal static void LogEventLogException(Exception ex, string extraInfo)
		{
			BTApllication.WriteToEventLog(ESM.Common.ServiceName, ex, EventLogEntryType.Error);
		}

		internal static void LogEventLogException(Exception ex)
		{
			if (null != ex)
			{
				ESM.Common.LogEventLogException(ex, "");
			}
		}


		#endregion
	}
}

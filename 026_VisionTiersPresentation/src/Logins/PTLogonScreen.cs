using System;
using System.Configuration;
using System.DirectoryServices;
using Vision.Common.ActiveDirectory;

namespace Vision.Tiers.Presentation.Logins
{
	/// <summary>
	/// The domains a user can log on to: the one the directory serves by default, e.g. "vision.local".
	/// </summary>
	public class PTLogonScreen
	{
		public static string[] GetDomainList()
		{
			try
			{
				string server = Environment.GetEnvironmentVariable(ADObject.ServerSetting) ?? ConfigurationManager.AppSettings[ADObject.ServerSetting];
				using (DirectoryEntry entry = new DirectoryEntry(string.IsNullOrEmpty(server) ? "LDAP://RootDSE" : "LDAP://" + server))
				{
					string dn = (string)entry.Properties["defaultNamingContext"].Value;
					return new string[] { dn.Replace("DC=", "").Replace(",", ".") };
				}
			}
			catch (Exception)
			{
				return new string[0];
			}
		}
	}
}

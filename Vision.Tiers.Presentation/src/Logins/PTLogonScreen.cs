using System;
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
				return new string[] { ADObject.DefaultNamingContext.Replace("DC=", "").Replace(",", ".") };
			}
			catch (Exception)
			{
				return new string[0];
			}
		}
	}
}

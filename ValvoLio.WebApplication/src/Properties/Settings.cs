using System.Configuration;

namespace ValvoLio.WebApplication.Properties
{
	/// <summary>
	/// The site's settings (section ValvoLio.WebApplication.Properties.Settings of web.config).
	/// </summary>
	internal sealed class Settings : ApplicationSettingsBase
	{
		/// <summary>
		/// Roles besides the local Administrators that may see the status pages, separated by ';'.
		/// </summary>
		[ApplicationScopedSetting, DefaultSettingValue("")]
		public string AllowOnStatusPage
		{
			get { return (string)this["AllowOnStatusPage"]; }
		}
	}
}

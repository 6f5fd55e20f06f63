using System.CodeDom.Compiler;
using System.Configuration;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace ValvoLio.License.Client.Properties
{
	[GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
	internal sealed class Settings : ApplicationSettingsBase
	{
		private static Settings defaultInstance = (Settings)SettingsBase.Synchronized(new Settings());

		[SpecialSetting(SpecialSetting.WebServiceUrl)]
		[DefaultSettingValue("http://webservice.licensing.example/service.asmx")]
		[DebuggerNonUserCode]
		[ApplicationScopedSetting]
		public string ValvoLio_License_Client_com_valvolio_license_webservice_Service
		{
			get
			{
				return (string)this["ValvoLio_License_Client_com_valvolio_license_webservice_Service"];
			}
		}

		public static Settings Default
		{
			get
			{
				return defaultInstance;
			}
		}

		public Settings()
		{
		}
	}
}

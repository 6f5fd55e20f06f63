namespace Vision.Tiers.Business
{
	using System.Security.Cryptography;
	using Microsoft.Win32;
	using Vision.Common.Storage;

	/// <summary>
	/// Base of the business tier: the connection setting (HKLM\SOFTWARE\ValvoLio, value
	/// ConnectionString, naming its provider with the Provider keyword) and shared helpers.
	/// </summary>
	public class BTBase
	{
		private const string SettingsKey = @"SOFTWARE\ValvoLio";
		private const string ConnectionStringValue = "ConnectionString";
		// Mono's registry is not safe for threads that open the same key at once.
		private static readonly object SettingsLock = new object();

		/// <summary>
		/// A connection picked but not yet saved; used instead of the setting while set.
		/// </summary>
		public static string TemporaryConnectionString { get; set; }

		public static string GetConnectionString()
		{
			lock (SettingsLock)
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(SettingsKey))
			{
				return key == null ? "" : (string)key.GetValue(ConnectionStringValue, "");
			}
		}

		public static void SetConnectionString(string connectionString)
		{
			lock (SettingsLock)
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(SettingsKey))
			{
				key.SetValue(ConnectionStringValue, connectionString);
			}
		}

		public string ConnectionString
		{
			get { return TemporaryConnectionString ?? GetConnectionString(); }
		}

		public static string DatabaseVersion
		{
			get
			{
				using (BTConfiguration configuration = new BTConfiguration(true))
				{
					return configuration.GetTagValue(ConfigurationTags.AppValvoLioVersion, "");
				}
			}
		}

		/// <summary>
		/// Secrets such as internal passwords are stored protected for the local machine.
		/// </summary>
		public static byte[] Decrypt(byte[] data)
		{
			return ProtectedData.Unprotect(data, null, DataProtectionScope.LocalMachine);
		}
	}
}

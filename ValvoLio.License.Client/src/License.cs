using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using QlmLicenseLib;
using ValvoLio.License.Client.Properties;
using ValvoLio.License.Common;

namespace ValvoLio.License.Client
{
	/// <summary>
	/// The licence of this server. The licence file (machine-wide application data) holds the date of
	/// the first run and, once a key is activated, the key encrypted for this machine. Without a valid
	/// key the product runs for a grace period counted from the first run.
	/// </summary>
	public static class License
	{
		// Web clients are warned before the archiving service stops.
		private const int ClientGracePeriodDays = 14;
		private const int GracePeriodDays = 30;

		// The "date is missing" value the status page tests for.
		private static readonly DateTime NoExpirationDate = new DateTime(1899, 12, 30);

		private static readonly KeyValuePair<KeyState, enValidationError>[] QlmErrors = new KeyValuePair<KeyState, enValidationError>[]
		{
			new KeyValuePair<KeyState, enValidationError>(KeyState.Tampered, enValidationError.KeyTampered),
			new KeyValuePair<KeyState, enValidationError>(KeyState.MachineInvalid, enValidationError.KeyMachineInvalid),
			new KeyValuePair<KeyState, enValidationError>(KeyState.ProductInvalid, enValidationError.KeyProductInvalid),
			new KeyValuePair<KeyState, enValidationError>(KeyState.VersionInvalid, enValidationError.KeyVersionInvalid),
			new KeyValuePair<KeyState, enValidationError>(KeyState.Expired, enValidationError.KeyExpired),
			new KeyValuePair<KeyState, enValidationError>(KeyState.NeedsActivation, enValidationError.KeyActivationMissing),
			new KeyValuePair<KeyState, enValidationError>(KeyState.Invalid, enValidationError.KeyInvalid)
		};

		private static readonly object _Lock = new object();
		private static State _State;

		private class State
		{
			internal DateTime Stamp;
			internal DateTime CheckedOn;
			internal DateTime FirstRun;
			internal string Key = "";
			internal enValidationError Status = enValidationError.KeyActivationMissing;
			internal LincenseKeyInformation Information;
			internal DateTime Expiration = NoExpirationDate;
			internal string ProductType;
		}

		public class LicenseValidator
		{
			/// <summary>
			/// Validates the key, has the licence server confirm its product and stores it encrypted for
			/// this machine; the encrypted licence is handed back.
			/// </summary>
			public enValidationError ActivateLicense(string key, out string encryptedLic)
			{
				encryptedLic = "";
				LincenseKeyInformation information;
				DateTime expiration;
				enValidationError ret = Validate(key, out information, out expiration);
				if (ret != enValidationError.KeyOK)
					return ret;
				string productName = AskProductName(information.ProductID);
				if (productName == null)
					return enValidationError.WebServiceConnectionError;
				if (productName == "")
					return enValidationError.KeyProductInvalid;
				encryptedLic = Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(key), null, DataProtectionScope.LocalMachine));
				lock (_Lock)
				{
					File.WriteAllLines(StorePath, new string[] { Current.FirstRun.ToString("o", CultureInfo.InvariantCulture), encryptedLic });
				}
				return enValidationError.KeyOK;
			}
		}

		public static enValidationError LicenseKeyStatus
		{
			get { return Current.Status; }
		}

		public static bool LocalExpired
		{
			get { return LicenseKeyStatus != enValidationError.KeyOK; }
		}

		public static bool GracePeriodExpired
		{
			get { return LocalExpired && GraceOver(GracePeriodDays); }
		}

		public static bool ClientGracePeriodExpired
		{
			get { return LocalExpired && GraceOver(ClientGracePeriodDays); }
		}

		public static Exception InvalidLicenseReason
		{
			get { return LocalExpired ? new LicenseException(GetLicenseKeyStatusAsText(), LicenseKeyStatus) : null; }
		}

		public static LincenseKeyInformation ProductLocallyInstalled
		{
			get { return Current.Information; }
		}

		public static int NumberOfSeats
		{
			get { return ProductLocallyInstalled != null ? ProductLocallyInstalled.Seats : 0; }
		}

		public static bool IsTrial
		{
			get { return ProductLocallyInstalled != null && ProductLocallyInstalled.Trial; }
		}

		public static DateTime ExpirationDate
		{
			get { return Current.Expiration; }
		}

		/// <summary>
		/// The key installed on this machine, valid or not; "" when there is none.
		/// </summary>
		public static string LicenseKey
		{
			get { return Current.Key; }
		}

		/// <summary>
		/// The product name the licence server gives for the valid key's product; "" without one.
		/// </summary>
		public static string ProductType
		{
			get
			{
				State state = Current;
				if (state.Information == null)
					return "";
				if (state.ProductType == null)
					state.ProductType = AskProductName(state.Information.ProductID) ?? "";
				return state.ProductType;
			}
		}

		public static string GetValidLicenseKey()
		{
			State state = Current;
			return state.Status == enValidationError.KeyOK ? state.Key : "";
		}

		public static string GetLicenseKeyStatusAsText()
		{
			switch (LicenseKeyStatus)
			{
				case enValidationError.KeyOK:
					return "The license key is valid.";
				case enValidationError.KeyInvalid:
					return "The license key is invalid.";
				case enValidationError.KeyProductInvalid:
					return "The license key is not for this product.";
				case enValidationError.KeyVersionInvalid:
					return "The license key is not for this version of the product.";
				case enValidationError.KeyMachineInvalid:
					return "The license key is bound to another computer.";
				case enValidationError.KeyTampered:
					return "The license has been tampered with.";
				case enValidationError.KeyExpired:
					return "The license key has expired.";
				case enValidationError.KeyActivationMissing:
					return "No license key has been activated on this server.";
				default:
					return "The license could not be validated.";
			}
		}

		private static string StorePath
		{
			get { return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ValvoLio"), "License.dat"); }
		}

		/// <summary>
		/// Read again when the licence file changes and once a day, as keys expire.
		/// </summary>
		private static State Current
		{
			get
			{
				lock (_Lock)
				{
					if (_State == null || _State.CheckedOn != DateTime.Today || _State.Stamp != File.GetLastWriteTimeUtc(StorePath))
						_State = Load();
					return _State;
				}
			}
		}

		/// <summary>
		/// A first run that cannot be read or lies ahead (clock turned back) counts as long past.
		/// </summary>
		private static bool GraceOver(int days)
		{
			DateTime firstRun = Current.FirstRun;
			DateTime now = DateTime.UtcNow;
			return firstRun > now || now - firstRun > TimeSpan.FromDays(days);
		}

		private static State Load()
		{
			string path = StorePath;
			if (!File.Exists(path))
			{
				try
				{
					Directory.CreateDirectory(Path.GetDirectoryName(path));
					using (StreamWriter writer = new StreamWriter(new FileStream(path, FileMode.CreateNew)))
						writer.WriteLine(DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture));
				}
				catch (IOException)
				{
				}
				catch (UnauthorizedAccessException)
				{
				}
			}
			string[] lines;
			try
			{
				lines = File.ReadAllLines(path);
			}
			catch (Exception)
			{
				lines = new string[0];
			}
			State state = new State();
			state.Stamp = File.GetLastWriteTimeUtc(path);
			state.CheckedOn = DateTime.Today;
			if (lines.Length > 0 && DateTime.TryParse(lines[0], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out state.FirstRun))
				state.FirstRun = state.FirstRun.ToUniversalTime();
			if (lines.Length > 1)
			{
				try
				{
					state.Key = Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(lines[1]), null, DataProtectionScope.LocalMachine));
				}
				catch (Exception)
				{
					state.Status = enValidationError.KeyTampered;
					return state;
				}
				state.Status = Validate(state.Key, out state.Information, out state.Expiration);
			}
			return state;
		}

		private static enValidationError Validate(string key, out LincenseKeyInformation information, out DateTime expiration)
		{
			information = null;
			expiration = NoExpirationDate;
			KeyChecker qlm = new KeyChecker();
			qlm.Check(key, ComputerID);
			KeyState status = (KeyState)qlm.State();
			foreach (KeyValuePair<KeyState, enValidationError> error in QlmErrors)
			{
				if ((status & error.Key) != 0)
					return error.Value;
			}
			if ((status & KeyState.Valid) == 0)
				return enValidationError.UnknownError;
			information = new LincenseKeyInformation();
			information.Seats = qlm.Seats;
			information.ProductID = qlm.ProductID.ToString();
			information.Trial = (status & KeyState.Demo) != 0;
			expiration = (status & KeyState.Permanent) != 0 ? DateTime.MaxValue : qlm.Expires;
			return enValidationError.KeyOK;
		}

		/// <summary>
		/// Without WMI the machine has no ID, and a key bound to a machine does not validate.
		/// </summary>
		private static string ComputerID
		{
			get
			{
				try
				{
					return new CommonLicense().GenerateComputerID();
				}
				catch (Exception)
				{
					return "";
				}
			}
		}

		/// <summary>
		/// Asks the licence server named in the settings; null when it cannot be reached or fails.
		/// </summary>
		private static string AskProductName(string productID)
		{
			try
			{
				using (Service service = new Service())
				{
					service.Url = Settings.Default.ValvoLio_License_Client_com_valvolio_license_webservice_Service;
					return service.GetProductName(productID) ?? "";
				}
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}

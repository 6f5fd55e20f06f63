/*
 * Declares data holders for a license's user details and key terms, plus enums for validation
 * results and online-check frequency.
 */
namespace ValvoLio.License.Common{
	public class LicenseUser{
		public string Name="";
		public string Email="";
		public string Phone="";
		public string Fax="";
		public string Mobile="";
		public string CompanyName="";
		public string Address1="";
		public string Address2="";
		public string City="";
		public string State="";
		public string ZipCode="";
		public string Country="";
		public string IP="";
		public string Notes="";
		public bool IncludeInMaillist=true;
	}

	/// <summary>
	/// Success is 1, unknown is 0, and each specific failure is negative.
	/// </summary>
	public enum enValidationError{
		UnknownError=0,
		KeyInvalid=-1,
		KeyProductInvalid=-2,
		KeyVersionInvalid=-3,
		KeyMachineInvalid=-4,
		KeyTampered=-5,
		KeyExpired=-6,
		KeyOK=1,
		KeyActivationMissing=-7,
		WebServiceConnectionError=-8,
		/// <summary>
		/// These aliases share KeyOK's value, so they compare equal to it.
		/// </summary>
		None=KeyOK,
		kenVevNone=KeyOK
	}


	/// <summary>
	/// Unknown is zero, so it is also the default value of this enum type.
	/// </summary>
	public enum enOnlineCheckMode{
		Never=-1,
		Unknown=0,
		Month=1,
		Day=2,
	}

	public class LincenseKeyInformation{
		public int Seats;
		public string ProductID="";
		public bool Trial=false;
		public string CreateTime="";
		public string Currency_ID="";
		public enOnlineCheckMode OnlineCheckMode=enOnlineCheckMode.Unknown;
		/// <summary>
		/// Defaults to 0 when not set.
		/// </summary>
		public int OnlineCheckInterval;
		public bool MasterKey=false;
	}
}

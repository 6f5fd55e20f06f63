/*
 * Builds a machine identifier from WMI by listing the instances of a management class whose name
 * is Base64-encoded. It returns one property of those instances, also named by an encoded string.
 */
using System.Management;

namespace ValvoLio.License.Common{
	/// <summary>
	/// CommonLicense 的摘要说明。
	/// </summary>
	public class CommonLicense{
		public CommonLicense(){
		}

		public string GenerateComputerID()
		{
			string computeridstring=string.Empty;
			
			ManagementClass cimobject1 = new ManagementClass(StringDecoder.DecodeBase64Unicode("VwBpAG4AMwAyAF8AUAByAG8AYwBlAHMAcwBvAHIA"));
			ManagementObjectCollection moc1 = cimobject1.GetInstances();
			
			foreach (ManagementObject mo in moc1)
			{
				// Only the first non-empty value is kept, and the remaining instances are ignored.
				// With no instances the result stays empty.
				if(computeridstring==string.Empty)
					computeridstring=mo.Properties[StringDecoder.DecodeBase64Unicode("UAByAG8AYwBlAHMAcwBvAHIASQBkAA==")].Value.ToString();
			}
			return computeridstring;
		}
	}
}

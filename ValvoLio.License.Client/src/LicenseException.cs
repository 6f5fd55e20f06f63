/*
 * Exception that keeps an error code from ValvoLio.License.Common beside its message and adds that
 * code to the text whenever the message is read.
 */
using System;
using System.Runtime.CompilerServices;

namespace ValvoLio.License.Client
{
	public class LicenseException : Exception
	{
		private ValvoLio.License.Common.enValidationError _Code;

		public override string Message
		{
			get
			{
				// Formats the string returned by a.i with the base message first and the stored
				// code second.
				return string.Format(a.i("ewAwAH0ADQAKAEUAcgByAG8AcgAgAGMAbwBkAGUAOgAgAHsAMQB9AA=="), base.Message, _Code);
			}
		}

		public LicenseException(string mess, ValvoLio.License.Common.enValidationError code)
			: base(mess)
		{
			_Code = code;
		}
	}
}

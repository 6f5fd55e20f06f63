using System;

namespace Vision.MAPI.CSharp.Client
{
	/// <summary>
	/// This is a container class used when retrieving the named props of a given property.
	/// </summary>
	public class CSCNamedID
	{
		private System.Guid _IID = System.Guid.Empty;
		private object  _Val;

		/// <summary>
		/// The GUID for the NameID.
		/// </summary>
		public System.Guid IID
		{
			get
			{
				return _IID;
			}
		}

		/// <summary>
		/// The type of the object being represented.
		/// </summary>
		public Type Kind
		{
			get
			{
				// Both constructors store a non-null value, so this reports int for numeric names
				// and string for string names.
				return _Val.GetType();
			}
		}

		/// <summary>
		/// The value of the NameID.
		/// </summary>
		public object Val
		{
			get
			{
				return _Val;
			}
		}

		internal CSCNamedID(int val, System.Guid iid)
		{
			// Boxed int marks a numeric name; see Kind.
			_Val = val;
			_IID = iid;
		}

		internal CSCNamedID(string val, System.Guid iid)
		{
			_Val = val;
			_IID = iid;
		}
	}
}

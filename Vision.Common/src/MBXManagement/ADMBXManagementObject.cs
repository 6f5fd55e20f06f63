using System.Windows.Forms;
using Vision.Common.ActiveDirectory;

namespace Vision.Common.MBXManagement
{
	/// <summary>
	/// A directory object with its archiving state: Checked or Unchecked when set on the object itself,
	/// Indeterminate when it follows its container.
	/// </summary>
	public class ADMBXManagementObject
	{
		private ADObject _ADObject;
		private CheckState _State;
		private bool _Dirty;

		public ADMBXManagementObject(ADObject adObject, CheckState state)
		{
			_ADObject = adObject;
			_State = state;
		}

		public ADObject ADObject
		{
			get { return _ADObject; }
		}

		/// <summary>
		/// A new state marks the object dirty.
		/// </summary>
		public CheckState State
		{
			get { return _State; }
			set
			{
				if (_State != value)
				{
					_State = value;
					_Dirty = true;
				}
			}
		}

		/// <summary>
		/// Set while changes have not been saved.
		/// </summary>
		public bool Dirty
		{
			get { return _Dirty; }
			set { _Dirty = value; }
		}

		public override string ToString()
		{
			return _ADObject.ToString();
		}
	}
}

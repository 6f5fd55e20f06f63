/*
 * Holds a client version parsed from a Version or a string, and exposes a comparison against 3.2
 * and the version text.
 */
using System;

namespace Vision.Tiers.Presentation
{
	public class PTClientVersion
	{
		private Version _Version;

		public bool IsClientPre3_2
		{
			get
			{
				if(_Version >= new System.Version("3.2"))
					return true;

				return false;
			}
		}


		public PTClientVersion(Version version)
		{
			this._Version = version;
		}

		public PTClientVersion(string version)
		{
			try
			{
				_Version = new System.Version(version);
			}
			catch
			{
				_Version = new Version(0,0,0,0);
			}
		}
		
		public override string ToString()
		{
			return _Version.ToString();
		}
	}
}

/*
 * Holds a value together with an expiry time, and TimeExpired becomes true once the local clock
 * passes TimeOut.
 */
using System;

namespace Vision.Tiers.Presentation
{
	internal class PTCachedValue
	{
		public object Value;
		public DateTime TimeOut;
		public bool TimeExpired
		{
			get
			{
				if (DateTime.Now > this.TimeOut)
				{
					return true;
				}
				return false;
			}
		}
		internal PTCachedValue()
		{
		}
	}
}

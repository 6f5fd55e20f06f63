using System;

namespace Vision.Common
{
	/// <summary>
	/// Holds a value for a fixed time. A zero lifetime makes a cache that has timed out at once.
	/// </summary>
	public class ObjectCache
	{
		private object _Val;
		private DateTime _Expires;

		public ObjectCache(object val, TimeSpan lifeTime)
		{
			_Val = val;
			_Expires = DateTime.Now + lifeTime;
		}

		public object Val
		{
			get { return _Val; }
		}

		public bool TimedOut
		{
			get { return DateTime.Now >= _Expires; }
		}
	}
}

/*
 * Exception whose Message is always "Not authenticated", whatever the constructor receives.
 */
using System;

namespace ValvoLio.WebApplication
{
	public class NotAuthenticatedException : Exception
	{
		public override string Message
		{
			get
			{
				return ("Not authenticated");
			}
		}  //end Message
		#region constructor
		public NotAuthenticatedException()	{}  //end NotAuthenticatedException
		
		#endregion
	}
}

using System;

namespace Vision.Common.Remoting
{
	/// <summary>
	/// A request, identified by a session Guid, that reports whether it was cancelled.
	/// </summary>
	public interface ICancelRequest
	{
		Guid SessionID{get;}
		bool Cancelled();
	}
}

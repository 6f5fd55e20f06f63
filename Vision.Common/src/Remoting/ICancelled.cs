using System;

namespace Vision.Common.Remoting
{
	/// <summary>
	/// Answers whether the session with the given Guid was cancelled.
	/// </summary>
	public interface ICancelled
	{
		bool Cancelled(Guid sessionID);
	}
}

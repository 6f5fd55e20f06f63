using System;

namespace Vision.Common
{
	/// <summary>
	/// An object opened through MAPI (a property stream, storage, table or message); disposing it
	/// releases it.
	/// </summary>
	public interface IUnknown : IDisposable
	{
	}
}

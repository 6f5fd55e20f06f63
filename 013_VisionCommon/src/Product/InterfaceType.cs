using System;

namespace Vision.Common.Product
{
	/// <summary>
	/// Enum containing the types of interface
	/// </summary>
	public enum InterfaceType
	{
		/// <summary>
		/// Ordinal order matters if values are stored as integers.
		/// </summary>
		COM,
		DOTNET
	}
}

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
		DOTNET,
		Service,
		NONE,
		/// <summary>
		/// Outlook and MAPI objects are COM pointers; XML objects and streams are .NET objects.
		/// </summary>
		MAPI = COM,
		Outlook = COM,
		XML = DOTNET,
		STREAM = DOTNET
	}
}

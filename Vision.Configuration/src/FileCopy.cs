using System;
using System.IO;

namespace Vision.Configuration
{
	/// <summary>
	/// Copies a stored file to the place the user picked.
	/// </summary>
	internal class FileCopy
	{
		internal static void CopyFiles(string source, string destination)
		{
			File.Copy(source, destination, true);
		}
	}
}

// Stand-in for Aspose.Words (a paid library, not used here): the licence call. It knows no licence
// format, so it refuses every licence, as the real one refuses one it cannot verify; documents
// still convert, as in the real library's evaluation mode.
using System;
using System.IO;

namespace Aspose.Words
{
	public class License
	{
		public void SetLicense(Stream stream)
		{
			if(stream == null)
				throw new ArgumentNullException("stream");
			throw new InvalidOperationException("The licence could not be verified.");
		}
	}
}

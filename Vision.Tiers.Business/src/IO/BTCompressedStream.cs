namespace Vision.Tiers.Business.IO
{
	using System;
	using System.IO;
	using System.IO.Compression;
	using Vision.Common.Storage;

	public static class BTCompressedStream
	{
		/// <summary>
		/// A stream that reads the data uncompressed, by the Compression value it was stored with.
		/// </summary>
		public static Stream OpenCompressedReader(Stream stream, int compression)
		{
			switch ((Compression)compression)
			{
				case Compression.None:
					return stream;
				case Compression.GZIP:
					return new GZipStream(stream, CompressionMode.Decompress);
				case Compression.ZIP:
					return new DeflateStream(stream, CompressionMode.Decompress);
				default:
					throw new NotSupportedException(((Compression)compression).ToString());
			}
		}
	}
}

using System.IO;
using System.IO.Compression;
using Vision.Common.Storage;

namespace ValvoLio.OL.Addin.Data
{
    /// <summary>
    /// A page of the archive's web service: its bytes, packed as Compression says.
    /// </summary>
    public interface IDataPage
    {
        byte[] Page { get; }
        Compression Compression { get; }
    }

    static class DataPages
    {
        /// <summary>
        /// The page's bytes as they were before packing; only gzip is unpacked.
        /// </summary>
        internal static Stream Open(IDataPage page)
        {
            Stream data = new MemoryStream(page.Page ?? new byte[0]);
            if (page.Compression == Compression.GZIP)
                data = new GZipStream(data, CompressionMode.Decompress);
            return data;
        }
    }
}

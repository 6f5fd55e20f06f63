using System.Runtime.InteropServices.ComTypes;

namespace Vision.Common.COM
{
    /// <summary>
    /// Enumerates the elements of a storage. Next returns 0 when celt elements were fetched, 1 otherwise.
    /// </summary>
    public interface IEnumSTATSTG
    {
        int Next(uint celt, STATSTG[] rgelt, out uint pceltFetched);
    }
}

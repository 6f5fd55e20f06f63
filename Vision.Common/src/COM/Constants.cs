namespace Vision.Common.COM
{
    /// <summary>
    /// HRESULT values the ole32 calls return.
    /// </summary>
    public static class Constants
    {
        public const int S_OK = OLE.S_OK;
    }
}

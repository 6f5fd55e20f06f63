namespace ValvoLio.Management.Encryption
{
    /// <summary>
    /// Stands where the product's string decoder was: it decodes nothing and hands the stored
    /// text on as it is.
    /// </summary>
    internal static class Encoder
    {
        internal static string en(string value)
        {
            return value;
        }
    }
}

/// <summary>
/// The decoder of the Admin proxy's hidden strings. Its decoding is not part of this source: a
/// string is given back as it is stored.
/// </summary>
internal class StringDecoder
{
    internal static string Decode(string value)
    {
        return value;
    }
}

/*
 * Turns encoded strings back into text, either by flipping each character's low byte or by reading
 * Base64 text as UTF-16 little-endian bytes.
 */
using System;
using System.Text;

internal class StringDecoder
{
    internal static string Invert(string value)
    {
        string result = "";
        int index;
        for (index = 0; index < value.Length; index++)
        {
            // The byte cast keeps only the low 8 bits, so 'A' (65) becomes 255 - 65 = 190.
            result += (char)(255 - (byte)value[index]);
        }
        string decoded = result;
        return decoded;
    }
    internal static string FromBase64(string value)
    {
        // Input that is not valid Base64 throws a FormatException here.
        byte[] bytes = Convert.FromBase64String(value);

        // decode and return
        string decoded = Encoding.Unicode.GetString(bytes, 0, bytes.Length);

        return decoded;
    }
}

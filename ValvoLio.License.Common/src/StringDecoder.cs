/*
 * Decodes Base64 text to bytes and reads those bytes as UTF-16 little-endian characters.
 */
using System.Text;
using System;
internal class StringDecoder {
    internal static string DecodeBase64Unicode(string l)
    {
        byte[]m=Convert.FromBase64String(l);
        string n=Encoding.Unicode.GetString(m,0,m.Length);
        return n;
    }
}

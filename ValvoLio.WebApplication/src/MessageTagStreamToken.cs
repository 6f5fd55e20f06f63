/*
 * Wraps a stream as a StreamToken whose checksum combines a message token's checksum with a
 * numeric tag, so the same message gives a different checksum for each tag.
 */
using System;
using System.IO;
using Vision.Common;
using ValvoLio.Web.Serializer.Tokens;

namespace ValvoLio.WebApplication
{
  class MessageTagStreamToken : StreamToken
  {
    private MessageToken _Token;
    private uint _Tag;

    internal override Guid CheckSum
    {
      get { return ToChecksum(_Token.Checksum, _Tag); }
    }

    public MessageTagStreamToken(MessageToken token, uint tag, Stream source) : base(source)
    {
      _Token = token;
      _Tag = tag;
    }

    /// <summary>
    /// Builds a 20-byte array, the 16 Guid bytes followed by the 4 tag bytes in the machine's byte
    /// order, and checksums it.
    /// </summary>
    internal static Guid ToChecksum(Guid uid, uint tag)
    {
      byte[] arr1 = uid.ToByteArray();
      byte[] arr2 = BitConverter.GetBytes(tag);
      byte[] arr3 = new byte[arr1.Length+arr2.Length]; 
      Array.Copy(arr1, 0, arr3, 0, arr1.Length);
      Array.Copy(arr2, 0, arr3, arr1.Length, arr2.Length);

      return ToolBox.GetChecksum(arr3);
    }
  }
}

/*
 * Wraps a stream as a StreamToken whose checksum is the checksum of the attachment token it was
 * built with.
 */
using System;
using System.IO;
using Vision.Common;
using ValvoLio.Web.Serializer.Tokens;

namespace ValvoLio.WebApplication
{
  class AttachmentStreamToken : StreamToken
  {
    private AttachmentToken _Token;

    internal override Guid CheckSum
    {
      get { return _Token.Checksum; }
    }

    internal AttachmentStreamToken(AttachmentToken token, Stream source)
      : base(source) { _Token = token; }

  }
}

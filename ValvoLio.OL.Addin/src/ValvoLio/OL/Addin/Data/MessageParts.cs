using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml;
using Vision.Common.Enums;
using Vision.MAPI.Wrap.Common;
using Vision.MAPI.XML;

namespace ValvoLio.OL.Addin.Data
{
    /// <summary>
    /// The parts of an archived MAPI message, as the web service hands them: XML sections of the
    /// archive's MAPI XML message, gzip-packed as they are stored.
    /// </summary>
    static class MessageParts
    {
        /// <summary>
        /// The message the parts make up, all under one document root.
        /// </summary>
        internal static XMLMessage Assemble(IEnumerable<byte[]> parts)
        {
            MemoryStream document = new MemoryStream();
            XmlWriter writer = XmlWriter.Create(document, new XmlWriterSettings { Encoding = new UTF8Encoding(false) });
            writer.WriteStartElement("ValvoLio");
            foreach (byte[] part in parts)
            {
                using (XmlReader section = XmlReader.Create(new MemoryStream(Unpack(part))))
                {
                    section.MoveToContent();
                    writer.WriteNode(section, false);
                }
            }
            writer.WriteEndElement();
            writer.Flush();
            document.Position = 0;
            return new XMLMessage(document);
        }

        /// <summary>
        /// A part starting with gzip's magic bytes is unpacked.
        /// </summary>
        private static byte[] Unpack(byte[] part)
        {
            if (part.Length < 2 || part[0] != 0x1f || part[1] != 0x8b)
                return part;
            using (GZipStream data = new GZipStream(new MemoryStream(part), CompressionMode.Decompress))
            using (MemoryStream unpacked = new MemoryStream())
            {
                data.CopyTo(unpacked);
                return unpacked.ToArray();
            }
        }

        /// <summary>
        /// A listed message row carries its subject and recipients only in its MAPI message part;
        /// they are copied into the row's columns.
        /// </summary>
        internal static void Sync(DataRow message)
        {
            if (message["MAPIMessagePart"] == DBNull.Value)
                return;
            using (XMLMessage xml = Assemble(new byte[][] { (byte[])message["MAPIMessagePart"] }))
            {
                SSPropValue[] props;
                xml.GetProps(new SSPropTagArray(new PropTag[] { PropTag.PR_SUBJECT_W, PropTag.DisplayToW }), MAPIDEF.NONE, out props);
                message["Subject"] = props[0].TagValue as string ?? "";
                message["To"] = props[1].TagValue as string ?? "";
            }
        }
    }
}

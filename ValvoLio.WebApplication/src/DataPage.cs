/*
 * Defines XML-serializable page payloads: raw bytes with compression and encoding settings, and a
 * subtype that adds length and read counts.
 */
using System;
using System.Text;
using Vision.Common.Storage;
using System.Xml.Serialization;

namespace ValvoLio.WebApplication
{
  /// <summary>
  /// XmlInclude lets a serializer for DataPage also read and write StreamDataPage instances.
  /// </summary>
  [XmlRoot(IsNullable = false)]
  [XmlInclude(typeof(StreamDataPage))]
  public class DataPage
  {
    [XmlElement]
    public byte[] Page;
    [XmlElement]
    public Compression Compression;
    [XmlElement]
    public int Encoding;
  }

  public class StreamDataPage : DataPage
  {
    [XmlElement]
    public Int64 Length;
    [XmlElement]
    public Int32 Read;
  }
}

using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml;

using Vision.Common.Storage;

namespace ValvoLio.Web.Serializer
{
	// This class is used to write an Xml Stream an then compress it with gzip. 
	public class GZipCompressedXMLWriter : IDisposable
	{
			private MemoryStream _MemStream;
			private GZipStream _Compressed;
			private StreamWriter _TextWriter;
			private XmlTextWriter _XMLWriter;


			/// <summary>
			/// Gets the Xml Writer that is used to write the XML stream before 
			/// it is compresed.
			/// </summary>
			public XmlTextWriter Writer
			{
				get { return _XMLWriter; }
			}

			/// <summary>
			///	Gets the character encoding.
			/// </summary>
			public Encoding Enc
			{
				// UTF-8 is used for the text written into the gzip stream.
				get { return Encoding.UTF8; }
			}

			/// <summary>
			/// Gets the compression type that the serializer is using.
			/// </summary>
			public Compression Compression
			{
				get { return Compression.GZIP; }
			}


			/// <summary>
			/// Initializes a new instance of the GZipCompressedXMLWriter class.
			/// </summary>
			public GZipCompressedXMLWriter()
			{
				// Create a new memory stream
				_MemStream = new MemoryStream();
				// Create a compressed filter on that stream.
				_Compressed = new GZipStream(_MemStream, System.IO.Compression.CompressionMode.Compress);
				// Create an encoding textwriter on the compressed filter.
				_TextWriter = new StreamWriter(_Compressed, Enc);
				// create the XML Writer on the StreamWriter.
				_XMLWriter = new XmlTextWriter(_TextWriter);
			}

			/// <summary>
			/// The gzip footer is written only when the compressed stream closes. Call Finish
			/// first, or the bytes are incomplete.
			/// </summary>
			public byte[] ToByteArray()
			{
				if( _MemStream != null )
					return _MemStream.ToArray();
				else
					return null;
			}

			/// <summary>
			/// Flushes all the streams to the memory stream.
			/// </summary>
			public void Finish()
			{
				if( _XMLWriter != null )
				{
					// Finish writing the XML.
					_XMLWriter.Flush();
					// Finish sending the textstream into the streamwriter.
					_TextWriter.Flush();
					// Finish the compression of the data.
					_Compressed.Flush();
					// Close the output of the compression.
					_Compressed.Close();
					// Flush the memory stream.
					_MemStream.Flush();
				}
			}		

			/// <summary>
			/// Releases all the references held in the class.
			/// </summary>
			public void Dispose()
			{
				if( _XMLWriter != null )
				{
					// After Finish the underlying streams are already closed. Errors from closing
					// again are swallowed.
					try
					{
						// Close the XMLWriter.
						_XMLWriter.Close();
						_TextWriter.Close();
					}
					catch{}

					// Release all the references.
					_XMLWriter = null;
					_TextWriter = null;
					_Compressed = null;
					_MemStream = null;
				}
			}
		}
	}

/*
 * Tests the compressed RTF reader, the COM stream wrapper and the attachment list dataset. For the
 * RTF tests, Blob puts a header in front of a payload and Crc checksums that payload. Read then
 * decodes the framed bytes through RTFComressedReader into an ASCII string.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using Vision.Common.Data;
using Vision.Common.IO;
using Xunit;

namespace Vision.Common.Tests
{
	public class IOTests
	{
		/// <summary>
		/// Frames data in the layout the reader expects: a size that counts the 12 header bytes
		/// after it plus the data, then the decoded size, a four-character type, the checksum and
		/// the data. For the 9-byte LZFu payload the first field is 21.
		/// </summary>
		private static byte[] Blob(string type, int rawSize, byte[] data, uint crc)
		{
			MemoryStream blob = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(blob);
			writer.Write(12 + data.Length);
			writer.Write(rawSize);
			writer.Write(Encoding.ASCII.GetBytes(type));
			writer.Write(crc);
			writer.Write(data);
			return blob.ToArray();
		}

		/// <summary>
		/// Computes a reflected CRC-32 with polynomial 0xEDB88320, bit by bit for each byte. It
		/// starts at 0 and returns the value without a final inversion.
		/// </summary>
		private static uint Crc(byte[] data)
		{
			uint crc = 0;
			foreach (byte b in data)
			{
				crc ^= b;
				for (int i = 0; i < 8; i++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return crc;
		}

		private static string Read(byte[] blob)
		{
			return new StreamReader(new RTFComressedReader(new MemoryStream(blob)), Encoding.ASCII).ReadToEnd();
		}

		[Fact]
		public void CompressedRtfIsDecoded()
		{
			// Control 0x19: a reference to the preloaded "{\rtf1\ansi" (offset 0, length 11), the
			// literals x and y, a reference to them (offset 218, length 4) and the end marker
			// (offset 224, where the next write would go).
			byte[] lzfu = { 0x19, 0x00, 0x09, (byte)'x', (byte)'y', 0x0D, 0xA2, 0x0E, 0x00 };
			byte[] raw = Encoding.ASCII.GetBytes(@"{\rtf1\ansi\pard}");

			// The preload reference writes 11 characters ending at 218, so writing starts at 207.
			// x and y land at 218 and 219. The 4-byte copy from 218 then reads its own fresh
			// output, giving xyxy and 17 characters in all, which matches the raw size in the
			// header.
			Assert.Equal(@"{\rtf1\ansixyxyxy", Read(Blob("LZFu", 17, lzfu, Crc(lzfu))));
			// A MELA payload comes back unchanged; here it is given a zero checksum.
			Assert.Equal(@"{\rtf1\ansi\pard}", Read(Blob("MELA", raw.Length, raw, 0)));
		}

		[Fact]
		public void DamagedCompressedRtfIsRejected()
		{
			byte[] lzfu = { 0x19, 0x00, 0x09, (byte)'x', (byte)'y', 0x0D, 0xA2, 0x0E, 0x00 };

			// A checksum one bit off and an unknown type tag both end in
			// RTFComressedReaderException.
			Assert.Throws<RTFComressedReaderException>(() => Read(Blob("LZFu", 17, lzfu, Crc(lzfu) ^ 1)));
			Assert.Throws<RTFComressedReaderException>(() => Read(Blob("LZFX", 17, lzfu, Crc(lzfu))));
		}

		[Fact]
		public void ManagedStreamReadsThroughTheComWrappers()
		{
			using (IStreamWrap stream = StreamWrap.Initialize(new MemoryStream(Encoding.ASCII.GetBytes("0123456789"))))
			{
				byte[] buffer = new byte[6];
				// Reading 4 bytes from position 4 into buffer offset 2 checks that the wrapper
				// honours both the seek and the buffer offset, and that it moves Position on to 8.
				stream.Seek(4, SeekOrigin.Begin);
				int read = stream.Read(buffer, 2, 4);

				Assert.Equal(4, read);
				Assert.Equal("4567", Encoding.ASCII.GetString(buffer, 2, 4));
				Assert.Equal(8, stream.Position);
				Assert.Equal(10, stream.Length);
			}
		}

		[Fact]
		public void AttachmentListReadsTheSerializerXml()
		{
			AttachmentListDataSet set = new AttachmentListDataSet();
			string store = Guid.NewGuid().ToString();
			// Two attachments of one message, as the web serializer writes them.
			string xml = "<items xmlns=\"" + set.Namespace + "\">" +
				"<attachment><Identifier>1</Identifier><MessageID>9</MessageID><StoreKey>" + store + "</StoreKey><Size>10</Size></attachment>" +
				"<attachment><Identifier>2</Identifier><MessageID>9</MessageID><StoreKey>" + store + "</StoreKey><Size>20</Size></attachment>" +
				"<message><Identifier>9</Identifier><StoreKey>" + store + "</StoreKey><From>someone</From></message>" +
				"</items>";
			set.ReadXml(new StringReader(xml));

			// Sorting by Size descending picks the 20-byte attachment, Identifier 2. Its MessageID
			// and StoreKey then form the two-part key that the Messages table is searched on.
			DataRow attachment = set.Attachments.Select("", "Size DESC")[0];
			DataRow message = set.Messages.Rows.Find(new object[] { attachment["MessageID"], attachment["StoreKey"] });
			Assert.Equal(2, set.Attachments.Rows.Count);
			Assert.Equal(2, attachment["Identifier"]);
			Assert.Equal("someone", message["From"]);
			Assert.Equal(message, attachment.GetChildRows("AttachmentsMessages")[0]);
		}
	}
}

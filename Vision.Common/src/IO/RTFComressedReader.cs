using System;
using System.IO;
using System.Text;

namespace Vision.Common.IO
{
	/// <summary>
	/// Reads the RTF held in a PR_RTF_COMPRESSED stream (the MS-OXRTFCP format): a 16-byte header
	/// (compressed size, raw size, "LZFu" or "MELA", CRC) followed by LZ77 data with a 4096-byte
	/// dictionary, or by the raw RTF. The whole stream is decoded when the reader is made.
	/// </summary>
	public class RTFComressedReader : MemoryStream
	{
		private const uint COMPRESSED = 0x75465A4C;		// "LZFu"
		private const uint UNCOMPRESSED = 0x414C454D;	// "MELA"
		private const int HeaderSize = 16;

		/// <summary>
		/// The initial dictionary; the first write goes right after it.
		/// </summary>
		private static readonly byte[] Preload = Encoding.ASCII.GetBytes(
			@"{\rtf1\ansi\mac\deff0\deftab720{\fonttbl;}{\f0\fnil \froman \fswiss \fmodern \fscript \fdecor MS Sans SerifSymbolArialTimes New RomanCourier{\colortbl\red0\green0\blue0" +
			"\r\n" + @"\par \pard\plain\f0\fs20\b\i\u\tab\tx");

		private static readonly uint[] CrcTable = MakeCrcTable();

		public RTFComressedReader(Stream data) : base(Decompress(data), false)
		{
		}

		private static byte[] Decompress(Stream data)
		{
			byte[] header = ReadFully(data, HeaderSize);
			if (header.Length < HeaderSize)
				throw new RTFComressedReaderException("The compressed RTF header is incomplete.");
			int compSize = BitConverter.ToInt32(header, 0);
			int rawSize = BitConverter.ToInt32(header, 4);
			uint compType = BitConverter.ToUInt32(header, 8);
			uint crc = BitConverter.ToUInt32(header, 12);
			byte[] input = ReadFully(data, compSize - (HeaderSize - 4));

			if (compType == UNCOMPRESSED)
			{
				byte[] raw = new byte[Math.Min(rawSize, input.Length)];
				Array.Copy(input, raw, raw.Length);
				return raw;
			}
			if (compType != COMPRESSED)
				throw new RTFComressedReaderException("Unknown compressed RTF type 0x" + compType.ToString("X8") + ".");
			if (Crc(input) != crc)
				throw new RTFComressedReaderException("The compressed RTF fails its CRC check.");

			byte[] dictionary = new byte[4096];
			Preload.CopyTo(dictionary, 0);
			int write = Preload.Length;
			MemoryStream output = new MemoryStream(rawSize);
			int pos = 0;
			while (pos < input.Length)
			{
				int control = input[pos++];
				for (int bit = 0; bit < 8 && pos < input.Length; bit++)
				{
					if ((control & (1 << bit)) == 0)
					{
						output.WriteByte(input[pos]);
						dictionary[write] = input[pos++];
						write = (write + 1) & 0xFFF;
						continue;
					}
					if (pos + 1 >= input.Length)
						throw new RTFComressedReaderException("The compressed RTF ends inside a reference.");
					// A reference is 12 bits of dictionary offset and 4 bits of length less 2, big-endian.
					int token = (input[pos] << 8) | input[pos + 1];
					pos += 2;
					int offset = token >> 4;
					if (offset == write)
						return output.ToArray();
					int length = (token & 0xF) + 2;
					for (int i = 0; i < length; i++)
					{
						byte b = dictionary[(offset + i) & 0xFFF];
						output.WriteByte(b);
						dictionary[write] = b;
						write = (write + 1) & 0xFFF;
					}
				}
			}
			return output.ToArray();
		}

		private static byte[] ReadFully(Stream data, int count)
		{
			byte[] buffer = new byte[Math.Max(count, 0)];
			int total = 0;
			int read;
			while (total < buffer.Length && (read = data.Read(buffer, total, buffer.Length - total)) > 0)
				total += read;
			if (total < buffer.Length)
				Array.Resize(ref buffer, total);
			return buffer;
		}

		/// <summary>
		/// CRC-32 (polynomial 0xEDB88320) started at 0 and not inverted, as the format defines it.
		/// </summary>
		internal static uint Crc(byte[] data)
		{
			uint crc = 0;
			foreach (byte b in data)
				crc = CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			return crc;
		}

		private static uint[] MakeCrcTable()
		{
			uint[] table = new uint[256];
			for (uint i = 0; i < 256; i++)
			{
				uint c = i;
				for (int k = 0; k < 8; k++)
					c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
				table[i] = c;
			}
			return table;
		}
	}
}

using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Vision.Common.Enums;

namespace Vision.Common
{
	/// <summary>
	/// Helpers shared by all parts: MAPI tag arithmetic, checksums, stream copies and formatting.
	/// </summary>
	public static class ToolBox
	{
		private const uint TypeMask = 0x0FFF;

		public static uint IntToUint(this int value)
		{
			return unchecked((uint)value);
		}

		public static int UIntToint(this uint value)
		{
			return unchecked((int)value);
		}

		/// <summary>
		/// The property type of a tag without the multi-value bit, e.g. 0x0037101F gives PT_UNICODE.
		/// </summary>
		public static DataType IdentifyDataType(this PropTag tag)
		{
			return (DataType)((uint)tag & TypeMask);
		}

		public static bool IsMultiValue(this PropTag tag)
		{
			return ((uint)tag & (uint)PropTag.MV_FLAG) != 0;
		}

		public static bool IsMultiValue(uint tag)
		{
			return IsMultiValue((PropTag)tag);
		}

		/// <summary>
		/// Gives the tag another property type, keeping its id and its multi-value bit.
		/// </summary>
		public static PropTag ChangeType(this PropTag tag, DataType type)
		{
			return (PropTag)(((uint)tag & ~TypeMask) | (uint)type);
		}

		/// <summary>
		/// The MD5 hash of the data as a Guid.
		/// </summary>
		public static Guid GetChecksum(byte[] data)
		{
			using (MD5 md5 = MD5.Create())
				return new Guid(md5.ComputeHash(data));
		}

		public static Guid GetChecksum(params string[] values)
		{
			return GetChecksum(Encoding.Unicode.GetBytes(string.Concat(values)));
		}

		/// <summary>
		/// Hashes the stream from its position to its end, then seeks back to where it began (when
		/// it can), so the caller can read the same data again.
		/// </summary>
		public static Guid GetChecksum(Stream data)
		{
			long start = data.CanSeek ? data.Position : 0;
			Guid checksum;
			using (MD5 md5 = MD5.Create())
				checksum = new Guid(md5.ComputeHash(data));
			if (data.CanSeek)
				data.Position = start;
			return checksum;
		}

		public static void CopyStream(Stream source, Stream dest)
		{
			CopyStream(source, dest, 0x10000);
		}

		public static void CopyStream(Stream source, Stream dest, int bufferSize)
		{
			byte[] buffer = new byte[bufferSize];
			int read;
			while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
				dest.Write(buffer, 0, read);
		}

		public static string FormatSize(long size, int decimals)
		{
			return FormatSize(size, decimals, CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// A byte count in the largest unit that keeps it at 1 or more, e.g. 2048 gives "2 KB" and,
		/// with 2 decimals, 1572864 gives "1.50 MB".
		/// </summary>
		public static string FormatSize(long size, int decimals, IFormatProvider culture)
		{
			string[] units = { "Bytes", "KB", "MB", "GB", "TB" };
			double value = size;
			int unit = 0;
			while (Math.Abs(value) >= 1024 && unit < units.Length - 1)
			{
				value /= 1024;
				unit++;
			}
			if (unit == 0)
				return size.ToString(culture) + " " + units[0];
			return value.ToString("F" + decimals, culture) + " " + units[unit];
		}

		/// <summary>
		/// Reads hex digits, two to a byte: "0AFF" gives { 0x0A, 0xFF }.
		/// </summary>
		public static byte[] ByteArrayFromByteString(string value)
		{
			byte[] data = new byte[value.Length / 2];
			for (int i = 0; i < data.Length; i++)
				data[i] = Convert.ToByte(value.Substring(i * 2, 2), 16);
			return data;
		}

		/// <summary>
		/// Whether the time of day now lies in [start, end), both given as "HH:mm". A range whose
		/// end comes before its start runs over midnight; equal bounds make an empty range.
		/// </summary>
		public static bool IsHourMinuteTimeRangeNow(string start, string end)
		{
			TimeSpan from = TimeSpan.Parse(start, CultureInfo.InvariantCulture);
			TimeSpan to = TimeSpan.Parse(end, CultureInfo.InvariantCulture);
			TimeSpan now = DateTime.Now.TimeOfDay;
			if (from <= to)
				return now >= from && now < to;
			return now >= from || now < to;
		}
	}
}

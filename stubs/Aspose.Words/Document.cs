// Stand-in for Aspose.Words (a paid library, not used here): loads an RTF document and saves it as
// HTML through the RtfPipe package. Other input formats and PDF output are not provided.
using System;
using System.IO;
using System.Text;

namespace Aspose.Words
{
	public enum SaveFormat
	{
		Html = 50,
		Pdf = 40
	}

	public class Document
	{
		private string _Rtf;

		/// <summary>
		/// Reads the stream to its end; RTF is 7-bit text with escapes, so bytes map to characters
		/// one to one.
		/// </summary>
		public Document(Stream stream)
		{
			_Rtf = new StreamReader(stream, Encoding.GetEncoding(28591)).ReadToEnd();
			if(!_Rtf.TrimStart().StartsWith(@"{\rtf"))
				throw new NotSupportedException("This stand-in loads RTF documents only.");
		}

		public void Save(Stream stream, SaveFormat format)
		{
			if(format != SaveFormat.Html)
				throw new NotSupportedException("This stand-in saves HTML only.");

			string html = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" /></head><body>"
				+ RtfPipe.Rtf.ToHtml(_Rtf) + "</body></html>";
			byte[] data = new UTF8Encoding(false).GetBytes(html);
			stream.Write(data, 0, data.Length);
		}
	}
}

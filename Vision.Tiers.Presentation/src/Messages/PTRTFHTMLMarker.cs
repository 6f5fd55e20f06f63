/*
 * Read-only, forward-only stream that copies RTF from a base stream and inserts attachment marker
 * text after each "\objattph " control word. The constructor keeps only markers with
 * RenderingPosition above -1 and sorts them, so the n-th placeholder gets the n-th marker. Bytes
 * flow from the base stream in 1024-byte blocks into an input queue, are scanned into an output
 * queue, and Read drains that output queue. One char pushed back in _PendingChar lets a scanned
 * segment end at the next backslash without losing it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Vision.Common;
using Vision.Tiers.Presentation.Attachments;
using System.IO;
namespace Vision.Tiers.Presentation.Messages
{
	public class PTRTFHTMLMarker:Stream
	{
		
		private long _Pos=0;
		private List<PTAttachmentHTMLMarker> _HTMLMarkers = new List<PTAttachmentHTMLMarker>();
		private Stream _BaseStream;
		private PTMessage _Parent;
		private int _AttachmentIndex;
		/// <summary>
		/// Scanned bytes wait here until Read copies them out.
		/// </summary>
		private Queue<byte> _OutPutBuffer = new Queue<byte>();
		private Queue<byte> _InputBuffer = new Queue<byte>();
		/// <summary>
		/// Holds -1 when empty. Otherwise it holds a backslash that ended the previous segment and
		/// must start the next one.
		/// </summary>
		private int _PendingChar = -1;
		internal PTRTFHTMLMarker(PTMAPIAttachmentHTMLMarkerCollection htmlMarkers, Stream rtfStream)
		{
			foreach (PTAttachmentHTMLMarker marker in htmlMarkers)
			{
				if (marker.RenderingPosition > -1)
				{
					this._HTMLMarkers.Add(marker);
				}
			}
			this._HTMLMarkers.Sort();
			this._BaseStream = rtfStream;
		}
		private void FillInputPutBuffer(int bufferSize)
		{
			int length = 0;
			byte[] buffer = new byte[1024];
			// The base stream is read only when the queue is empty, at most 1024 bytes at a time.
			if (this._InputBuffer.Count == 0)
			{
				length = this._BaseStream.Read(buffer, 0, buffer.Length);
			}
			for (int i = 0; i < length; i++)
			{
				this._InputBuffer.Enqueue(buffer[i]);
			}
		}
		private int GetNextInputChar()
		{
			if (this._PendingChar > -1)
			{
				int pending = this._PendingChar;
				this._PendingChar = -1;
				return pending;
			}
			if (this._InputBuffer.Count == 0)
			{
				this.FillInputPutBuffer(1024);
			}
			if (this._InputBuffer.Count > 0)
			{
				return this._InputBuffer.Dequeue();
			}
			return -1;
		}
		private void FillOutPutBuffer()
		{
			int i = 0;
			int ch;
			// Scanning stops after about 1024 input chars have been consumed, or at the end of the
			// input.
			do
			{
				ch = GetNextInputChar();
				if (ch > -1)
				{
					byte b = (byte)ch;
					i++;
					// After a backslash, the loop collects up to 10 chars, or stops at the next
					// backslash and pushes it back. For example, "\objattph " is exactly 10 chars,
					// so the whole control word is captured.
					if (b == '\\')
					{
						StringBuilder groupSeg = new StringBuilder();
						groupSeg.Append((char)b);
						do
						{
							ch = GetNextInputChar();
							if ((ch == '\\') && (groupSeg.Length > 1))
							{
								this._PendingChar = ch;
								break;
							}
							if (ch > -1)
							{
								i++;
								groupSeg.Append((char)ch);
							}
						}
						while ((ch > -1) && (groupSeg.Length < 10));
						// The segment is upper-cased and any line breaks in it become single
						// spaces before it is compared.
						StringReader reader = new StringReader(groupSeg.ToString().ToUpper());
						string data = "";
						while (reader.Peek() > -1)
						{
							if (data != "")
							{
								data += " ";
							}
							data += reader.ReadLine();
						}
						if (data == "\\objattph ".ToUpper())
						{
							// The segment's original bytes are kept and the marker is appended
							// after them. The index still advances when the markers run out, so
							// extra placeholders pass through unchanged.
							if (this._AttachmentIndex < this._HTMLMarkers.Count)
							{
								groupSeg.Append(this._HTMLMarkers[this._AttachmentIndex].Marker);
							}
							this._AttachmentIndex++;
						}
						string outText = groupSeg.ToString();
						foreach (char outChar in outText)
						{
							// Each char is written to the output as a single byte.
							this._OutPutBuffer.Enqueue((byte)outChar);
						}
						
					}
					else
					{
						this._OutPutBuffer.Enqueue(b);
					}
				}
			}
			while ((ch > -1) && (i < 1024));
		}
		public override long Length
		{
			// The stream reports -1 because the output length is unknown until the whole input has
			// been scanned.
			get { return -1; }
		}
		public override long Position
		{
			get
			{
				return this._Pos;
			}
			set
			{
				throw new NotSupportedException();
			}
		}
		public override bool CanRead
		{
			get { return true; }
		}
		public override bool CanSeek
		{
			get { return false; }
		}
		public override bool CanWrite
		{
			get { return false; }
		}
		public override void Write(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException();
		}
		public override void Flush()
		{
		}
		/// <summary>
		/// Returns fewer than count bytes only at the end of the input, where it returns 0.
		/// Position counts every byte returned so far.
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count)
		{
			int i = 0;
			do
			{
				if (this._OutPutBuffer.Count == 0)
				{
					this.FillOutPutBuffer();
				}
				//copy bytes to output buffer untill count is reached, or input buffer doesn't contain any more data
				while (this._OutPutBuffer.Count > 0 && i < count)
				{
					i++;
					this._Pos++;
					buffer[offset] = this._OutPutBuffer.Dequeue();
					offset++;
				}

			}
			while (this._OutPutBuffer.Count > 0 && i < count);
			return i;
		}
		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}
		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}
	}
}

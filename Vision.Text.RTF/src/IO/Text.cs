namespace Vision.Text.RTF.IO
{
	using System;
	using System.IO;


	/// <summary>
	/// Vision.Text.RTF.IO.Text extends System.IO.TextReader
	/// </summary>
	public class Text : TextReader, IDisposable
	{
		public Text(Stream source)
		{
			BufferedStream bSource = new BufferedStream(source,8172);
			this._TextFile = new TextFile(bSource);
			_Source = source;
		}
		~Text()
		{
			Dispose();
		}
		public override int Read(char[] buffer, int index, int count)
		{
			// A held peeked character is delivered first. A count of 0 leaves it held.
			if (_Peeked >= 0 && count > 0)
			{
				buffer[index] = (char)_Peeked;
				_Peeked = -1;
				// A negative result from the file counts as nothing read, so the peeked character
				// is still reported.
				return count == 1 ? 1 : 1 + Math.Max(0, this._TextFile.Read(buffer,index+1,count-1));
			}
			return this._TextFile.Read(buffer,index,count);
		}
		public override int Read()
		{
			if (_Peeked >= 0)
			{
				int c = _Peeked;
				_Peeked = -1;
				return c;
			}
			char[] one = new char[1];
			// -1 marks the end of input.
			return this._TextFile.Read(one,0,1) > 0 ? one[0] : -1;
		}
		public override int Peek()
		{
			// Peek takes a character from the file and holds it for the next Read. At the end, -1
			// is not held, so each Peek reads again.
			if (_Peeked < 0)
				_Peeked = Read();
			return _Peeked;
		}
		public override void Close()
		{
			if (_Source != null)
				_Source.Close();
		}
		public new void Dispose()
		{
			lock (this)
			{
				GC.SuppressFinalize(this);
				this.Close();
				this._Source = null;
			}
		}
		TextFile _TextFile;
		Stream _Source = null;
		int _Peeked = -1;
	}
}

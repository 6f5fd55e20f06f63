namespace Vision.Text.RTF.IO
{
	using System;
	using System.IO;

	public class HTML : TextReader, IDisposable
	{
		public HTML(Stream source)
		{
			BufferedStream bSource = new BufferedStream(source, 8172);
			this._HTMLFile = new EmbeddedHTML(bSource);
			_Source = source;
		}
		~HTML()
		{
			Dispose();
		}
		public override int Read(char[] buffer, int index, int count)
		{
			return this._HTMLFile.Read(buffer, index, count);
		}
		public override int Read()
		{
			char[] buffer=new char[1];
			if (Read(buffer, 0, buffer.Length) > 0)
			{
				return (int)buffer[0];
			}
			// Reading zero characters means end of input, reported as -1 per TextReader.
			return -1;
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
				// Clearing the source makes later Close or Dispose calls do nothing, since Close
				// skips a null stream.
				this._Source = null;
			}
		}
		EmbeddedHTML _HTMLFile;
		Stream _Source = null;
	}

}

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
			return this._TextFile.Read(buffer,index,count);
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
	}
}

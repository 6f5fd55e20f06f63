using	System;
using	System.Collections;
using	System.IO;

namespace	Vision.Text.RTF
{

	#region internal class EmbeddedHTML
	/// <summary>
	/// Recovers the HTML that a \fromhtml document wraps: the text of the \*\htmltag destinations
	/// and the text between them, leaving out what lies between \htmlrtf and \htmlrtf0.
	/// </summary>
	internal class	EmbeddedHTML		: IDataInterpreter,
												  IUnicoder,
												  IControlWordInterpreter
	{// *****************************************************************************************

	private File		_File = null;
	private Queue		_EncodedChars = new Queue();
	// Inside \htmlrtf ... \htmlrtf0: rich text added by the converter, not part of the HTML.
	private bool		_HtmlRtf = false;

	public EmbeddedHTML(Stream source)
	{
		_File = new File( source, this, this, this );
	}

	#region internal int Read...
	internal int Read(char[] buffer, int index, int count)
	{
		_File.Process(count);
		int i=0;
		for( ; _File.DataBuffer.Count>0 && i<count; i++ )
		{
			buffer[index+i] = (char)_File.DataBuffer.Dequeue();
		}
		return i;
	}
	#endregion
	#region public void FlushEncodedChars...
	public void FlushEncodedChars()
	{
		if( _EncodedChars.Count>0 )
		{
			EncodedChar[] encCh = new EncodedChar[_EncodedChars.Count];
			_EncodedChars.CopyTo(encCh, 0);

			foreach( char ch in _File.TranslateEncodedChars(encCh) )
				WriteChar(ch);

			_EncodedChars.Clear();
		}
	}
	#endregion
	#region public bool ProcessControlWord...
	/// <summary>
	/// Keeps the \*\htmltag destinations, which hold the HTML tags.
	/// </summary>
	public bool ProcessControlWord(ControlWord word)
	{
		return word.CleanWord==@"\htmltag";
	}
	#endregion
	#region public void ControlWord...
	public void ControlWord(Data controlWord)
	{
		ControlWord word = (ControlWord)controlWord;
		if( word.CleanWord==@"\htmlrtf" )
			_HtmlRtf = word.Parameter!=0;
		else if( _HtmlRtf )
		{
		}
		else if( word is EncodedChar )
			_EncodedChars.Enqueue(word);
		else if( word is UnicodeChar )
			WriteChar(((UnicodeChar)word).Char);
		else switch( word.CleanWord )
		{
		case	@"\\":
		case	@"\{":
		case	@"\}":
			WriteChar(word.Value[1]);
			break;
		case	@"\~":
			WriteChar('\u00A0');
			break;
		case	@"\par":
		case	@"\line":
			WriteChar('\r');
			WriteChar('\n');
			break;
		case	@"\tab":
			WriteChar('\t');
			break;

		default:
			break;
		}
	}

	private void WriteChar(char c)
	{
		_File.DataBuffer.Enqueue(c);
	}
	#endregion
	#region public void ByteChar...
	public void ByteChar(Data byteChar)
	{
		this.FlushEncodedChars();
		if( !_HtmlRtf && byteChar.Value!="\r" && byteChar.Value!="\n" )
			WriteChar(Convert.ToChar(byteChar.Value));
	}
	#endregion

	}// *****************************************************************************************
	#endregion



}

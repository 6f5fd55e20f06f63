/*
 * Turns an RTF stream into plain characters. File parses the source and calls back into
 * ControlWord and ByteChar, which queue output characters in File.DataBuffer. Read then drains
 * that buffer. Encoded characters are held back until a byte character arrives or
 * FlushEncodedChars runs, and are then translated as one run, so output keeps source order.
 */
using	System;
using	System.Collections;
using	System.IO;
using	Vision.Text.RTF;

namespace	Vision.Text.RTF
{

	#region internal class TextFile
	internal class	TextFile			: IDataInterpreter,
												  IUnicoder
	{// *****************************************************************************************

	private File		_File = null;

	public TextFile(Stream source)
	{
		// Passes this object twice, so File can reach both its data and its flush callbacks.
		_File = new File( source, this, this, null );
	}

	#region internal int Read...
	internal int Read(char[] buffer, int index, int count)
	{
		// Copies at most count chars, so it may return fewer, or 0 when nothing was produced;
		// leftovers stay queued for the next call.
		_File.Process(count);
		int i=0;
		for( ; _File.DataBuffer.Count>0 && i<count; i++ )
		{
			buffer[index+i] = (char)_File.DataBuffer.Dequeue();
		}
		return i;
	}
	#endregion
	#region private EncodedChars
	private Queue _EncodedChars = new Queue();
	#endregion
	#region public void FlushEncodedChars...
	public void FlushEncodedChars()
	{
		if( _EncodedChars.Count>0 )
		{
			// Copies oldest first, so the whole run is translated in one call.
			EncodedChar[] encCh = new EncodedChar[_EncodedChars.Count]; 
			_EncodedChars.CopyTo(encCh, 0);

			string translation = _File.TranslateEncodedChars(encCh);
			foreach( char ch in translation.ToCharArray() )
				_File.DataBuffer.Enqueue(ch);

			// Clears only after the translation succeeds, so a throw leaves the run queued.
			_EncodedChars.Clear();
		}
	}
	#endregion
	#region public void ControlWord...
	public void ControlWord(Vision.Text.RTF.Data controlWord)
	{
		ControlWord word = (ControlWord)controlWord;
		// Encoded characters are only queued here; no output appears until a flush.
		if( word is EncodedChar )
			_EncodedChars.Enqueue(word);
		else if( word is UnicodeChar )
			WriteChar(((UnicodeChar)word).Char);
		else switch( word.CleanWord ) 
		{
		case	@"\\":
			WriteChar('\\');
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
			WriteChar('\n');
			break;
		case	@"\cell":
			WriteChar(' ');
			break;

		default:
			break;
		}
	}

	public void WriteChar(char c)
	{
		_File.DataBuffer.Enqueue(c);
	}
	#endregion
	#region public void ByteChar...
	public void ByteChar(Vision.Text.RTF.Data byteChar)
	{
		this.FlushEncodedChars();

		// Raw CR and LF bytes are ignored as RTF requires, and Convert.ToChar throws unless Value
		// is exactly one character.
		if( byteChar.Value!="\r" && byteChar.Value!="\n" )
			WriteChar(Convert.ToChar(byteChar.Value));
	}
	#endregion

	}// *************************************************************************************

	#endregion




}

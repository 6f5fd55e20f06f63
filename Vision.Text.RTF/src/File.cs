using	System;
using	System.Collections;
using	System.IO;
using	System.Text;

namespace	Vision.Text.RTF
{

	#region internal class File
	/// <summary>
	/// The rich-text parser: it splits the source into parsed items, keeps the group state, leaves
	/// out skipped destinations and the fallback after \uN, and hands every other item to the
	/// interpreter, which fills DataBuffer.
	/// </summary>
	internal class	File
	{// *****************************************************************************************

	#region private class Group
	private class	Group
	{
		internal bool	Skip			= false;
		internal int	UnicodeSkip		= 1;

		internal Group Clone()
		{return (Group)MemberwiseClone();}
	}
	#endregion

	// Destinations that are left out even without \*, unless the control word interpreter wants them.
	private static readonly string[] _Destinations = { @"\fonttbl", @"\colortbl", @"\stylesheet", @"\info", @"\pict",
														@"\object", @"\fldinst", @"\listtable", @"\listoverridetable", @"\rsidtbl", @"\generator" };

	private Stream					_Source;
	private IDataInterpreter		_Interpreter;
	private IUnicoder				_Unicoder;
	private IControlWordInterpreter	_WordInterpreter;
	private Queue					_DataBuffer		= new Queue();
	private Stack					_Groups			= new Stack();
	private Group					_Group			= new Group();
	private int						_CodePage		= 1252;
	private int						_Next			= -1;
	private int						_FallbackLeft	= 0;
	private bool					_GroupStart		= false;
	private bool					_Ignorable		= false;
	private bool					_EndOfFile		= false;

	internal File(Stream source, IDataInterpreter interpreter, IUnicoder unicoder, IControlWordInterpreter wordInterpreter)
	{
		_Source = source;
		_Interpreter = interpreter;
		_Unicoder = unicoder;
		_WordInterpreter = wordInterpreter;
	}

	#region internal DataBuffer:Queue
	/// <summary>
	/// Output characters produced by the interpreter, waiting to be read.
	/// </summary>
	internal Queue		DataBuffer
	{
		get
		{return _DataBuffer;}
	}
	#endregion
	#region internal void Process...
	/// <summary>
	/// Parses until DataBuffer holds at least count characters or the source ends.
	/// </summary>
	internal void		Process(int count)
	{
		while( _DataBuffer.Count<count && !_EndOfFile )
			ParseNext();
	}
	#endregion
	#region internal string TranslateEncodedChars...
	internal string		TranslateEncodedChars(EncodedChar[] chars)
	{
		byte[] bytes = new byte[chars.Length];
		for( int i=0; i<chars.Length; i++ )
			bytes[i] = (byte)chars[i].Parameter;

		return Encoding.GetEncoding(_CodePage).GetString(bytes);
	}
	#endregion
	#region private void ParseNext...
	private void		ParseNext()
	{
		int b = ReadByte();
		switch( b )
		{
		case	-1:
			_Unicoder.FlushEncodedChars();
			_EndOfFile = true;
			break;
		case	'{':
			_Unicoder.FlushEncodedChars();
			_Groups.Push(_Group);
			_Group = _Group.Clone();
			_GroupStart = true;
			_Ignorable = false;
			_FallbackLeft = 0;
			break;
		case	'}':
			_Unicoder.FlushEncodedChars();
			if( _Groups.Count>0 )
				_Group = (Group)_Groups.Pop();
			_GroupStart = false;
			_FallbackLeft = 0;
			break;
		case	'\\':
			Handle(ReadControl());
			break;
		default:
			Handle(new Data(((char)b).ToString()));
			break;
		}
	}
	#endregion
	#region private Data ReadControl...
	/// <summary>
	/// Reads what follows a backslash: a control word with its optional parameter (one space after
	/// it belongs to the word), \'xx, or a control symbol such as \\ or \~.
	/// </summary>
	private Data		ReadControl()
	{
		int c = ReadByte();
		if( c=='\'' )
			return new EncodedChar(((char)ReadByte()).ToString() + (char)ReadByte());
		if( !IsLetter(c) )
			return new ControlWord(@"\"+(char)c, @"\"+(char)c, 1);

		StringBuilder word = new StringBuilder(@"\");
		for( ; IsLetter(c); c=ReadByte() )
			word.Append((char)c);
		StringBuilder parameter = new StringBuilder();
		if( c=='-' )
		{
			parameter.Append('-');
			c = ReadByte();
		}
		for( ; c>='0' && c<='9'; c=ReadByte() )
			parameter.Append((char)c);
		if( c!=' ' )
			_Next = c;

		string clean = word.ToString();
		if( parameter.Length==0 )
			return new ControlWord(clean, clean, 1);
		if( clean==@"\u" )
			return new UnicodeChar(clean+parameter, Int32.Parse(parameter.ToString()));
		return new ControlWord(clean+parameter, clean, Int32.Parse(parameter.ToString()));
	}
	#endregion
	#region private void Handle...
	private void		Handle(Data data)
	{
		ControlWord word = data as ControlWord;
		bool groupStart = _GroupStart;
		_GroupStart = false;

		if( word!=null && word.CleanWord==@"\bin" )
		{
			for( int i=0; i<word.Parameter; i++ )
				ReadByte();
			return;
		}
		if( _Group.Skip )
			return;
		if( word!=null && word.CleanWord==@"\*" )
		{
			_Ignorable = groupStart;
			_GroupStart = groupStart;
			return;
		}
		if( groupStart && word!=null && (_Ignorable || Array.IndexOf(_Destinations, word.CleanWord)>-1) &&
			(_WordInterpreter==null || !_WordInterpreter.ProcessControlWord(word)) )
		{
			_Group.Skip = true;
			return;
		}
		// Raw line breaks are not text, so they do not count towards the fallback of \uN.
		if( _FallbackLeft>0 && data.Value!="\r" && data.Value!="\n" )
		{
			_FallbackLeft--;
			return;
		}

		if( word==null )
		{
			_Interpreter.ByteChar(data);
			return;
		}
		if( word.CleanWord==@"\uc" )
			_Group.UnicodeSkip = word.Parameter;
		else if( word.CleanWord==@"\ansicpg" )
			_CodePage = word.Parameter;

		if( !(word is EncodedChar) )
			_Unicoder.FlushEncodedChars();
		_Interpreter.ControlWord(word);
		if( word is UnicodeChar )
			_FallbackLeft = _Group.UnicodeSkip;
	}
	#endregion
	private static bool	IsLetter(int c)
	{
		return (c>='a' && c<='z') || (c>='A' && c<='Z');
	}

	#region private int ReadByte...
	private int			ReadByte()
	{
		int b = _Next;
		_Next = -1;
		return b>=0 ? b : _Source.ReadByte();
	}
	#endregion

	}// *****************************************************************************************
	#endregion



}

namespace	Vision.Text.RTF
{

	#region internal class ControlWord
	internal class	ControlWord			: Data
	{// *****************************************************************************************

	private string		_CleanWord;
	private int			_Parameter;

	internal ControlWord(string value, string cleanWord, int parameter) : base(value)
	{
		_CleanWord = cleanWord;
		_Parameter = parameter;
	}

	#region internal CleanWord:string
	/// <summary>
	/// The word without its numeric parameter, e.g. \par, \ansicpg, \\ or \'.
	/// </summary>
	internal string		CleanWord
	{
		get
		{return _CleanWord;}
	}
	#endregion
	#region internal Parameter:int
	/// <summary>
	/// 1 when the word has no parameter, as for RTF toggles (\b equals \b1).
	/// </summary>
	internal int		Parameter
	{
		get
		{return _Parameter;}
	}
	#endregion

	}// *****************************************************************************************
	#endregion

	#region internal class EncodedChar
	/// <summary>
	/// \'xx: one byte in the document's code page; Parameter holds the byte.
	/// </summary>
	internal class	EncodedChar			: ControlWord
	{// *****************************************************************************************

	internal EncodedChar(string hex) : base(@"\'"+hex, @"\'", System.Convert.ToInt32(hex, 16))
	{
	}

	}// *****************************************************************************************
	#endregion

	#region internal class UnicodeChar
	/// <summary>
	/// \uN: one UTF-16 unit, written as a signed 16-bit number.
	/// </summary>
	internal class	UnicodeChar			: ControlWord
	{// *****************************************************************************************

	internal UnicodeChar(string value, int parameter) : base(value, @"\u", parameter)
	{
	}

	internal char		Char
	{
		get
		{return (char)(Parameter & 0xFFFF);}
	}

	}// *****************************************************************************************
	#endregion



}

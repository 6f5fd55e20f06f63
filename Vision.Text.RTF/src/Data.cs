namespace	Vision.Text.RTF
{

	#region internal class Data
	/// <summary>
	/// One parsed item: a plain byte character, or (in the subclasses) a control word or symbol.
	/// </summary>
	internal class	Data
	{// *****************************************************************************************

	private string		_Value;

	internal Data(string value)
	{
		_Value = value;
	}

	#region internal Value:string
	/// <summary>
	/// The item as written in the source, without the space that ends a control word.
	/// </summary>
	internal string		Value
	{
		get
		{return _Value;}
	}
	#endregion

	}// *****************************************************************************************
	#endregion



}

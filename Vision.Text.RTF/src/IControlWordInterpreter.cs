/*
 * Declares a single callback that takes one control word and returns a boolean result.
 */
namespace	Vision.Text.RTF
{

	#region internal interface IControlWordInterpreter
	internal interface	IControlWordInterpreter
	{// *****************************************************************************************

	bool	ProcessControlWord		(ControlWord word);

	}// *****************************************************************************************

	#endregion


}

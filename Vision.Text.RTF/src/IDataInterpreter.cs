/*
 * Declares the two callbacks a parsing consumer gets: one for control words and one for plain byte
 * characters.
 */
namespace	Vision.Text.RTF
{

	#region internal interface IDataInterpreter
	internal interface	IDataInterpreter
	{// *****************************************************************************************

	void	ControlWord		(Data controlWord);
	void	ByteChar		(Data byteChar);

	}// *****************************************************************************************

	#endregion


}

/*
 * Declares a callback that flushes pending encoded characters; TextFile turns them into text and
 * queues it.
 */
namespace	Vision.Text.RTF
{

	#region internal interface IUnicoder
	internal interface	IUnicoder
	{// *****************************************************************************************

	void	FlushEncodedChars();

	}// *****************************************************************************************

	#endregion



}

/*
 * Holds Data items in insertion order and lets callers look at the first and last items without
 * removing them.
 */
using	System.Collections;

namespace	Vision.Text.RTF
{

	#region internal class PeekQueue
	internal class	PeekQueue			: IEnumerable
	{// *****************************************************************************************

	#region private ArrayList _List...
	private ArrayList _List = new ArrayList();
	#endregion
	#region internal PeekQueue...
	internal PeekQueue()
	{
	}
	#endregion
	#region internal Count:int
	internal int		Count
	{
		get
		{return _List.Count;}
	}
	#endregion
	#region internal First:Data
	internal Data		First
	{
		get
		{
			Data ret = null;
			// Returns null rather than throwing when empty; a stored null looks the same as an
			// empty queue.
			if( _List.Count>0 )
				ret = (Data)_List[0];

			return ret;
		}
	}
	#endregion
	#region internal Last:Data
	internal Data		Last
	{
		get
		{
			Data ret = null;
			// Same empty rule as First; with one item, First and Last return the same object.
			if( _List.Count>0 )
				ret = (Data)_List[_List.Count-1];

			return ret;
		}
	}
	#endregion
	#region internal void Add...
	internal void		Add(Data	data)
	{
		_List.Add(data);

	}
	#endregion	
	#region internal void Clear...
	internal void		Clear()
	{
		_List.Clear();
	}
	#endregion	
	#region public IEnumerator	GetEnumerator...
	public IEnumerator	GetEnumerator()
	{
		// Yields the oldest item first; an Add or Clear during enumeration invalidates the
		// enumerator.
		return _List.GetEnumerator();
	}
	#endregion	

	}// *********************************************************************************
	#endregion



}

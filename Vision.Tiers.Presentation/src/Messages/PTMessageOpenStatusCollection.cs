/*
 * Read-only, insertion-ordered list of PTMessageOpenStatus results. Only code in the same assembly
 * can add to it, while callers can index into it, count it and enumerate it.
 */
using System.Collections;

namespace Vision.Tiers.Presentation.Messages
{
	public class PTMessageOpenStatusCollection : IEnumerable
	{
		private ArrayList _List = new ArrayList();
		public PTMessageOpenStatus this[int index]
		{
			get
			{
				// An index outside 0 to Count-1 throws ArgumentOutOfRangeException from ArrayList.
				return (PTMessageOpenStatus)this._List[index];
			}
		}
		public int Count
		{
			get
			{
				return this._List.Count;
			}
		}
		internal PTMessageOpenStatusCollection()
		{
		}
		internal void Add(PTMessageOpenStatus stat)
		{
			this._List.Add(stat);
		}
		public System.Collections.IEnumerator GetEnumerator()
		{
			return this._List.GetEnumerator();
		}
	}
}

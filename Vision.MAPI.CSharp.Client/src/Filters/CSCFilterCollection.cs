/*
 * An ordered list of filters that foreach can walk. Subclasses such as the AND collection combine
 * the added filters, in the order they were added, into one restriction.
 */
using System.Collections;
using Vision.MAPI.Wrap.Common;

namespace Vision.MAPI.CSharp.Client.Filters
{
	public abstract class CSCFilterCollection : IEnumerable
	{
		private ArrayList _List = new ArrayList();
		internal int Count
		{
			get
			{
				return this._List.Count;
			}
		}

		internal abstract SSAndRestriction MAPIRestriction{get;}

		public CSCFilterCollection()
		{
			
		}

		public void Add(CSCFilter filter)
		{
			this._List.Add(filter);
		}

		public IEnumerator GetEnumerator()
		{
			return this._List.GetEnumerator();
		}
	}
}

using Vision.MAPI.Wrap.Common;

namespace Vision.MAPI.CSharp.Client.Filters
{
	/// <summary>
	/// A collection of filters that are combined with a logical AND.
	/// </summary>
	public class CSCAndFilterCollection : CSCFilterCollection
	{
		internal override SSAndRestriction MAPIRestriction
		{
			get
			{
				// Filters are placed in insertion order; an empty collection yields an AND over
				// zero restrictions.
				SSRestriction[] rest = new SSRestriction[this.Count];
				int count = 0;
				foreach(CSCFilter filter in this)
				{
					// Each filter builds its restriction anew on every read of this property.
					rest[count] = filter.MAPIRestriction;
					count++;
				}
				return new SSAndRestriction(rest);
			}
		}

		public CSCAndFilterCollection():
			base()
		{
			
		}
	}
}

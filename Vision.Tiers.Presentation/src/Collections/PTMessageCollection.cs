/*
 * Implements IPage as a fixed empty page: every member returns zero or null, so callers never see
 * items or data.
 */
namespace Vision.Tiers.Presentation.Collections
{
	public class PTMessageCollection : IPage
	{
		public PTMessageCollection()
		{
		}

		
		#region IPage Members

		public uint PageNumber
		{
			get	{ return 0; }
		}

		public uint PageCount
		{
			get { return 0; }
		}

		public ulong Items
		{
			get { return 0; }
		}

		public System.Data.DataSet Page
		{
			get { return null; }
		}

		#endregion
	}
}

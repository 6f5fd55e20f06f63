using System.Data;
using System.Globalization;

namespace Vision.Tiers.Presentation.Application
{
	/// <summary>
	/// Returned from the PTApllication MialBoxStatus property. It contains a list of Mailbox information, 
	/// such as how many messages are in there and how many have been indexed.
	/// </summary>
	/// <seealso cref="PTMailboxStatus"/>
	public class PTMailBoxStatusCollection : PTTableEnumurator
	{
		CultureInfo _Cult;

		public override object Current
		{
			get
			{
				DataRow row = base.Current as DataRow;

				if (row != null)
				{
					// A new status object wraps each row, using the culture given at construction.
					return new PTMailboxStatus(row, _Cult);
				}

				return null;
			}
		}

		internal PTMailBoxStatusCollection(DataTable table, CultureInfo cult) : base(table)
		{
			_Cult = cult;
		}
	}
}

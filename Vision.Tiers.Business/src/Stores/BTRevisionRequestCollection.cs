/*
 * Loads a chain's request rows once, at construction, into a DataTable and hands them out as
 * BTRevisionRequest objects.
 */
namespace Vision.Tiers.Business.Stores
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using Vision.Tiers.Business.Logs.Revision;
	using Vision.Tiers.Data;

	/// <summary>
	/// The open requests of one chain, or all of them.
	/// </summary>
	public class BTRevisionRequestCollection : IEnumerable<BTRevisionRequest>
	{
		private DataTable _Table = new DataTable();

		public BTRevisionRequestCollection()
			: this(Guid.Empty)
		{
		}

		public BTRevisionRequestCollection(Guid chain)
		{
			BTBase setting = new BTBase();
			new DTRevision(null, setting.ConnectionString).GetRequests(_Table, chain);
		}

		public IEnumerator<BTRevisionRequest> GetEnumerator()
		{
			// Each enumeration makes new wrappers over the same rows, so database changes are not
			// seen until a new collection is built.
			foreach (DataRow row in _Table.Rows)
				yield return new BTRevisionRequest(row);
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}

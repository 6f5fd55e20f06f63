namespace Vision.Tiers.Business
{
	using System;
	using Vision.Tiers.Data;

	/// <summary>
	/// A business object whose calls run in one DTTransaction, committed by Commit and rolled
	/// back on Dispose otherwise. Built with autoCommit each call commits by itself; built from
	/// a parent it shares the parent's transaction, which the parent commits.
	/// </summary>
	public class BTTransactable : BTBase, IDisposable
	{
		private DTTransaction _Transaction;
		private bool _OwnsTransaction;

		public BTTransactable()
			: this(false)
		{
		}

		public BTTransactable(bool autoCommit)
		{
			if (!autoCommit)
			{
				_Transaction = new DTTransaction(ConnectionString);
				_OwnsTransaction = true;
			}
		}

		public BTTransactable(BTTransactable parent)
		{
			_Transaction = parent._Transaction;
		}

		public DTTransaction DataLayerTransaction
		{
			get { return _Transaction; }
		}

		public void Commit()
		{
			if (_OwnsTransaction)
				_Transaction.Commit();
		}

		public void Dispose()
		{
			if (_OwnsTransaction && _Transaction != null)
			{
				_Transaction.Dispose();
				_Transaction = null;
			}
		}

		internal static System.Data.DataRow FirstRow(System.Data.DataTable table)
		{
			return table.Rows.Count > 0 ? table.Rows[0] : null;
		}

		/// <summary>
		/// The keys to fill a table for, one data-tier call each; with none, the given key that no row holds, so
		/// that the table still gets the columns that its callers read and key on.
		/// </summary>
		internal static T[] KeysOrNone<T>(T[] keys, T none)
		{
			return keys.Length > 0 ? keys : new T[] { none };
		}
	}
}

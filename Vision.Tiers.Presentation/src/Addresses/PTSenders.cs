using System;
using System.Data;
using System.Collections;
using Vision.Common.Storage;

namespace Vision.Tiers.Presentation.Addresses
{
	/// <summary>
	/// Contains an enumerator of sender information based on the holding message identifier.
	/// </summary>
	public class PTSenders : IEnumerable, IEnumerator
	{
		/// <summary>
		/// Holds a reference to the parent message.
		/// </summary>
		private Messages.PTMessage _Parent;

		/// <summary>
		/// Holds a collection of senders.
		/// </summary>
		private PTTableEnumurator _Cache;

		/// <summary>
		/// Returns only one single sender.
		/// </summary>
		public PTAddress Sender
		{
			get
			{
				// Only rows with Type 1 or 3 qualify, and the first such row in table order wins.
				DataRow[] rows = _Cache.Table.Select("Type = 1 OR Type = 3");

				if (rows != null && rows.Length > 0)
				{
					return new PTSender(rows[0]);
				}
				else
					return null;
			}
		}

		internal PTSenders(Vision.Tiers.Presentation.Messages.PTMessage parent)
		{
			_Parent = parent;
			FillBuffer();
		}

		#region Populate Buffer
		public virtual IEnumerator GetEnumerator()
		{
			return this;
		}
		#endregion

		#region Buffer
		/// <summary>
		/// The business object is opened and disposed without loading anything, so _Cache is not
		/// assigned here.
		/// </summary>
		internal void FillBuffer()
		{
			using (Vision.Tiers.Business.BTMessage bt = new Vision.Tiers.Business.BTMessage(true))
			{
			}
		}

		public bool MoveNext()
		{
			bool moveNext;

			// A null _Cache leads to FillBuffer, which leaves it null, so the following MoveNext
			// call throws.
			if (_Cache == null)
				FillBuffer();

			moveNext = _Cache.MoveNext();
			
			// Only update the value if so.
			if (moveNext)
				_Current = (DataRow)_Cache.Current;

			return moveNext;
		}

		public void Reset()
		{
			if (_Cache != null)
				_Cache.Reset();
		}

		private DataRow _Current;

		public object Current
		{
			get
			{			
				if (_Current != null)
					return new PTSender(_Current);
				else
					return null;
			}
		}
		#endregion
	}
}

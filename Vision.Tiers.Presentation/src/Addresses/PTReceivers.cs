using System;
using System.Data;
using System.Collections;
using Vision.Common;
using Vision.Tiers.Business;
using Vision.Tiers.Presentation.Messages;

namespace Vision.Tiers.Presentation.Addresses
{
	#region PTReceivers...
	/// <summary>
	/// This type is its own enumerator, so every loop over one instance shares a single position.
	/// </summary>
	public class PTReceivers : IEnumerable, IEnumerator
	{
		#region Fields...
		private PTMessage _Parent = null;
		private PTTableEnumurator _Cache = null;
		private DataRow _Current = null;
		#endregion
		#region Constructors...
		internal PTReceivers(PTMessage parent)
		{
			_Parent = parent;
		}
		#endregion
		#region MoveNext...
		#region GetEnumerator...
		/// <summary>
		/// Returns an enumerator that can iterate through the collection.
		/// </summary>
		/// <returns>An <see cref="T:System.Collections.IEnumerator"></see> that can be used to iterate through the collection.</returns>
		public virtual IEnumerator GetEnumerator()
		{
			// Returns this instance, not a fresh enumerator, so a second foreach goes on from
			// where the first stopped unless Reset is called.
			return this;
		}
		#endregion
		#region FillBuffer...
		/// <summary>
		/// Fills the internal buffer...
		/// </summary>
		internal virtual void FillBuffer()
		{
			using(BTMessage msg = new BTMessage(true))
			{
			}
		}
		#endregion
		#region MoveNext...
		/// <summary>
		/// Advances the enumerator to the next element of the collection.
		/// </summary>
		/// <returns>true if the enumerator was successfully advanced to the next element; false if the enumerator has passed the end of the collection.</returns>
		/// <exception cref="T:System.InvalidOperationException">The collection was modified after the enumerator was created.</exception>
		public virtual bool MoveNext()
		{
			bool next = false;
			// Rows are loaded on the first MoveNext only; later calls reuse the cached rows.
			if(_Cache == null)
			{
				FillBuffer();
			}
			next = _Cache.MoveNext();
			if(next)
			{
				// _Current is never cleared, so after the last row it still holds that row.
				_Current = (DataRow)_Cache.Current;
			}
			return next;
		}
		#endregion
		/// <summary>
		/// Sets the enumerator to its initial position, which is before the first element in the collection.
		/// </summary>
		public virtual void Reset()
		{
			// Before the first MoveNext nothing is loaded, so this does nothing.
			if(_Cache != null)
			{
				_Cache.Reset();
			}
		}
		#region Current...
		/// <summary>
		/// Gets the current element in the collection.
		/// </summary>
		/// <returns>The current element in the collection.</returns>
		/// <exception cref="T:System.InvalidOperationException">The enumerator is positioned before the first element of the collection or after the last element.</exception>
		public virtual object Current
		{
			get
			{
				if(_Current != null)
				{
					// Every read wraps the row in a new PTReceiver; it is null until MoveNext
					// first succeeds.
					return new PTReceiver(_Current);
				}
				return null;
			}
		}
		#endregion
		#endregion
	}
	#endregion
}

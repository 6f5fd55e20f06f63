using System;
using System.Data;
using System.Collections;
using Vision.Common;
using Vision.Tiers.Business;
using Vision.Tiers.Presentation.Messages;

namespace Vision.Tiers.Presentation.Addresses
{
	#region PTRecipients...
	public class PTRecipients : IEnumerable, IEnumerator
	{
		#region Fields...
		private PTMessage _Parent = null;
		private PTTableEnumurator _Cache = null;
		private DataRow _Current = null;
		#endregion
		#region Properties...
		#region Parent...
		internal PTMessage Parent
		{
			get { return _Parent;}
		}
		#endregion
		#region Cache...
		internal PTTableEnumurator Cache
		{
			get { return _Cache;}
			// Setting this to null makes the next MoveNext load the recipients again.
			set { _Cache = value;}
		}
		#endregion
		#endregion
		#region Constructors...
		internal PTRecipients(PTMessage parent)
		{
			_Parent = parent;
		}
		#endregion
		#region MoveNext...
		/// <summary>
		/// Returns an enumerator that can iterate through the collection.
		/// </summary>
		/// <returns>An <see cref="T:System.Collections.IEnumerator"></see> that can be used to iterate through the collection.</returns>
		public IEnumerator GetEnumerator()
		{
			// Returns this instance, so nested or repeated loops share one position; a finished
			// loop must be Reset before reuse.
			return this;
		}
		#region FillBuffer...
		/// <summary>
		/// Fills the internal buffer...
		/// </summary>
		internal virtual void FillBuffer()
		{
			using(BTMessage msg = new BTMessage(true))
			{
				// The parent message's identifier and store identifier are read at load time, not
				// when this object is built.
				DataTable table = msg.GetRecipients(new MessageEntryID(_Parent.Identifier, _Parent.StoreIdentifier));
				// The table outlives the BTMessage; only the business object is disposed here.
				_Cache = new PTTableEnumurator(table);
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
			// The first MoveNext loads the rows, so building this object costs no lookup.
			if(_Cache == null)
			{
				FillBuffer();
			}
			next = _Cache.MoveNext();
			if(next)
			{
				// _Current is not cleared at the end, so Current keeps returning the last
				// recipient.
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
					// Each read gives a new PTRecipient over the same row; it is null until
					// MoveNext first succeeds.
					return new PTRecipient(_Current);
				}
				return null;
			}
		}
		#endregion
		#endregion
	}
	#endregion
}

using System.Collections;
using System.Data;

namespace Vision.Tiers.Presentation
{
	/// <summary>
	/// Base class for enumerators that read their rows into a buffer on demand
	/// </summary>
	public abstract class PTPagingRowEnumerator:IEnumerator,IEnumerable
	{
		private PTTableEnumurator _Cache;
		private DataRow _Current;
		/// <summary>
		/// When true, one extra refill is tried after the buffer runs out, which picks up rows
		/// added since the first fill.
		/// </summary>
		private bool _DoubleCheckCache;

		/// <summary>
		/// Fills the internal buffer
		/// </summary>
		internal abstract void FillBuffer();

		/// <summary>
		/// Gets the current instance
		/// </summary>
		public abstract object Current
		{
			get;
		}

		internal PTTableEnumurator Cache
		{
			get{return _Cache;}
			set{_Cache = value;}
		}

		internal DataRow CurrentRow
		{
			get{return _Current;}
		}

		internal PTPagingRowEnumerator()
		{
		}

		internal PTPagingRowEnumerator(bool doubleCheckCache)
		{
			this._DoubleCheckCache = doubleCheckCache;
		}

		public virtual bool MoveNext()
		{
			bool result = false;
			// The buffer is filled on the first MoveNext, and again after Reset.
			if(_Cache == null)
			{
				FillBuffer();
			}
			result = _Cache.MoveNext();
			if(result)
			{
				// _Current keeps the last row after the end is reached; it is not cleared.
				this._Current = (DataRow)_Cache.Current;
			}
			else if(_DoubleCheckCache)
			{
				FillBuffer();
				result = _Cache.MoveNext();
				if(result)
				{
					this._Current = (DataRow)_Cache.Current;
				}
			}
			return result;
		}

		public virtual void Reset()
		{
			// Dropping the cache makes the next MoveNext fill the buffer again.
			_Cache = null;
		}

		public IEnumerator GetEnumerator()
		{
			return this;
		}
	}
}

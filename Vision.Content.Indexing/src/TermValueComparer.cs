using System;
using Lucene.Net.Index;
using Lucene.Net.Search;

namespace Vision.Content.Indexing
{
	/// <summary>
	/// Sorts hits by one value per document, which the subclass loads from the field's terms of each
	/// index segment. Values are handed out as IComparable.
	/// </summary>
	public abstract class TermValueComparer<T> : FieldComparer<IComparable> where T : IComparable
	{
		private T[] _Slots;
		private T[] _Values;
		private T _Bottom;
		private T _Top;

		protected TermValueComparer(int numHits)
		{
			_Slots = new T[numHits];
		}

		/// <summary>
		/// One value per document of the segment, indexed by its document number.
		/// </summary>
		protected abstract T[] Load(AtomicReader reader);

		protected abstract int Compare(T x, T y);

		public override FieldComparer SetNextReader(AtomicReaderContext context)
		{
			_Values = Load(context.AtomicReader);
			return this;
		}

		public override int Compare(int slot1, int slot2)
		{
			return Compare(_Slots[slot1], _Slots[slot2]);
		}

		public override int CompareBottom(int doc)
		{
			return Compare(_Bottom, _Values[doc]);
		}

		public override int CompareTop(int doc)
		{
			return Compare(_Top, _Values[doc]);
		}

		public override void Copy(int slot, int doc)
		{
			_Slots[slot] = _Values[doc];
		}

		public override void SetBottom(int slot)
		{
			_Bottom = _Slots[slot];
		}

		public override void SetTopValue(IComparable value)
		{
			_Top = (T)value;
		}

		public override IComparable this[int slot]
		{
			get { return _Slots[slot]; }
		}
	}
}

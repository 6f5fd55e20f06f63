// Stand-in for Exchange and mapi32 (neither exists on this machine): MAPI tables (contents,
// hierarchy, recipients, attachments, stores, status) over the objects they list, with column sets,
// a cursor, sorting and the restrictions that FindRow evaluates.
using System;
using System.Collections.Generic;
using System.Linq;
using Vision.Common.Enums;
using Vision.MAPI.Wrap.Common;

namespace ExchangeMAPI
{
	public class Table
	{
		private const uint TBL_ALL_COLUMNS = 1, TBL_NOADVANCE = 1, BOOKMARK_BEGINNING = 0, BOOKMARK_END = 2, DIR_BACKWARD = 1;
		private const int FL_SUBSTRING = 1, FL_PREFIX = 2, FL_IGNORECASE = 0x10000;

		private MapiProp[] _Rows;
		private uint[] _Columns;
		private int _Position;

		/// <summary>
		/// The rows are those of the moment the table is made; until SetColumns its columns are the
		/// given ones, or else all the properties of the rows.
		/// </summary>
		internal Table(MapiProp[] rows, params uint[] columns)
		{
			_Rows = rows;
			_Columns = columns.Length > 0 ? columns : AllColumns();
		}

		private uint[] AllColumns()
		{
			return _Rows.SelectMany(r => r.Props.Keys).Distinct().ToArray();
		}

		public SCODE SetColumns(SSPropTagArray lpPropTagArray, uint ulFlags)
		{
			_Columns = lpPropTagArray.aulPropTag.Select(t => (uint)t).ToArray();
			return Mapi32.S_OK;
		}

		public SCODE QueryColumns(uint ulFlags, out SSPropTagArray lpPropTagArray)
		{
			lpPropTagArray = new SSPropTagArray(((ulFlags & TBL_ALL_COLUMNS) != 0 ? AllColumns() : _Columns).Select(t => (PropTag)t).ToArray());
			return Mapi32.S_OK;
		}

		public SCODE GetRowCount(uint ulFlags, out uint lpulCount)
		{
			lpulCount = (uint)_Rows.Length;
			return Mapi32.Check();
		}

		/// <summary>
		/// A negative count reads the rows before the cursor; TBL_NOADVANCE leaves the cursor in place.
		/// </summary>
		public SCODE QueryRows(int lRowCount, uint ulFlags, out SSRowSet lppRows)
		{
			int start = lRowCount < 0 ? Math.Max(0, _Position + lRowCount) : _Position;
			int end = lRowCount < 0 ? _Position : Math.Min(_Rows.Length, _Position + lRowCount);
			lppRows = new SSRowSet(_Rows.Skip(start).Take(end - start).Select(r => new SSRow(r.Row(_Columns))).ToArray());
			if ((ulFlags & TBL_NOADVANCE) == 0)
				_Position = lRowCount < 0 ? start : end;
			return Mapi32.Check();
		}

		private int Origin(uint bookmark)
		{
			return bookmark == BOOKMARK_BEGINNING ? 0 : bookmark == BOOKMARK_END ? _Rows.Length : _Position;
		}

		public SCODE SeekRow(uint bkOrigin, int lRowCount, out int lplRowsSought)
		{
			int origin = Origin(bkOrigin);
			_Position = Math.Max(0, Math.Min(_Rows.Length, origin + lRowCount));
			lplRowsSought = _Position - origin;
			return Mapi32.S_OK;
		}

		public SCODE QueryPosition(out uint lpulRow, out uint lpulNumerator, out uint lpulDenominator)
		{
			lpulRow = lpulNumerator = (uint)_Position;
			lpulDenominator = (uint)_Rows.Length;
			return Mapi32.S_OK;
		}

		/// <summary>
		/// Moves the cursor to the first row from the bookmark on that meets the restriction.
		/// </summary>
		public SCODE FindRow(SSRestriction lpRestriction, uint bkOrigin, uint ulFlags)
		{
			int step = ulFlags == DIR_BACKWARD ? -1 : 1;
			for (int i = Origin(bkOrigin) + (step < 0 ? -1 : 0); i >= 0 && i < _Rows.Length; i += step)
				if (Matches(lpRestriction, _Rows[i]))
				{
					_Position = i;
					return Mapi32.S_OK;
				}
			return SCODE.MAPI_E_NOT_FOUND;
		}

		/// <summary>
		/// Sorts on each key in turn, the first key ruling; rows without the property come first.
		/// </summary>
		public SCODE SortTable(SSSortOrderSet lpSortCriteria, uint ulFlags)
		{
			IEnumerable<MapiProp> rows = _Rows;
			Comparer<object> comparer = Comparer<object>.Create(Compare);
			foreach (SSSortOrder sort in Enumerable.Reverse(lpSortCriteria.aSort))
				rows = sort.ulOrder == 1 ? rows.OrderByDescending(r => r[sort.ulPropTag], comparer) : rows.OrderBy(r => r[sort.ulPropTag], comparer);
			_Rows = rows.ToArray();
			_Position = 0;
			return Mapi32.S_OK;
		}

		/// <summary>
		/// Strings compare ignoring case, binaries byte by byte.
		/// </summary>
		internal static int Compare(object a, object b)
		{
			if (a == null || b == null)
				return (a == null ? 0 : 1) - (b == null ? 0 : 1);
			if (a is byte[] && b is byte[])
				return string.CompareOrdinal(BitConverter.ToString((byte[])a), BitConverter.ToString((byte[])b));
			if (a is string)
				return string.Compare((string)a, b as string, StringComparison.OrdinalIgnoreCase);
			return ((IComparable)a).CompareTo(Convert.ChangeType(b, a.GetType()));
		}

		internal static bool Matches(SSRestriction restriction, MapiProp row)
		{
			SSRestrictionCollBase children = restriction as SSRestrictionCollBase;
			if (restriction is SSAndRestriction)
				return children.lpRes.All(r => Matches(r, row));
			if (restriction is SSOrRestriction)
				return children.lpRes.Any(r => Matches(r, row));
			if (restriction is SSNotRestriction)
				return !Matches(children.lpRes[0], row);
			if (restriction is SSExistRestriction)
				return row[(uint)((SSExistRestriction)restriction).ulPropTag] != null;
			SSContentRestriction content = restriction as SSContentRestriction;
			if (content != null)
				return Contains(row[(uint)content.ulPropTag], content.lpProp.TagValue, (int)content.ulFuzzyLevel);
			SSPropertyRestriction property = restriction as SSPropertyRestriction;
			object value = property == null ? null : row[(uint)property.ulPropTag];
			if (value == null)
				return false;
			int order = Compare(value, property.lpProp.TagValue);
			switch ((int)property.ulOperand)
			{
				case 0: return order < 0;
				case 1: return order <= 0;
				case 2: return order > 0;
				case 3: return order >= 0;
				case 4: return order == 0;
				case 5: return order != 0;
				default: return false;
			}
		}

		/// <summary>
		/// The content restriction: the whole value, a substring or a prefix, optionally ignoring case;
		/// binaries are compared as hex text, which keeps byte boundaries.
		/// </summary>
		private static bool Contains(object value, object pattern, int fuzzyLevel)
		{
			if (value is byte[] && pattern is byte[])
			{
				value = BitConverter.ToString((byte[])value);
				pattern = BitConverter.ToString((byte[])pattern);
			}
			string text = value as string;
			string part = pattern as string;
			StringComparison comparison = (fuzzyLevel & FL_IGNORECASE) != 0 ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
			if (text == null || part == null)
				return false;
			switch (fuzzyLevel & 0xFFFF)
			{
				case FL_SUBSTRING: return text.IndexOf(part, comparison) >= 0;
				case FL_PREFIX: return text.StartsWith(part, comparison);
				default: return string.Equals(text, part, comparison);
			}
		}
	}
}

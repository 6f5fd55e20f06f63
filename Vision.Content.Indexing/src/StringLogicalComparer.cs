using System;
using System.Collections;
namespace Vision.Content.Indexing
{
	/// <summary>
	/// Natural-order comparer. Digit runs compare by numeric value, so "file2" sorts before
	/// "file10", and letters compare case-insensitively.
	/// </summary>
	public sealed class StringLogicalComparer : IComparer
	{
		private static readonly IComparer _default = new StringLogicalComparer();

		private StringLogicalComparer()
		{
		}

		public static IComparer Default
		{
			get { return _default; }
		}


		/// <summary>
		/// Nulls sort first. Anything that is not a pair of strings goes to Comparer.Default.
		/// </summary>
		public int Compare(object x, object y)
		{
			if (x == null && y == null)
				return 0;
			if (x == null)
				return - 1;
			if (y == null)
				return 1;
			if(x is string && y is string)
			{
				return StringLogicalComparer.Compare((string)x, (string)y);
			}
			return Comparer.Default.Compare(x, y);
		}

		/// <summary>
		/// Null and empty are equal and sort before any other string.
		/// </summary>
		public static int Compare(string s1, string s2)
		{
			if (s1 == null || s1.Length == 0)
			{
				if (s2 == null || s2.Length == 0)
					return 0;
				else
					return -1;
			}
			else
				if (s2 == null || s2.Length == 0)
				return 1;

			int s1Length = s1.Length;
			int s2Length = s2.Length;

			// Only the first char decides this: a string opening with a symbol sorts before one
			// opening with a letter or digit.
			bool s1Letter = Char.IsLetterOrDigit(s1[0]);
			bool s2Letter = Char.IsLetterOrDigit(s2[0]);

			// symbols sort before letters and digits
			if (s1Letter && !s2Letter)
				return 1;
			if (!s1Letter && s2Letter)
				return -1;

			char c1;
			char c2;
			// indexes to track comparisons
			// current char of each string
			int i1 = 0;
			int i2 = 0;

			int result;

			do
			{
				c1 = s1[i1];
				c2 = s2[i2];

				// From here on, s1Letter and s2Letter mean "the current char is a digit".
				s1Letter = Char.IsDigit(c1);
				s2Letter = Char.IsDigit(c2);

				if (!s1Letter && !s2Letter)
				{
					// most common case: a char is not a digit
					if ((c1 != c2))
					{
						bool charOneLetter = Char.IsLetter(c1);
						bool charTwoLetter = Char.IsLetter(c2);

						if (charOneLetter && charTwoLetter)
						{
							// compare upper case version of characters

							c1 = Char.ToUpper(c1);
							c2 = Char.ToUpper(c2);

							result = c1 - c2;

							if (result != 0)
								return result;
						}
						else
							if (!charOneLetter && !charTwoLetter)
						{
							// if neither a letter then compare as is
							result = c1 - c2;

							if (result != 0)
								return result;
						}
						else if (charOneLetter)
						{
							return 1;
						}
						else
							return -1;
					}
				}
				else if (s1Letter && s2Letter)
				{
					// both chars are digits - read the full number of each string and compare the numbers
					result = CompareNumbers(s1, s1Length, ref i1, s2, s2Length, ref i2);

					if (result != 0)
						return result;
				}
				else
				{

					// A digit sorts before a non-digit at the same position, so "a1" comes before
					// "ab".
					if (s1Letter)
						return - 1;

					if (s2Letter)
						return 1;
				}

				// After CompareNumbers both indexes sit on the last digit, so this step moves past
				// the whole number.
				i1 += 1;
				i2 += 1;

				if (i1 >= s1Length)
				{
					if (i2 >= s2Length)
						return 0;
					else
						return -1;
				}
			}
			while (i2 < s2Length);

			return 1;
		}

		/// <summary>
		/// Both indexes must point at a digit. Example: "007" and "7" have equal value, so "007"
		/// sorts first because it has more leading zeros.
		/// </summary>
		private static int CompareNumbers(string s1, int s1Length, ref int index1, string s2, int s2Length, ref int index2)
		{
			/*
			* Algorithm: 
			* Skip the leading zeros of both numbers. The number with more remaining digits is the greater one.
			* With the same count of digits the digits are compared one by one. If they are all equal,
			* the number with more leading zeros sorts first.
			*/

			// saved start indexes
			int s1Saved = index1;
			int s2Saved = index2;

			int nzStart1;
			int nzStart2;

			int endIndexS1;
			int endIndexS2;

			// find the first non-zero digit and the end of each number
			ScanNumber(s1, s1Length, index1, out nzStart1, out endIndexS1);
			ScanNumber(s2, s2Length, index2, out nzStart2, out endIndexS2);

			// point the indexes at the last digit of each number
			index1 = endIndexS1 - 1;
			index2 = endIndexS2 - 1;

			// An all-zero run has no significant digits, so "0" and "000" compare only by their
			// zero count.
			int lenDigits1 = endIndexS1 - nzStart1;
			int lenDigits2 = endIndexS2 - nzStart2;

			// if the digit counts differ return the length comparison
			if (lenDigits1 != lenDigits2)
			{
				if (lenDigits1 > lenDigits2)
					return 1;
				else
					return -1;
			}

			int indexString1 = nzStart1;
			int indexString2 = nzStart2;

			int result;
			// Loop to compare digit by digit
			while (indexString1 <= index1)
			{
				result = s1[indexString1] - s2[indexString2];

				if (result != 0)
					return result;

				indexString1 += 1;
				indexString2 += 1;
			}

			// equal values: compare the count of leading zeros
			int newLen1 = endIndexS1 - s1Saved;
			int newLen2 = endIndexS2 - s2Saved;

			if (newLen1 == newLen2)
			{
				return 0;	
			}
			
			if (newLen1 > newLen2)
				return -1;
			
			return 1;

		}

		private static void ScanNumber(string s, int length, int start, out int nzStart, out int end)
		{
			nzStart = start; // nzStart = 'non-zero start'
			end = start;

			// ths bool lets us continue to scan past leading zeros
			bool countingZeroes = true;

			char c = s[end];

			do
			{
				if (countingZeroes)
				{
					// check for zero
					if ('0' == c)
					{
						nzStart += 1;
					}
					else
					{
						// if it's not a zero, stop counting zeroes
						countingZeroes = false;
					}
				}

				end += 1;

				// if end of string return
				if (end >= length)
				{
					return;
				}

				c = s[end];
			}
			while (Char.IsDigit(c));
		}
	}
}

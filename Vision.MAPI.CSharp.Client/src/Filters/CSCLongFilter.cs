/*
 * Keeps a property tag, a long value and a relational operator, and builds a new MAPI property
 * restriction from them each time MAPIRestriction is read.
 */
using Vision.MAPI.Wrap.Common;
using Vision.Common.Enums;

namespace Vision.MAPI.CSharp.Client.Filters
{
    public class CSCLongFilter : CSCFilter
    {
		#region Variables
		private PropTag _Tag;
		/// <summary>
		/// Paired with _Tag when the restriction's compared value is built.
		/// </summary>
		private long _Val;
		#endregion

		#region Properties
		/// <summary>
		/// Compares the tagged property with the value using the operand.
		/// </summary>
		internal override SSRestriction MAPIRestriction { get { return new SSPropertyRestriction(_Tag, Operand, new SSPropValue(_Tag, _Val)); } }
		#endregion

		#region Constructors
		public CSCLongFilter(RELOP operand, PropTag tag, long val) : base(operand)
		{
			_Tag = tag;
			_Val = val;
		}
		#endregion

		#region Helpers


		#endregion
	}
}

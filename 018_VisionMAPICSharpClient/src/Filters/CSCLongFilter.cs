using Vision.MAPI.Wrap.Common;
using Vision.Common.Enums;

namespace Vision.MAPI.CSharp.Client.Filters
{
    public class CSCLongFilter : CSCFilter
    {
		#region Variables
		private PropTag _Tag;
		private long _Val;
		#endregion

		#region Properties
		/// <summary>
		/// This getter always returns null, so callers get no restriction from this filter,
		/// whatever tag and value it holds.
		/// </summary>
		internal override SSRestriction MAPIRestriction { get { return null; } }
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

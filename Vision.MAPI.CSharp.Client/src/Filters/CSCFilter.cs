/*
 * Base for filters: keeps the relational operator given at construction and leaves building the
 * MAPI restriction to subclasses.
 */
using Vision.Common.Enums;
using Vision.MAPI.Wrap.Common;

namespace Vision.MAPI.CSharp.Client.Filters
{
	public abstract class CSCFilter
	{
		private RELOP _Operand;
		internal abstract SSRestriction MAPIRestriction{get;}
		public RELOP Operand
		{
			get{return _Operand;}
		}

		public CSCFilter(RELOP operand)
		{
			this._Operand = operand;
		}
	}
}

/*
 * Holds a property tag, a comparison operator and a byte array, and turns them into a MAPI
 * property restriction that compares that property against the bytes.
 */
using Vision.MAPI.Wrap.Common;
using Vision.Common.Enums;


namespace Vision.MAPI.CSharp.Client.Filters
{
    public class CSCBinaryFilter : CSCFilter
    {
        #region Variables
        private PropTag _Tag;
        private byte[] _Val;
        #endregion

        #region Properties

        internal override SSRestriction MAPIRestriction
        {
            // A new restriction is built on each read, and the same tag is given to both the
            // restriction and its value.
            get { return new SSPropertyRestriction(_Tag, this.Operand, new SSPropValue(_Tag, _Val)); }
        }
        #endregion

        #region Constructors
        public CSCBinaryFilter(RELOP operand, PropTag tag, byte[] val)
            : base(operand)
        {
            _Tag = tag;
            _Val = val;
        }
        #endregion

        #region Helpers


        #endregion
    }
}

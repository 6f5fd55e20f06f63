/*
 * Holds a property tag, a comparison operator and a date-time, and turns them into a MAPI property
 * restriction that compares that property against the date.
 */
using System;
using Vision.MAPI.Wrap.Common;
using Vision.Common.Enums;


namespace Vision.MAPI.CSharp.Client.Filters
{
    public class CSCDateTimeFilter : CSCFilter
    {
        #region Variables
        private PropTag _Tag;
        /// <summary>
        /// Starts at DateTime.MinValue, but the class's one constructor always replaces it with the
        /// caller's date.
        /// </summary>
        private DateTime _Val = DateTime.MinValue;
        #endregion

        #region Properties

        internal override SSRestriction MAPIRestriction
        {
                        // A new restriction is built on each read, and the same tag is given to
                        // both the restriction and its value.
                        get { return new SSPropertyRestriction(_Tag, Operand, new SSPropValue(_Tag, _Val)); }
                    }
        #endregion

        #region Constructors
        public CSCDateTimeFilter(RELOP operand, PropTag tag, DateTime val) : base(operand)
        {
            _Tag = tag;
            _Val = val;
        }
        #endregion

        #region Helpers


        #endregion
    }
}

using Vision.MAPI.Wrap.Common;
using Vision.Common.Enums;

namespace Vision.MAPI.CSharp.Client.Filters
{
    public class CSCStringFilter : CSCFilter
    {
        #region Variables
        private PropTag _Tag;
        private string _Val;
        private FUZZYLEVEL _FuzzyLevel;
        #endregion

        #region Properties

        /// <summary>
        /// Equality is a content restriction, so that the fuzzy level (such as ignoring case)
        /// applies; any other operator compares the whole value.
        /// </summary>
        internal override SSRestriction MAPIRestriction
        {
            get
            {
                if (this.Operand == RELOP.RELOP_EQ)
                    return new SSContentRestriction(_Tag, new SSPropValue(_Tag, _Val), _FuzzyLevel);
                return new SSPropertyRestriction(_Tag, this.Operand, new SSPropValue(_Tag, _Val));
            }
        }
        #endregion

        #region Constructors
        public CSCStringFilter(RELOP operand, PropTag tag, string val, FUZZYLEVEL fuzzyLevel)
            : base(operand)
        {
            _Tag = tag;
            _Val = val;
            _FuzzyLevel = fuzzyLevel;
        }
        #endregion
    }
}

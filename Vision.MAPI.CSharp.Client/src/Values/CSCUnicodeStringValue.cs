/*
 * Two CSCValue subclasses that add no members; the internal constructors pass the SSPropValue to
 * the base, and the type marks which kind of value is held.
 */
using Vision.MAPI.Wrap.Common;

namespace Vision.MAPI.CSharp.Client.Values
{
    public class CSCUnicodeStringValue : CSCValue
    {
        #region Constructors (1)

        internal CSCUnicodeStringValue(SSPropValue mapiValue)
            : base(mapiValue) { }
        #endregion Constructors
    }

    public class CSCUnicodeStringArrayValue : CSCValue
    {
        #region Constructors (1)

        internal CSCUnicodeStringArrayValue(SSPropValue mapiValue)
            : base(mapiValue) { }
        #endregion Constructors
    }
}

/*
 * Seven CSCValue subclasses that add no members. Each internal constructor only forwards its
 * SSPropValue to the base, so the runtime type alone tells callers which kind of property value
 * they hold.
 */
using Vision.MAPI.Wrap.Common;

namespace Vision.MAPI.CSharp.Client.Values
{
    /// <summary>
    /// All behavior, including Tag and TagValue, comes from CSCValue.
    /// </summary>
    public class CSCNullValue : CSCValue
    {
        #region Constructors (1)

        internal CSCNullValue(SSPropValue mapiValue)
            : base(mapiValue) { }
        #endregion Constructors
    }

    public class CSCObjectValue : CSCValue
    {
        #region Constructors (1)

        internal CSCObjectValue(SSPropValue mapiValue)
            : base(mapiValue) { }
        #endregion Constructors
    }

    public class CSCShortValue : CSCValue
    {
        #region Constructors (1)

        internal CSCShortValue(SSPropValue mapiValue)
            : base(mapiValue) { }
        #endregion Constructors
    }

    public class CSCShortArrayValue : CSCValue
    {
        #region Constructors (1)

        internal CSCShortArrayValue(SSPropValue mapiValue)
            : base(mapiValue) { }
        #endregion Constructors
    }

    public class CSCString8Value : CSCValue
    {
        #region Constructors (1)

        internal CSCString8Value(SSPropValue mapiValue)
            : base(mapiValue) { }
        #endregion Constructors
    }

    public class CSCString8ArrayValue : CSCValue
    {
        #region Constructors (1)

        internal CSCString8ArrayValue(SSPropValue mapiValue)
            : base(mapiValue) { }
        #endregion Constructors
    }

    public class CSCUnspecifiedValue : CSCValue
    {
        #region Constructors (1)

        internal CSCUnspecifiedValue(SSPropValue mapiValue)
            : base(mapiValue) { }
        #endregion Constructors
    }
}

/*
 * Builds a PV from a property tag and a boxed value, storing the value, converted to one member's
 * type, in the member chosen by the tag's data type and multi-value flag. The constructor reads
 * both from the tag alone and never from the value's runtime type. Single values go through
 * Convert or the small helpers below, and multi-values go through ToArray with a per-element
 * converter. Any exception thrown while converting is rethrown as PVDataValueParseExecption, which
 * carries the tag so callers can tell which property failed.
 */
using System;
using System.Runtime.InteropServices;
using Vision.Common;
using Vision.Common.Enums;

namespace Vision.MAPI.Wrap.Common
{
    /// <summary>
    /// Carries the tag of the property whose value failed to parse, with the underlying exception
    /// as the inner one.
    /// </summary>
    public class PVDataValueParseExecption :Exception
    {
        /// <summary>
        /// Set once in the constructor and exposed read-only through Tag.
        /// </summary>
        private PropTag _Tag;

        /// <summary>
        /// The original conversion exception becomes InnerException, so its type (InvalidCast,
        /// Format, Overflow) stays visible to the catcher.
        /// </summary>
        public PVDataValueParseExecption(PropTag tag,  string message,System.Exception innerEx):base(message,innerEx)
        {
            this._Tag = tag;
        }

        public PropTag Tag { get { return this._Tag; } }
    }

    /// <summary>
    /// Unlike a native union, every member exists at once and all are serialized. Nothing here
    /// records which one holds the value, so readers must choose it from the property tag.
    /// </summary>
    [Serializable()]
    public class PV
    {
        /// <summary>
        /// Public fields with default values; a new PV holds the defaults in every member until the
        /// tag-driven constructor fills one.
        /// </summary>
        public short i;
        public int l;
        public uint ul;
        public float flt;
        public double dbl;
        public bool b;
        public CurrencyWrapper cur;
        public DateTime at;
        public DateTime ft;
        public string lpszA;
        public SSBinary bin;
        public string lpszW;
        public Guid lpguid;
        public long li;
        public SSShortArray MVi;
        public SSLongArray MVl;
        public SSRealArray MVflt;
        public SSDoubleArray MVdbl;
        public SSCurrencyArray MVcur;
        public SSAppTimeArray MVat;
        public SSDateTimeArray MVft;
        public SSBinaryArray MVbin;
        public SSLPSTRArray MVszA;
        public SSWStringArray MVszW;
        public SSGuidArray  MVguid;
        public SSLargeIntegerArray MVli;
        /// <summary>
        /// Holds the code for PT_ERROR tags, stored as a bit pattern by ToInt32.
        /// </summary>
        public int err;
        public int x;

        public PV()
        {
        }

        /// <summary>
        /// Stores value in the member that SSPropValue.TagValue reads for the tag's type, so the
        /// value reads back unchanged; error, boolean and object types ignore the multi-value bit.
        /// </summary>
        public PV(uint tag, object value)
        {
            // Type and multi-value flag are both derived from the tag, so a value whose shape
            // disagrees with the tag fails conversion rather than being redirected.
            PropTag propTag = (PropTag)tag;
            bool mv = ToolBox.IsMultiValue(propTag);
            DataType type = ToolBox.IdentifyDataType(propTag);
            try
            {
                // A data type with no case here sets no member and throws nothing, leaving the PV
                // at defaults.
                switch (type)
                {
                    case DataType.PT_I2:
                        if (!mv)
                            this.i = Convert.ToInt16(value);
                        else
                            this.MVi = new SSShortArray(ToArray<short>(value, Convert.ToInt16));
                        break;
                    case DataType.PT_I4:
                        if (!mv)
                        {
                            this.l = ToInt32(value);
                            // Both members hold the same bits: uint 4294967295 becomes l = -1 and
                            // ul = 4294967295 again.
                            this.ul = unchecked((uint)this.l);
                        }
                        else
                            this.MVl = new SSLongArray(ToArray<int>(value, ToInt32));
                        break;
                    case DataType.PT_R4:
                        if (!mv)
                            this.flt = Convert.ToSingle(value);
                        else
                            this.MVflt = new SSRealArray(ToArray<float>(value, Convert.ToSingle));
                        break;
                    case DataType.PT_DOUBLE:
                        if (!mv)
                            this.dbl = Convert.ToDouble(value);
                        else
                            this.MVdbl = new SSDoubleArray(ToArray<double>(value, Convert.ToDouble));
                        break;
                    case DataType.PT_CURRENCY:
                        if (!mv)
                            this.cur = ToCurrency(value);
                        else
                            this.MVcur = new SSCurrencyArray(ToArray<CurrencyWrapper>(value, ToCurrency));
                        break;
                    case DataType.PT_APPTIME:
                        if (!mv)
                            this.at = Convert.ToDateTime(value);
                        else
                            this.MVat = new SSAppTimeArray(ToArray<DateTime>(value, Convert.ToDateTime));
                        break;
                    case DataType.PT_ERROR:
                        this.err = ToInt32(value);
                        break;
                    case DataType.PT_BOOLEAN:
                        this.b = Convert.ToBoolean(value);
                        break;
                    case DataType.PT_OBJECT:
                        this.x = ToInt32(value);
                        break;
                    case DataType.PT_I8:
                        if (!mv)
                            this.li = Convert.ToInt64(value);
                        else
                            this.MVli = new SSLargeIntegerArray(ToArray<long>(value, Convert.ToInt64));
                        break;
                    case DataType.PT_STRING8:
                        if (!mv)
                            this.lpszA = (string)value;
                        else
                            this.MVszA = new SSLPSTRArray(ToArray<string>(value, v => (string)v));
                        break;
                    case DataType.PT_UNICODE:
                        if (!mv)
                            this.lpszW = (string)value;
                        else
                            this.MVszW = new SSWStringArray(ToArray<string>(value, v => (string)v));
                        break;
                    case DataType.PT_SYSTIME:
                        if (!mv)
                            this.ft = Convert.ToDateTime(value);
                        else
                            this.MVft = new SSDateTimeArray(ToArray<DateTime>(value, Convert.ToDateTime));
                        break;
                    case DataType.PT_CLSID:
                        if (!mv)
                            this.lpguid = (Guid)value;
                        else
                            this.MVguid = new SSGuidArray(ToArray<Guid>(value, v => (Guid)v));
                        break;
                    // TagValue gives multi-valued binaries as object[] of byte[]; both forms come in.
                    case DataType.PT_BINARY:
                        if (!mv)
                        {
                            // A null single binary leaves bin null instead of failing.
                            if (value != null)
                                this.bin = new SSBinary((byte[])value);
                        }
                        else
                            this.MVbin = new SSBinaryArray(ToArray<SSBinary>(value, v => new SSBinary((byte[])v)));
                        break;
                }
            }
            catch (Exception e)
            {
                // Catches every conversion failure from the switch; the message gives the value's
                // runtime type name, or "null".
                throw new PVDataValueParseExecption(propTag,
                    string.Format("A {0} value does not fit property type {1}.", value == null ? "null" : value.GetType().Name, type), e);
            }
        }

        /// <summary>
        /// 32-bit members take the bit pattern, so unsigned values such as SCODEs above 0x7FFFFFFF
        /// are kept and come back through IntToUint.
        /// </summary>
        private static int ToInt32(object value)
        {
            // Widening through Int64 first lets unsigned inputs up to 4294967295 in: uint
            // 3000000000 gives long 3000000000, then int -1294967296. Values beyond the Int64
            // range still throw OverflowException.
            return unchecked((int)Convert.ToInt64(value));
        }

        private static CurrencyWrapper ToCurrency(object value)
        {
            // An existing CurrencyWrapper is reused as is; anything else goes through decimal, so
            // int 5 gives 5m, and null gives 0 because Convert.ToDecimal(null) returns zero.
            return value as CurrencyWrapper ?? new CurrencyWrapper(Convert.ToDecimal(value));
        }

        private static T[] ToArray<T>(object value, Converter<object, T> convert)
        {
            // Null yields a null array, and an array already of T[] is returned without
            // conversion.
            if (value == null || value is T[])
                return (T[])value;
            // Any other value must be an Array, else InvalidCastException; int[] {1, 2} for a
            // PT_I2 tag becomes short[] {1, 2}.
            Array source = (Array)value;
            T[] result = new T[source.Length];
            for (int n = 0; n < source.Length; n++)
                result[n] = convert(source.GetValue(n));
            return result;
        }
    }
}

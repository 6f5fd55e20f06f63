/*
 * Wraps raw property values in typed objects and decodes property tags. The static helpers split a
 * tag into its parts: the high 16 bits are the property id, bit 0x1000 marks a multi-valued type,
 * and the low 12 bits give the base type. GetValueObject uses these parts to pick a subclass for
 * each raw value; CSCRow's constructor and CSCRecipient.GetProps both build their values through
 * it. The subclass records only the kind of value, while reading goes through the base class's Tag
 * and TagValue. Of the subclasses shown, only the system-time class changes behaviour, by
 * comparing times at SqlDateTime precision.
 */
using System;
using Vision.MAPI.Wrap.Common;
using Vision.Common;
using Vision.MAPI.Wrap;
using Vision.Common.Enums;

namespace Vision.MAPI.CSharp.Client.Values
{
    /// <summary>
    /// Base wrapper over a raw property value; the subclass picked by GetValueObject encodes the
    /// property's type and whether it is multi-valued.
    /// </summary>
    public abstract class CSCValue : IPropertyValue
    {
        #region Fields (1)

        /// <summary>
        /// The only state a value holds; Tag, TagValue, MultiValue and Type are all read or derived
        /// from it on each call, so nothing is cached separately.
        /// </summary>
        private SSPropValue _MapiValue;
        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Stores the raw value without checking its tag against the subclass, so the caller must
        /// pick the matching subclass; GetValueObject does this from the tag.
        /// </summary>
        public CSCValue(SSPropValue mapiValue)
        {
            _MapiValue = mapiValue;
        }
        #endregion Constructors

        #region Properties (5)

        /// <summary>
        /// True when the property id lies in the named range. Example: tag 0x8005001F gives id
        /// 0x8005, so the property is named.
        /// </summary>
        public bool NamedProperty
        {
            get
            {
                // Example of an id below the named range: tag 0x0037001F shifts to 0x0037, which
                // is under 0x8000, so the property is not named.
                int propId = (int)Tag >> 16;
                // The mask clears sign bits carried in by shifting a negative int, so ids from
                // 0x8000 up compare correctly.
                propId &= 0xFFFF;

                // Both ends are inclusive. Id 0xFFFF falls outside the range, as does every id
                // from 0x0000 to 0x7FFF, so those properties are not named.
                if ((propId >= 0x8000) && (propId <= 0xFFFE))
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Every other property of the value derives from this tag, so the tag decides the type,
        /// the multi-value flag and whether the property is named.
        /// </summary>
        public PropTag Tag
        {
            get
            {
                return _MapiValue.ulPropTag;
            }
        }

        /// <summary>
        /// The runtime type of this object depends on the raw value. CSCSysTimeValue.Equals casts
        /// it to DateTime.
        /// </summary>
        public object TagValue
        {
            get
            {
                return _MapiValue.TagValue;
            }
        }

        /// <summary>
        /// Recomputed from Tag on every read through the static helper, so it always agrees with
        /// IsMultiValue for the same tag.
        /// </summary>
        public bool MultiValue
        {
            get
            {
                return CSCValue.IsMultiValue(this.Tag);
            }
        }

        /// <summary>
        /// The multi-value bit is masked off here. Example: tags ending 0x101F and 0x001F both give
        /// type 0x01F, so MultiValue is needed to tell them apart.
        /// </summary>
        public DataType Type
        {
            get
            {
                return CSCValue.IdentifyDataType(this.Tag);
            }
        }
        #endregion Properties

        #region Methods (9)

        // Public Methods (9) 

        public static bool IsMultiValue(uint tag)
        {
            // Casting to PropTag keeps all 32 bits even when the number is not a defined member,
            // so both overloads give the same answer.
            return IsMultiValue((PropTag)tag);
        }

        /// <summary>
        /// Bit 0x1000 marks a multi-valued type. Example: 0x101F has the bit set, 0x001F does not.
        /// </summary>
        public static bool IsMultiValue(PropTag tag)
        {
            uint val = (uint)tag;
            // Example: 0x0037101F & 0x1000 gives 0x1000, so the result is true; 0x0037001F &
            // 0x1000 gives 0, so the result is false.
            if ((val & 0x1000) == 0x1000)
                return true;
            else
                return false;
        }

        /// <summary>
        /// The low 12 bits hold the base type with the multi-value bit removed. Example: 0x0037101F
        /// yields 0x01F.
        /// </summary>
        public static DataType IdentifyDataType(uint tag)
        {
            // The result need not be a defined DataType member. GetValueObject then matches no
            // case and returns null for such a tag.
            return (DataType)(tag & 0x0FFF);
        }

        public static DataType IdentifyDataType(PropTag tag)
        {
            return CSCValue.IdentifyDataType((uint)tag);
        }

        public static bool IsEntryID(uint tag)
        {
            // Forwards through the PropTag overload so both forms share one list of entry id tags.
            return IsEntryID((PropTag)tag);
        }

        /// <summary>
        /// Only these three tags are treated as entry ids; other binary tags stay plain binary
        /// values.
        /// </summary>
        public static bool IsEntryID(PropTag tag)
        {
            bool result = false;

            // The switch compares the whole tag, type bits included. The same property id carried
            // with another type, such as PT_ERROR, is therefore not treated as an entry id.
            switch (tag)
            {
                case PropTag.PR_ENTRYID:
                case PropTag.PR_IPM_SUBTREE_ENTRYID:
                case PropTag.PR_LONGTERM_ENTRYID_FROM_TABLE:
                    result = true;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Entry id tags are checked first so they become CSCEntryID rather than CSCBinaryValue.
        /// Types with no case here, such as boolean, error, null, object and unspecified, are
        /// wrapped without regard to the multi-value bit, and unknown types return null.
        /// </summary>
        public static CSCValue GetValueObject(SSPropValue mapiValue)
        {
            CSCValue val = null;
            // An error-typed form of an entry id tag fails this test and reaches the type switch,
            // where it becomes a CSCErrorValue.
            if (IsEntryID(mapiValue.ulPropTag))
            {
                val = new CSCEntryID(mapiValue);
            }
            else
            {
                // Example: for tag 0x0037101F, multiVal is true and dataType is 0x01F, so the
                // array subclass for that type is chosen.
                bool multiVal = IsMultiValue(mapiValue.ulPropTag);
                DataType dataType = IdentifyDataType(mapiValue.ulPropTag);

                // Any type with no case leaves val null. CSCRow's constructor then reads val.Tag,
                // so a row holding such a value throws there rather than skipping it.
                switch (dataType)
                {
                    case DataType.PT_APPTIME:
                        {
                            if (!multiVal)
                                val = new CSCAppTimeValue(mapiValue);
                            else
                                val = new CSCAppTimeArrayValue(mapiValue);
                        }
                        break;

                    case DataType.PT_BINARY:
                        {
                            if (!multiVal)
                                val = new CSCBinaryValue(mapiValue);
                            else
                                val = new CSCBinaryArrayValue(mapiValue);
                        }
                        break;

                    // A multi-valued boolean tag also lands here, since only the low 12 bits pick
                    // the case.
                    case DataType.PT_BOOLEAN:
                        {
                            val = new CSCBooleanValue(mapiValue);
                        }
                        break;

                    case DataType.PT_CLSID:
                        {
                            if (!multiVal)
                                val = new CSCGuidValue(mapiValue);
                            else
                                val = new CSCGuidArrayValue(mapiValue);
                        }
                        break;

                    case DataType.PT_CURRENCY:
                        {
                            if (!multiVal)
                                val = new CSCCurrencyValue(mapiValue);
                            else
                                val = new CSCCurrencyArrayValue(mapiValue);
                        }
                        break;

                    case DataType.PT_DOUBLE:
                        {
                            if (!multiVal)
                                val = new CSCDoubleValue(mapiValue);
                            else
                                val = new CSCDoubleArrayValue(mapiValue);
                        }
                        break;

                    // CSCRecipient.GetProps builds PT_ERROR values carrying MAPIE_NOT_FOUND for
                    // missing tags, and those values are wrapped here.
                    case DataType.PT_ERROR:
                        {
                            val = new CSCErrorValue(mapiValue);
                        }
                        break;

                    case DataType.PT_FLOAT:
                        {
                            if (!multiVal)
                                val = new CSCFloatValue(mapiValue);
                            else
                                val = new CSCFloatArrayValue(mapiValue);
                        }
                        break;

                    case DataType.PT_I8:
                        {
                            if (!multiVal)
                                val = new CSCInt8Value(mapiValue);
                            else
                                val = new CSCInt8ArrayValue(mapiValue);
                        }
                        break;

                    case DataType.PT_LONG:
                        {
                            if (!multiVal)
                                val = new CSCLongValue(mapiValue);
                            else
                                val = new CSCLongArrayValue(mapiValue);
                        }
                        break;

                    case DataType.PT_NULL:
                        {
                            val = new CSCNullValue(mapiValue);
                        }
                        break;

                    case DataType.PT_OBJECT:
                        {
                            val = new CSCObjectValue(mapiValue);
                        }
                        break;

                    case DataType.PT_SHORT:
                        {
                            if (!multiVal)
                                val = new CSCShortValue(mapiValue);
                            else
                                val = new CSCShortArrayValue(mapiValue);
                        }
                        break;

                    case DataType.PT_STRING8:
                        {
                            if (!multiVal)
                                val = new CSCString8Value(mapiValue);
                            else
                                val = new CSCString8ArrayValue(mapiValue);
                        }
                        break;

                    case DataType.PT_SYSTIME:
                        {
                            if (!multiVal)
                                val = new CSCSysTimeValue(mapiValue);
                            else
                                val = new CSCSysTimeArrayValue(mapiValue);
                        }
                        break;

                    case DataType.PT_UNICODE:
                        {
                            if (!multiVal)
                                val = new CSCUnicodeStringValue(mapiValue);
                            else
                                val = new CSCUnicodeStringArrayValue(mapiValue);
                        }
                        break;

                    case DataType.PT_UNSPECIFIED:
                        {
                            val = new CSCUnspecifiedValue(mapiValue);
                        }
                        break;
                }
            }

            // Null is returned only when the tag's base type matched no case above.
            return val;
        }

        public override string ToString()
        {
            // Prints the tag alone, not the value. For a tag that is not a defined PropTag member,
            // enum formatting gives its number instead of a name.
            return Tag.ToString();
        }
        #endregion Methods
    }

    /// <summary>
    /// The subclasses in this group add only an internal constructor, so outside code obtains them
    /// through GetValueObject.
    /// </summary>
    public class CSCAppTimeValue : CSCValue
    {
        #region Constructors (1)

        internal CSCAppTimeValue(SSPropValue mapiValue)
            : base(mapiValue) { }
        #endregion Constructors
    }

    public class CSCAppTimeArrayValue : CSCValue
    {
        #region Constructors (1)

        internal CSCAppTimeArrayValue(SSPropValue mapiValue)
            : base(mapiValue) { }
        #endregion Constructors
    }

    /// <summary>
    /// The only value class shown that overrides equality. Equals accepts either a raw DateTime or
    /// another CSCSysTimeValue.
    /// </summary>
    public class CSCSysTimeValue : CSCValue
    {
        #region Constructors (1)

        internal CSCSysTimeValue(SSPropValue mapiValue)
            : base(mapiValue) { }
        #endregion Constructors

        #region Methods (2)

        // Public Methods (2) 

        public override bool Equals(object obj)
        {
            // Both sides pass through SqlDateTime, which rounds to its coarser precision, so times
            // differing by less than that can compare equal. A null value or an object of another
            // type is never equal.
            bool result = false;
            // Compares against a bare DateTime. The casts and the SqlDateTime constructor throw
            // when a value is not a DateTime or lies outside SqlDateTime's range, which starts in
            // 1753, so Equals can throw instead of returning false.
            if (obj != null && this.TagValue != null &&
                obj is DateTime)
            {
                System.Data.SqlTypes.SqlDateTime sqlThisDateTime =
                    new System.Data.SqlTypes.SqlDateTime((DateTime)this.TagValue);
                System.Data.SqlTypes.SqlDateTime sqlOtherDateTime =
                    new System.Data.SqlTypes.SqlDateTime((DateTime)obj);
                // Example: 10:00:00.0001 and 10:00:00.0004 both round to 10:00:00.000 in
                // SqlDateTime, so they compare equal here.
                result = sqlThisDateTime.Equals(sqlOtherDateTime);
            }
            else if (obj != null && this.TagValue != null &&
                obj is CSCSysTimeValue && ((CSCSysTimeValue)obj).TagValue != null)
            {
                // Compares against another wrapper; the null check on its TagValue above keeps the
                // cast below from unboxing null.
                CSCSysTimeValue other = (CSCSysTimeValue)obj;
                System.Data.SqlTypes.SqlDateTime sqlThisDateTime =
                    new System.Data.SqlTypes.SqlDateTime((DateTime)this.TagValue);
                System.Data.SqlTypes.SqlDateTime sqlOtherDateTime =
                    new System.Data.SqlTypes.SqlDateTime((DateTime)other.TagValue);
                result = sqlThisDateTime.Equals(sqlOtherDateTime);
            }
            return result;
        }

        /// <summary>
        /// Kept as the default hash; Equals treats rounded times as equal, so these values are
        /// unreliable as hash keys.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion Methods
    }

    /// <summary>
    /// Multi-valued time values get no rounded comparison; only the single-value class above
    /// overrides Equals.
    /// </summary>
    public class CSCSysTimeArrayValue : CSCValue
    {
        #region Constructors (1)

        internal CSCSysTimeArrayValue(SSPropValue mapiValue)
            : base(mapiValue) { }
        #endregion Constructors
    }

    /// <summary>
    /// Base class for CSCEntryID, so a test for CSCBinaryValue also matches entry ids.
    /// </summary>
    public class CSCBinaryValue : CSCValue
    {
        #region Constructors (1)

        internal CSCBinaryValue(SSPropValue mapiValue)
            : base(mapiValue) { }
        #endregion Constructors
    }

    public class CSCBinaryArrayValue : CSCValue
    {
        #region Constructors (1)

        internal CSCBinaryArrayValue(SSPropValue mapiValue)
            : base(mapiValue) { }
        #endregion Constructors
    }

    public class CSCBooleanValue : CSCValue
    {
        #region Constructors (1)

        internal CSCBooleanValue(SSPropValue mapiValue)
            : base(mapiValue) { }
        #endregion Constructors
    }

    public class CSCCurrencyValue : CSCValue
    {
        #region Constructors (1)

        internal CSCCurrencyValue(SSPropValue mapiValue)
            : base(mapiValue) { }
        #endregion Constructors
    }

    public class CSCCurrencyArrayValue : CSCValue
    {
        #region Constructors (1)

        internal CSCCurrencyArrayValue(SSPropValue mapiValue)
            : base(mapiValue) { }
        #endregion Constructors
    }

    public class CSCDoubleValue : CSCValue
    {
        #region Constructors (1)

        internal CSCDoubleValue(SSPropValue mapiValue)
            : base(mapiValue) { }
        #endregion Constructors
    }

    public class CSCDoubleArrayValue : CSCValue
    {
        #region Constructors (1)

        internal CSCDoubleArrayValue(SSPropValue mapiValue)
            : base(mapiValue) { }
        #endregion Constructors
    }

    /// <summary>
    /// Binary value tagged as an entry id; New always uses PR_ENTRYID, whatever kind of id the
    /// bytes hold.
    /// </summary>
    public class CSCEntryID : CSCBinaryValue
    {
        #region Constructors (1)

        /// <summary>
        /// Internal like the other constructors; outside code builds entry ids with New.
        /// </summary>
        internal CSCEntryID(SSPropValue mapiValue) : base(mapiValue) { }
        #endregion Constructors

        #region Methods (1)

        // Public Methods (1) 

        public static CSCEntryID New(byte[] entryID)
        {
            // The tag is fixed at PR_ENTRYID. IsEntryID therefore holds for the result, and
            // GetValueObject would rebuild it as a CSCEntryID.
            SSPropValue prop = new SSPropValue(PropTag.PR_ENTRYID, entryID);
            return new CSCEntryID(prop);
        }
        #endregion Methods
    }

    /// <summary>
    /// Used for every PT_ERROR tag, single or multi-valued, since the multi-value bit is not
    /// checked for this type.
    /// </summary>
    public class CSCErrorValue : CSCValue
    {
        #region Constructors (1)

        internal CSCErrorValue(SSPropValue mapiValue)
            : base(mapiValue) { }
        #endregion Constructors
    }

    public class CSCFloatValue : CSCValue
    {
        #region Constructors (1)

        internal CSCFloatValue(SSPropValue mapiValue)
            : base(mapiValue) { }
        #endregion Constructors
    }

    public class CSCFloatArrayValue : CSCValue
    {
        #region Constructors (1)

        internal CSCFloatArrayValue(SSPropValue mapiValue)
            : base(mapiValue) { }
        #endregion Constructors
    }

    public class CSCGuidValue : CSCValue
    {
        #region Constructors (1)

        internal CSCGuidValue(SSPropValue mapiValue)
            : base(mapiValue) { }
        #endregion Constructors
    }

    public class CSCGuidArrayValue : CSCValue
    {
        #region Constructors (1)

        internal CSCGuidArrayValue(SSPropValue mapiValue)
            : base(mapiValue) { }
        #endregion Constructors
    }

    /// <summary>
    /// Chosen for the single-value form of PT_I8; the array class below takes the multi-valued
    /// form.
    /// </summary>
    public class CSCInt8Value : CSCValue
    {
        #region Constructors (1)

        internal CSCInt8Value(SSPropValue mapiValue)
            : base(mapiValue) { }
        #endregion Constructors
    }

    public class CSCInt8ArrayValue : CSCValue
    {
        #region Constructors (1)

        internal CSCInt8ArrayValue(SSPropValue mapiValue)
            : base(mapiValue) { }
        #endregion Constructors
    }

    /// <summary>
    /// Chosen for the single-value form of PT_LONG; the multi-valued form goes to CSCLongArrayValue
    /// below.
    /// </summary>
    public class CSCLongValue : CSCValue
    {
        #region Constructors (1)

        internal CSCLongValue(SSPropValue mapiValue)
            : base(mapiValue) { }
        #endregion Constructors
    }

    public class CSCLongArrayValue : CSCValue
    {
        #region Constructors (1)

        internal CSCLongArrayValue(SSPropValue mapiValue)
            : base(mapiValue) { }
        #endregion Constructors
    }
}

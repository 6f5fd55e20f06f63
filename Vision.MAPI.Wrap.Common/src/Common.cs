/*
 * Defines managed counterparts of MAPI data structures (property values, restrictions, sort
 * orders, rows, address lists, entry IDs and problem arrays) together with interfaces whose
 * methods return result codes for store, table, address book, synchronization and extension
 * callback operations. SSPropValue pairs a property tag with a value holder, and TagValue reads
 * back the one field that the tag's data type and multi-value flag select. Restriction classes
 * form a tree: SSRestrictionCollBase holds child restrictions under an AND, OR or NOT type code
 * kept in the base's rt field. Most count properties on the row and list classes are computed from
 * their array's length on each read. EENTRYID splits a raw ID into a flags prefix of up to four
 * bytes and the remaining bytes, and can join them again. Structs with a fixed size and no fields
 * give the unmanaged layouts a type that pointers and signatures can refer to.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using System.CodeDom.Compiler;
using System.Resources;

using Vision.Common.Enums;
using Vision.Common;
using Vision.Common.COM;

namespace Vision.MAPI.Wrap.Common
{
    /// <summary>
    /// Holds one property: the tag, a padding word and a Value object built from the tag and a
    /// managed value, with TagValue as the read path back to a plain object.
    /// </summary>
    [System.Serializable]
    public class SSPropValue
    {
        /// <summary>
        /// Data-type codes that the TagValue switch compares with the result of
        /// ToolBox.IdentifyDataType; a tag whose type matches none of them makes TagValue return
        /// null.
        /// </summary>
        private const uint PT_I2 = 2u;
        private const uint PT_LONG = 3u;
        private const uint PT_R4 = 4u;
        private const uint PT_DOUBLE = 5u;
        private const uint PT_CURRENCY = 6u;
        private const uint PT_APPTIME = 7u;
        private const uint PT_ERROR = 10u;
        private const uint PT_BOOLEAN = 11u;
        private const uint PT_OBJECT = 13u;
        private const uint PT_I8 = 20u;
        private const uint PT_STRING8 = 30u;
        private const uint PT_UNICODE = 31u;
        private const uint PT_SYSTIME = 64u;
        private const uint PT_CLSID = 72u;
        private const uint PT_BINARY = 258u;

        public Vision.Common.Enums.PropTag ulPropTag;

        /// <summary>
        /// Set to zero by the tag-and-value constructor and not read anywhere in this class.
        /// </summary>
        public uint dwAlignPad;

        public PV Value;

        /// <summary>
        /// First reduces ulPropTag to its data type, then for most types asks whether the tag is
        /// multi-valued to pick a field of Value. For example a PT_LONG tag returns Value.l when
        /// single-valued and Value.MVl.lpl when multi-valued; if the multi-value holder is null the
        /// result stays null rather than throwing.
        /// </summary>
        public object TagValue
        {
            get
            {
                object value = null;
                object[] values = null;

                // The data type is cast to uint so the switch can match the private uint
                // constants; value-type fields are boxed into the object result.
                switch ((uint)ToolBox.IdentifyDataType(ulPropTag))
                {
                    case PT_I2:
                        if (!ToolBox.IsMultiValue(ulPropTag))
                            value = Value.i;
                        else if (Value.MVi != null)
                            value = Value.MVi.lpi;
                        break;
                    case PT_LONG:
                        if (!ToolBox.IsMultiValue(ulPropTag))
                            value = Value.l;
                        else if (Value.MVl != null)
                            value = Value.MVl.lpl;
                        break;
                    case PT_R4:
                        if (!ToolBox.IsMultiValue(ulPropTag))
                            value = Value.flt;
                        else if (Value.MVflt != null)
                            value = Value.MVflt.lpflt;
                        break;
                    case PT_DOUBLE:
                        if (!ToolBox.IsMultiValue(ulPropTag))
                            value = Value.dbl;
                        else if (Value.MVdbl != null)
                            value = Value.MVdbl.lpdbl;
                        break;
                    case PT_CURRENCY:
                        if (!ToolBox.IsMultiValue(ulPropTag))
                            value = Value.cur;
                        else if (Value.MVcur != null)
                            value = Value.MVcur.lpcur;
                        break;
                    case PT_APPTIME:
                        if (!ToolBox.IsMultiValue(ulPropTag))
                            value = Value.at;
                        else if (Value.MVat != null)
                            value = Value.MVat.lpat;
                        break;
                    // Error, boolean and object types skip the multi-value check, so the single
                    // field is returned whatever the tag's multi-value flag says.
                    case PT_ERROR:
                        value = Value.err;
                        break;
                    case PT_BOOLEAN:
                        value = Value.b;
                        break;
                    case PT_OBJECT:
                        value = Value.x;
                        break;
                    case PT_I8:
                        if (!ToolBox.IsMultiValue(ulPropTag))
                            value = Value.li;
                        else if (Value.MVli != null)
                            value = Value.MVli.lpli;
                        break;
                    case PT_STRING8:
                        if (!ToolBox.IsMultiValue(ulPropTag))
                            value = Value.lpszA;
                        else if (Value.MVszA != null)
                            value = Value.MVszA.lppszA;
                        break;
                    case PT_UNICODE:
                        if (!ToolBox.IsMultiValue(ulPropTag))
                            value = Value.lpszW;
                        else if (Value.MVszW != null)
                            value = Value.MVszW.lppszW;
                        break;
                    case PT_SYSTIME:
                        if (!ToolBox.IsMultiValue(ulPropTag))
                            value = Value.ft;
                        else if (Value.MVft != null)
                            value = Value.MVft.lpft;
                        break;
                    case PT_CLSID:
                        if (!ToolBox.IsMultiValue(ulPropTag))
                            value = Value.lpguid;
                        else if (Value.MVguid != null)
                            value = Value.MVguid.lpguid;
                        break;
                    // A single binary value returns the lpb of Value.bin only when bin is present.
                    // A multi-value is flattened into a new object array that holds each entry's
                    // lpb, so the caller gets an object[] rather than the entry objects.
                    case PT_BINARY:
                        if (!ToolBox.IsMultiValue(ulPropTag))
                        {
                            if (Value.bin != null)
                                value = Value.bin.lpb;
                        }
                        else if (Value.MVbin != null)
                        {
                            // The array length follows lpbin, so two binary entries give a
                            // two-element object array in the same order.
                            values = new object[Value.MVbin.lpbin.Length];
                            for (int i = 0; i < Value.MVbin.lpbin.Length; i++)
                                values[i] = Value.MVbin.lpbin[i].lpb;
                            value = values;
                        }
                        break;
                }

                // Null here means an unmatched type, a missing holder, or a null stored in the
                // selected field.
                return value;
            }
        }

        /// <summary>
        /// Leaves the tag, pad and Value at their defaults, for callers that assign the public
        /// fields afterwards.
        /// </summary>
        public SSPropValue()
        {
        }

        /// <summary>
        /// The same tag is stored in ulPropTag and passed as a uint to the Value constructor, so
        /// TagValue later reads with the tag given here.
        /// </summary>
        public SSPropValue(Vision.Common.Enums.PropTag tag, object value)
        {
            this.ulPropTag = tag;
            this.dwAlignPad = 0u;
            this.Value = new PV((uint)tag, value);
        }

    }

}

namespace Vision.MAPI.Wrap.Common
{
    /// <summary>
    /// Store-management calls. Entry IDs come back as EENTRYID objects, and CreateStoreEntryID also
    /// returns the byte count through lpcbEntryID. The two table getters hand out IIMAPITable
    /// objects for a named server.
    /// </summary>
    public interface IIExchangeManageStore : IIUnknown
    {
        unsafe Vision.Common.Enums.SCODE CreateStoreEntryID(string lpszMsgStoreDN, string lpszMailboxDN, Vision.Common.Enums.OPENSTORE ulFlags, out uint lpcbEntryID, out EENTRYID lppEntryID);
        unsafe Vision.Common.Enums.SCODE EntryIDFromSourceKey(byte[] pFolderSourceKey, byte[] pMessageSourceKey, out EENTRYID lppEntryID);
        unsafe Vision.Common.Enums.SCODE GetRights(uint cbUserEntryIDSize, EENTRYID lpUserEntryID, uint cbEntryIDSize, EENTRYID lpEntryID, out uint pRights);

        unsafe Vision.Common.Enums.SCODE GetMailboxTable(string lpszServerName, out IIMAPITable lppTable, uint ulFlags);

        unsafe Vision.Common.Enums.SCODE GetPublicFolderTable(string lpszServerName, out IIMAPITable lppTable, uint ulFlags);
    }

}

namespace Vision.MAPI.Wrap.Common
{
    /// <summary>
    /// Table editing calls: GetTable returns the current table, and ModifyTable applies an RRowList
    /// whose entries each carry a row flag and property values. GetLastError turns an hResult into
    /// an MMAPIERROR.
    /// </summary>
    public interface IIExchangeModifyTable : IIUnknown
    {
        unsafe Vision.Common.Enums.SCODE GetLastError(uint hResult, uint ulFlags, out MMAPIERROR lppMAPIError);

        unsafe Vision.Common.Enums.SCODE GetTable(uint ulFlags, out IIMAPITable lppTable);

        unsafe Vision.Common.Enums.SCODE ModifyTable(uint ulFlags, RRowList lpMods);

    }

}

namespace Vision.MAPI.Wrap.Common
{
    /// <summary>
    /// Receives folder hierarchy changes. Config and UpdateState both take an IStream,
    /// ImportFolderChange passes a property array with cValue as its count, and deletions arrive as
    /// an EENTRYLIST.
    /// </summary>
    public interface IIExchangeImportHierarchyChanges : IIUnknown
    {
        unsafe Vision.Common.Enums.SCODE GetLastError(uint hResult, uint ulFlags, out MMAPIERROR lppMAPIError);
        unsafe Vision.Common.Enums.SCODE Config(Vision.Common.COM.IStream lpStream, uint ulFlags);
        unsafe Vision.Common.Enums.SCODE UpdateState(Vision.Common.COM.IStream lpStream);

        unsafe Vision.Common.Enums.SCODE ImportFolderChange(uint cValue, SSPropValue[] lppPropArray);

        unsafe Vision.Common.Enums.SCODE ImportFolderDeletion(uint ulFlags, EENTRYLIST lpSourceEntryList);
    }

}

namespace Vision.MAPI.Wrap.Common
{
    /// <summary>
    /// Receives message changes. ImportMessageChange takes the message by ref, so an implementation
    /// can assign it, and ImportMessageMove passes each key or change number as a length followed
    /// by its byte array.
    /// </summary>
    public interface IIExchangeImportContentsChanges : IIUnknown
    {
        unsafe Vision.Common.Enums.SCODE GetLastError(uint hResult, uint ulFlags, out MMAPIERROR lppMAPIError);
        unsafe Vision.Common.Enums.SCODE Config(Vision.Common.COM.IStream lpStream, uint ulFlags);
        unsafe Vision.Common.Enums.SCODE UpdateState(Vision.Common.COM.IStream lpStream);

        unsafe Vision.Common.Enums.SCODE ImportMessageChange(uint cValue, SSPropValue[] lppPropArray, uint ulFlags, ref IIMessage lppMessage);

        unsafe Vision.Common.Enums.SCODE ImportMessageDeletion(uint ulFlags, EENTRYLIST lpSourceEntryList);

        unsafe Vision.Common.Enums.SCODE ImportPerUserReadStateChange(uint cElements, RREADSTATE lpReadState);

        unsafe Vision.Common.Enums.SCODE ImportMessageMove(uint cbSourceKeySrcFolder, byte[] pbSourceKeySrcFolder, uint cbSourceKeySrcMessage, byte[] pbSourceKeySrcMessage, uint cbPCLMessage, byte[] pbPCLMessage, uint cbSourceKeyDestMessage, byte[] pbSourceKeyDestMessage, uint cbChangeNumDestMessage, byte[] pbChangeNumDestMessage);

    }

}

namespace Vision.MAPI.Wrap.Common
{
    /// <summary>
    /// Export side of synchronization. Config takes the stream, a collector object, a restriction,
    /// included and excluded property tag arrays and a buffer size. Synchronize reports steps and
    /// progress through its out parameters.
    /// </summary>
    public interface IIExchangeExportChanges : IIUnknown
    {
        unsafe Vision.Common.Enums.SCODE GetLastError(uint hResult, uint ulFlags, out MMAPIERROR lppMAPIError);
        unsafe Vision.Common.Enums.SCODE Config(Vision.Common.COM.IStream lpStream, uint ulFlags, IIUnknown lpCollector, SSRestriction lpRestriction, SSPropTagArray lpIncludeProps, SSPropTagArray lpExcludeProps, uint ulBufferSize);
        unsafe Vision.Common.Enums.SCODE Synchronize(out uint pulSteps, out uint pulProgress);
        unsafe Vision.Common.Enums.SCODE UpdateState(Vision.Common.COM.IStream lpStream);
    }

}

namespace Vision.MAPI.Wrap.Common
{
    /// <summary>
    /// Pairs an index and a property tag with the SCODE reported for them.
    /// </summary>
    [System.Serializable]
    public class SSPropProblem
    {
        public uint ulIndex;

        public Vision.Common.Enums.PropTag ulPropTag;

        public Vision.Common.Enums.SCODE scode;
        public SSPropProblem(uint index, Vision.Common.Enums.PropTag propTag, Vision.Common.Enums.SCODE scodeValue)
        {
            this.ulIndex = index;
            this.ulPropTag = propTag;
            this.scode = scodeValue;
        }
        public SSPropProblem()
        {
        }
    }

    /// <summary>
    /// cProblem starts at zero and is not tied to aProblem, which stays null until assigned, so the
    /// count and the array are kept in step only by whoever fills them.
    /// </summary>
    [System.Serializable]
    public class SSPropProblemArray
    {
        public uint cProblem;

        public SSPropProblem[] aProblem;

        public SSPropProblemArray()
        {
            this.cProblem = 0u;
        }
    }
}

namespace Vision.MAPI.Wrap.Common
{
    /// <summary>
    /// Stores only a restriction type code; the internal constructor keeps creation inside this
    /// assembly.
    /// </summary>
    public class SSRES
    {
        uint type;
        internal SSRES(uint restrictionType)
        {
            this.type = restrictionType;
        }
    }

}

namespace Vision.MAPI.Wrap.Common
{
    /// <summary>
    /// Base of the restriction tree. Each subclass passes its type code to the internal
    /// constructor, which stores it in rt, so only classes in this assembly can derive. The base
    /// conversion methods return null or do nothing, so a restriction converts to the unmanaged
    /// layout only where a subclass overrides them.
    /// </summary>
    public abstract class SSRestriction
    {
        internal uint rt;
        public virtual unsafe _SRestriction* ToUnmanaged()
        {
            return null;
        }

        internal virtual unsafe void ToUnmanaged(_SRestriction* sRes)
        {
        }

        internal SSRestriction(uint restrictionType)
        {
            this.rt = restrictionType;
        }
    }

    /// <summary>
    /// Tests whether a property exists: only the tag is set, and both reserved fields stay zero
    /// unless assigned.
    /// </summary>
    public class SSExistRestriction : SSRestriction
    {

        public uint ulReserved1;

        public Vision.Common.Enums.PropTag ulPropTag;
        public uint ulReserved2;
        public SSExistRestriction(Vision.Common.Enums.PropTag tag)
            : base((uint)Vision.Common.Enums.RESTRICTION.RES_EXIST)
        {
            this.ulPropTag = tag;
        }
    }

}

namespace Vision.MAPI.Wrap.Common
{
    /// <summary>
    /// Compares the property named by ulPropTag with lpProp using the relational operator in
    /// ulOperand; this tag is stored separately from lpProp's own ulPropTag.
    /// </summary>
    public class SSPropertyRestriction : SSRestriction
    {

        public Vision.Common.Enums.PropTag ulPropTag;

        public Vision.Common.Enums.RELOP ulOperand;

        public SSPropValue lpProp;
        public SSPropertyRestriction(Vision.Common.Enums.PropTag tag, Vision.Common.Enums.RELOP operand, SSPropValue prop)
            : base((uint)Vision.Common.Enums.RESTRICTION.RES_PROPERTY)
        {
            this.ulPropTag = tag;
            this.ulOperand = operand;
            this.lpProp = prop;
        }
    }

}

namespace Vision.MAPI.Wrap.Common
{
    /// <summary>
    /// Content match on ulPropTag against lpProp's value, with ulFuzzyLevel setting how exact the
    /// match must be; the constructor takes the fuzzy level as its last argument, not its first.
    /// </summary>
    public class SSContentRestriction : SSRestriction
    {

        public Vision.Common.Enums.FUZZYLEVEL ulFuzzyLevel;

        public Vision.Common.Enums.PropTag ulPropTag;

        public SSPropValue lpProp;
        public SSContentRestriction(Vision.Common.Enums.PropTag tag, SSPropValue prop, Vision.Common.Enums.FUZZYLEVEL preciseness)
            : base((uint)Vision.Common.Enums.RESTRICTION.RES_CONTENT)
        {
            this.ulFuzzyLevel = preciseness;
            this.ulPropTag = tag;
            this.lpProp = prop;
        }
    }

}

namespace Vision.MAPI.Wrap.Common
{
    /// <summary>
    /// Holds child restrictions under the type code given by the subclass. cRes is copied from
    /// res.Length once, in the constructor, so replacing lpRes later leaves cRes at the old count,
    /// and a null array throws NullReferenceException.
    /// </summary>
    public class SSRestrictionCollBase : SSRestriction
    {

        public uint cRes;

        public SSRestriction[] lpRes;
        public SSRestrictionCollBase(SSRestriction[] res, uint restrictionType)
            : base(restrictionType)
        {
            this.cRes = (uint)res.Length;
            this.lpRes = res;
        }
    }

    /// <summary>
    /// The three combinators share this base and differ only in type code; new SSAndRestriction(new
    /// SSRestriction[] { a, b }) gives cRes 2 and rt RES_AND.
    /// </summary>
    public class SSAndRestriction : SSRestrictionCollBase
    {
        public SSAndRestriction(SSRestriction[] res)
            : base(res, (uint)Vision.Common.Enums.RESTRICTION.RES_AND)
        {
        }
    }

    public class SSOrRestriction : SSRestrictionCollBase
    {
        public SSOrRestriction(SSRestriction[] res)
            : base(res, (uint)Vision.Common.Enums.RESTRICTION.RES_OR)
        {
        }
    }

    /// <summary>
    /// Takes an array like AND and OR, so cRes is whatever count the caller passes in.
    /// </summary>
    public class SSNotRestriction : SSRestrictionCollBase
    {
        public SSNotRestriction(SSRestriction[] res)
            : base(res, (uint)Vision.Common.Enums.RESTRICTION.RES_NOT)
        {
        }
    }

}

namespace Vision.MAPI.Wrap.Common
{
    /// <summary>
    /// Tag and order are plain uints here, unlike the PropTag enum used by the other classes.
    /// </summary>
    [System.Serializable]
    public class SSSortOrder
    {
        public uint ulPropTag;

        public uint ulOrder;
        public SSSortOrder()
        {
        }
    }

}

namespace Vision.MAPI.Wrap.Common
{
    /// <summary>
    /// cSorts, cCategories and cExpanded are independent fields and are not computed from aSort.
    /// </summary>
    [System.Serializable]
    public class SSSortOrderSet
    {
        public uint cSorts;

        public uint cCategories;

        public uint cExpanded;

        public SSSortOrder[] aSort;
        public SSSortOrderSet()
        {
        }
    }

}

namespace Vision.MAPI.Wrap.Common
{
    /// <summary>
    /// One row of property values, with its count derived from lpProps.
    /// </summary>
    [System.Serializable]
    public class SSRow
    {

        /// <summary>
        /// Computed on every read, so it reports 0 for a null array and always equals the current
        /// array length.
        /// </summary>
        public uint cValues
        {
            get
            {
                uint b;
                if (this.lpProps != null)
                    b = (uint)this.lpProps.Length;
                else
                    b = 0u;
                return b;
            }
        }

        public uint ulAdrEntryPad;

        public SSPropValue[] lpProps;
        public SSRow(SSPropValue[] props)
        {
            this.lpProps = props;
        }
    }

    /// <summary>
    /// A set of rows; cRows is derived from aRow in the same way and is 0 when aRow is null.
    /// </summary>
    [System.Serializable]
    public class SSRowSet
    {

        public uint cRows
        {
            get
            {
                uint b;
                if (this.aRow != null)
                    b = (uint)this.aRow.Length;
                else
                    b = 0u;
                return b;
            }
        }

        public SSRow[] aRow;
        public SSRowSet(SSRow[] rows)
        {
            this.aRow = rows;
        }
    }
}

namespace Vision.MAPI.Wrap.Common
{
    /// <summary>
    /// wraps <see cref="_ADRENTRY"/>
    /// </summary>
    [System.Serializable]
    public class AADRENTRY
    {
        /// <summary>
        /// Derived from rgPropVals on each read, giving 0 when no values are attached.
        /// </summary>
        public uint cValues
        {
            get
            {
                uint b;
                if (this.rgPropVals != null)
                    b = (uint)this.rgPropVals.Length;
                else
                    b = 0u;
                return b;
            }
        }

        public uint ulReserved1;

        public SSPropValue[] rgPropVals;
    }

    /// <summary>
    /// A list of address entries; cEntries follows aEntries and is 0 when aEntries is null.
    /// </summary>
    [System.Serializable]
    public class AADRLIST
    {
        public uint cEntries
        {
            get
            {
                uint b;
                if (this.aEntries != null)
                    b = (uint)this.aEntries.Length;
                else
                    b = 0u;
                return b;
            }
        }

        public AADRENTRY[] aEntries;
    }

    /// <summary>
    /// Keeps an entry ID split in two: up to four leading bytes in abFlags and the rest in ab.
    /// </summary>
    [System.Serializable]
    public class EENTRYID
    {
        /// <summary>
        /// EntryID flags
        /// </summary>
        public byte[] abFlags;

        /// <summary>
        /// ID
        /// </summary>
        public byte[] ab;

        /// <summary>
        /// splits the ID into member
        /// </summary>
        /// <param name="id"></param>
        private void Initalize(byte[] id)
        {
            // An ID of four bytes or fewer is copied whole into abFlags and ab stays null; a
            // 10-byte ID gives a 4-byte abFlags and a 6-byte ab taken from offset 4.
            if (id.Length >= 4)
            {
                this.abFlags = new byte[4];
                Array.Copy(id, abFlags, 4);
            }
            else
            {
                this.abFlags = new byte[id.Length];
                Array.Copy(id, abFlags, id.Length);
            }

            if (id.Length > 4)
            {
                this.ab = new byte[id.Length - 4];
                Array.Copy(id, 4, ab, 0, id.Length - 4);
            }
        }


        /// <summary>
        /// combines <see cref="EENTRYID.abFlags"/> and <see cref="EENTRYID.ab"/>
        /// </summary>
        public byte[] ID
        {
            // Rebuilds the raw ID by writing abFlags first and ab right after it; with 4 flag
            // bytes and 6 ID bytes the result is 10 bytes, with ab starting at index 4. Both
            // arrays must be non-null, because their lengths are read directly.
            get
            {
                byte[] b = new byte[ab.Length + abFlags.Length];
                Array.Copy(abFlags, b, abFlags.Length);
                Array.Copy(ab, 0, b, abFlags.Length, ab.Length);

                return b;
            }
        }

        /// <param name="id"></param>
        public EENTRYID(byte[] id)
        {
            this.Initalize(id);
        }


        ///<summary>
        ///Convert the string represenation of an entry ID to the byte array
        ///format used by MAPI
        ///</summary>
        ///<param name="id">The entry ID to be converted</param>
        public EENTRYID(string id)
        {
            // A null string leaves both arrays null, so Size returns 0.
            int i;            byte[] b = null;
            if (id != null)
            {
                // Odd-length input drops its last character: "0A1B2" has 5 characters, giving (5 -
                // 1) / 2 = 2 bytes.
                b = new byte[(id.Length - id.Length % 2) / 2];
                i = 0;
                while (i < b.Length * 2)
                {
                    // Each pair of characters is parsed as one hexadecimal byte, so "0A1B" yields
                    // 0x0A and 0x1B; a pair that is not hex makes Convert.ToInt32 throw
                    // FormatException.
                    b[i / 2] = (byte)Convert.ToInt32(id.Substring(i, 2), 16);
                    i = i + 2;
                }
                this.Initalize(b);
            }
        }

        /// <summary>
        /// Size in bytes of the <see cref="EENTRYID">Entry ID</see> and its 
        /// <see cref="EENTRYID.abFlags">flags</see> combined
        /// </summary>
        public uint Size
        {
            // Unlike ID, counts a null abFlags or ab as zero bytes, so it works on a partly filled
            // object.
            get
            {
                uint b;                uint l = 0u;
                b = 0u;

                if (this.abFlags != null)
                    b = (uint)this.abFlags.Length;
                if (this.ab != null)
                    l = (uint)this.ab.Length;

                return b + l;
            }
        }
    }

    /// <summary>
    /// Stores the 16 bytes from Guid.ToByteArray, which writes the first three Guid fields in
    /// little-endian order; the ref parameter is only read.
    /// </summary>
    [System.Serializable]
    public class MMAPIUID
    {
        public byte[] ab;

        public MMAPIUID(ref System.Guid uid)
        {
            this.ab = uid.ToByteArray();
        }
    }

    /// <summary>
    /// Version and flags pair; the fields are public, so both can also be changed after
    /// construction.
    /// </summary>
    [System.Serializable]
    public class MMAPIINIT_0
    {

        public uint ulVersion;

        public uint ulFlags;
        public MMAPIINIT_0(uint version, uint flags)
        {
            this.ulVersion = version;
            this.ulFlags = flags;
        }
    }

    /// <summary>
    /// cbSourceKey is a separate field and is not derived from pbSourceKey, unlike the computed
    /// counts on the row classes.
    /// </summary>
    [System.Serializable]
    public class RREADSTATE
    {

        public uint cbSourceKey;

        public byte[] pbSourceKey;

        public uint ulFlags;
    }

    /// <summary>
    /// One entry of an RRowList: ulRowFlags plus property values, with cValues computed from
    /// rgPropVals.
    /// </summary>
    [System.Serializable]
    public class RRowEntry
    {
        public uint cValues
        {
            get
            {
                uint b;
                if (this.rgPropVals != null)
                    b = (uint)this.rgPropVals.Length;
                else
                    b = 0u;
                return b;
            }
        }

        public uint ulRowFlags;

        public SSPropValue[] rgPropVals;
        public RRowEntry(SSPropValue[] props)
        {
            this.rgPropVals = props;
        }
    }

    /// <summary>
    /// The list passed to ModifyTable; cEntries is computed from aEntries and is 0 when aEntries is
    /// null.
    /// </summary>
    [System.Serializable]
    public class RRowList
    {
        public uint cEntries
        {
            get
            {
                uint b;
                if (this.aEntries != null)
                    b = (uint)this.aEntries.Length;
                else
                    b = 0u;
                return b;
            }
        }

        public RRowEntry[] aEntries;
        public RRowList(RRowEntry[] entries)
        {
            this.aEntries = entries;
        }
    }
}

namespace Vision.MAPI.Wrap.Common
{
    /// <summary>
    /// cValues is a plain field here, not computed from lpbin, so the count and the array can
    /// differ unless the caller sets both.
    /// </summary>
    [System.Serializable]
    public class EENTRYLIST
    {

        public uint cValues;

        public SSBinary[] lpbin;
    }
}

/// <summary>
/// Opaque layout with a declared size and no fields; managed code can name it or point to it but
/// reads no members directly.
/// </summary>
[NativeCppClass]
[MiscellaneousBits(0x41)]
[StructLayout(LayoutKind.Sequential, Size = 16)]
[DebugInfoInPDB]
public struct MAPIINIT_0
{
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[DebugInfoInPDB]
[MiscellaneousBits(0x41)]
[NativeCppClass]
internal struct _EXCEPTION_POINTERS
{
}

/// <summary>
/// Same opaque pattern: only the 16-byte size is declared.
/// </summary>
[NativeCppClass]
[MiscellaneousBits(0x41)]
[DebugInfoInPDB]
[StructLayout(LayoutKind.Sequential, Size = 16)]
[UnsafeValueType]
internal struct _GUID
{
}

[NativeCppClass]
[MiscellaneousBits(0x41)]
[StructLayout(LayoutKind.Sequential, Size = 16)]
[DebugInfoInPDB]
public struct _ADRENTRY
{
}

[NativeCppClass]
[MiscellaneousBits(0x41)]
[DebugInfoInPDB]
[CLSCompliant(false)]
[StructLayout(LayoutKind.Sequential, Size = 24)]
public struct _ADRLIST
{
}

[NativeCppClass]
[MiscellaneousBits(0x41)]
[DebugInfoInPDB]
[CLSCompliant(false)]
[StructLayout(LayoutKind.Sequential, Size = 24)]
public struct _MAPINAMEID
{
}

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(0x41)]
[StructLayout(LayoutKind.Sequential, Size = 32)]
[CLSCompliant(false)]
public struct _MAPIERROR
{
}

[NativeCppClass]
[MiscellaneousBits(0x41)]
[DebugInfoInPDB]
[StructLayout(LayoutKind.Sequential, Size = 16)]
public struct _ROWENTRY
{
}

[NativeCppClass]
[MiscellaneousBits(0x41)]
[DebugInfoInPDB]
[StructLayout(LayoutKind.Sequential, Size = 24)]
public struct _ROWLIST
{
}

[DebugInfoInPDB]
[MiscellaneousBits(0x41)]
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 20)]
[CLSCompliant(false)]
public struct _SSortOrderSet
{
}

[MiscellaneousBits(0x41)]
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 16)]
[DebugInfoInPDB]
public struct _SBinary
{
}

[NativeCppClass]
[CLSCompliant(false)]
[StructLayout(LayoutKind.Sequential, Size = 16)]
[MiscellaneousBits(0x41)]
[DebugInfoInPDB]
public struct _SBinaryArray
{
}

[NativeCppClass]
[MiscellaneousBits(0x41)]
[StructLayout(LayoutKind.Sequential, Size = 12)]
[DebugInfoInPDB]
public struct _SPropProblem
{
}

[NativeCppClass]
[CLSCompliant(false)]
[StructLayout(LayoutKind.Sequential, Size = 16)]
[DebugInfoInPDB]
[MiscellaneousBits(0x41)]
public struct _SPropProblemArray
{
}

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(0x41)]
[StructLayout(LayoutKind.Sequential, Size = 8)]
[CLSCompliant(false)]
public struct _SPropTagArray
{
}

/// <summary>
/// Opaque 24-byte layout; the managed SSPropValue class is used in the signatures instead.
/// </summary>
[CLSCompliant(false)]
[DebugInfoInPDB]
[NativeCppClass]
[MiscellaneousBits(0x41)]
[StructLayout(LayoutKind.Sequential, Size = 24)]
public struct _SPropValue
{
}

/// <summary>
/// The type behind the pointers in SSRestriction.ToUnmanaged; its 32-byte size is the only layout
/// detail declared.
/// </summary>
[CLSCompliant(false)]
[DebugInfoInPDB]
[NativeCppClass]
[MiscellaneousBits(0x41)]
[StructLayout(LayoutKind.Sequential, Size = 32)]
public struct _SRestriction
{
}

[NativeCppClass]
[MiscellaneousBits(0x41)]
[StructLayout(LayoutKind.Sequential, Size = 16)]
[DebugInfoInPDB]
public struct _SRow
{
}

[CLSCompliant(false)]
[MiscellaneousBits(0x41)]
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 24)]
[DebugInfoInPDB]
public struct _SRowSet
{
}

namespace Vision.MAPI.Wrap.Common
{
    /// <summary>
    /// Notifications arrive as a count and a native-sized pointer (nint), and the result is an int
    /// rather than an SCODE.
    /// </summary>
    public interface IIMAPIAdviseSink : IIUnknown
    {
        unsafe int OnNotify(uint cNotif, nint lpNotifications);

    }

}

namespace Vision.MAPI.Wrap.Common
{
    /// <summary>
    /// Address book operations. Entry IDs pass in and out as EENTRYID objects, while UI and
    /// callback parameters such as lpAdrParms and lpfnDismiss stay as raw nint values.
    /// </summary>
    public interface IIAddrBook : IIMAPIProp
    {
        unsafe Vision.Common.Enums.SCODE FindExchangeGlobalAddressList(out EENTRYID lpEntryID);

        unsafe Vision.Common.Enums.SCODE OpenEntry(EENTRYID lpEntryID, System.Guid lpInterface, uint ulFlags, out Vision.Common.Enums.ObjectType lpulObjType, out IIUnknown lppUnk);

        unsafe Vision.Common.Enums.SCODE CompareEntryIDs(EENTRYID lpEntryID1, EENTRYID lpEntryID2, uint ulFlags, out uint lpulResult);

        unsafe Vision.Common.Enums.SCODE Advise(EENTRYID lpEntryID, uint ulEventMask, IIMAPIAdviseSink lpAdviseSink, out uint lpulConnection);

        unsafe Vision.Common.Enums.SCODE Unadvise(uint ulConnection);

        unsafe Vision.Common.Enums.SCODE CreateOneOff(string lpszName, string lpszAdrType, string lpszAddress, uint ulFlags, out EENTRYID lppEntryID);

        unsafe Vision.Common.Enums.SCODE NewEntry(uint ulUIParam, uint ulFlags, EENTRYID lpEIDContainer, EENTRYID lpEIDNewEntryTpl, out EENTRYID lppEIDNewEntry);

        unsafe Vision.Common.Enums.SCODE ResolveName(uint ulUIParam, uint ulFlags, string lpszNewEntryTitle, AADRLIST lpAdrList);

        unsafe Vision.Common.Enums.SCODE Address(ref uint lpulUIParam, nint lpAdrParms, out AADRLIST lppAdrList);

        unsafe Vision.Common.Enums.SCODE Details(out uint lpulUIParam, nint lpfnDismiss, nint lpvDismissContext, EENTRYID lpEntryID, nint lpfButtonCallback, nint lpvButtonContext, string lpszButtonText, uint ulFlags);

        unsafe Vision.Common.Enums.SCODE RecipOptions(uint ulUIParam, uint ulFlags, AADRENTRY lpRecip);

        /// <summary>
        /// The only member here that takes a raw sbyte pointer for its string, so callers need an
        /// unsafe context.
        /// </summary>
        unsafe Vision.Common.Enums.SCODE QueryDefaultRecipOpt(sbyte* lpszAdrType, uint ulFlags, out SSPropValue lppOptions);

        unsafe Vision.Common.Enums.SCODE GetPAB(out EENTRYID lppEntryID);

        unsafe Vision.Common.Enums.SCODE SetPAB(EENTRYID lppEntryID);

        unsafe Vision.Common.Enums.SCODE GetDefaultDir(out EENTRYID lppEntryID);

        unsafe Vision.Common.Enums.SCODE SetDefaultDir(EENTRYID lppEntryID);

        unsafe Vision.Common.Enums.SCODE GetSearchPath(uint ulFlags, out SSRowSet lppSearchPath);

        unsafe Vision.Common.Enums.SCODE SetSearchPath(uint ulFlags, SSRowSet lppSearchPath);

        unsafe Vision.Common.Enums.SCODE PrepareRecips(uint ulFlags, SSPropTagArray lpSPropTagArray, AADRLIST lpRecipList);

    }
}

namespace Vision.MAPI.Wrap.Common
{
    /// <summary>
    /// ResolveNames is the only member of this interface without the unsafe modifier, and it passes
    /// the address list by ref, so an implementation can replace the AADRLIST object itself.
    /// </summary>
    public interface IIABContainer : IIMAPIContainer
    {
        unsafe Vision.Common.Enums.SCODE CreateEntry(EENTRYID lpEntryID, uint ulCreateFlags, out IIMAPIProp lppMAPIPropEntry);

        unsafe Vision.Common.Enums.SCODE CopyEntries(EENTRYLIST lpEntries, uint ulUIParam, nint lpProgress, uint ulFlags);

        unsafe Vision.Common.Enums.SCODE DeleteEntries(EENTRYLIST lpEntries, uint ulFlags);

        Vision.Common.Enums.SCODE ResolveNames(SSPropTagArray lpPropTagArray, uint ulFlags, ref AADRLIST lpAdrList, AADRENTRY[] lpFlagList);

    }
}

namespace Vision.MAPI.Wrap.Common
{
    /// <summary>
    /// Methods return raw int results, and GetRecipients a uint, instead of SCODE; window, menu,
    /// session and object handles come back as uint or nint values.
    /// </summary>
    public interface IIExchExtCallback : IIUnknown
    {
        unsafe int GetVersion(out uint lpulVersion, uint ulFlags);

        unsafe int GetWindow(out uint lphwnd);

        unsafe int GetMenu(out nint lphMenu);

        unsafe int GetToolbar(uint tbid, out uint lphwndTb);

        unsafe int GetSession(out nint lppses, out nint lppab);

        unsafe int GetObject(out nint lppmdb, out nint lppmp);

        unsafe int GetSelectionCount(out uint lpceid);

        /// <summary>
        /// The entry ID comes back as an EENTRYID, and the message class as a managed string.
        /// </summary>
        unsafe int GetSelectionItem(uint ieid, out EENTRYID lppeid, out uint lpulType, out string lpszMsgClass, out uint lpulMsgFlags);

        unsafe int GetMenuPos(uint cmdid, out uint lphmenu, out uint lpmposMin, out uint lpmposMax, uint ulFlags);

        /// <summary>
        /// Takes cchDir alongside an out string, so the size argument does not bound a
        /// caller-supplied buffer here.
        /// </summary>
        unsafe int GetSharedExtsDir(out string lpszDir, uint cchDir, uint ulFlags);

        unsafe uint GetRecipients(out uint lppal);

        unsafe int SetRecipients(nint lpal);

        unsafe int GetNewMessageSite(uint fComposeInFolder, nint pfldFocus, nint ppermsg, out uint ppmsg, out uint ppmms, out uint ppmvc, uint ulFlags);

        unsafe int RegisterModeless(nint peem, out uint ppeemcb);

        unsafe int ChooseFolder(nint peecf);

    }
}

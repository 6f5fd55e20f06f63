/*
 * Defines plain serializable data holders: an error record, an identifier pair, a named-ID record
 * and a family of typed array wrappers. Each array wrapper keeps one public array field and
 * exposes its element count as a read-only property computed from that array, so count and
 * contents cannot disagree. Instances are filled by setting public fields or through a constructor
 * that stores the given reference. Nothing here validates or copies input; a null array is allowed
 * and reports a count of zero.
 */
using System;
using System.Runtime.InteropServices;
using Vision.Common.Enums;

namespace Vision.MAPI.Wrap.Common
{
    /// <summary>
    /// Error details kept as plain fields; both strings start null, so readers must handle a
    /// missing message or component name.
    /// </summary>
    [Serializable]
    public class MMAPIERROR
    {
        public uint Version;
        public string Error = null;
        public string Component = null;
        public SCODE LowLevelError;
        public uint Context;
    }

    /// <summary>
    /// Pairs a numeric lID with a string name; the parameterless constructor leaves lID at 0 and
    /// the name null.
    /// </summary>
    [Serializable]
    public class KKIND
    {
        public int lID;
        public string lpwstrName = null;

        public KKIND()
        {
        }

        public KKIND(int id, string name)
        {
            this.lID = id;
            this.lpwstrName = name;
        }
    }

    [Serializable]
    public class MMAPINAMEID
    {
        /// <summary>
        /// The parameterless constructor keeps this initialiser and a null Kind; the three-argument
        /// constructor overwrites all three fields.
        /// </summary>
        public Guid lpguid = new Guid();
        public uint ulKind;
        public KKIND Kind = null;

        public MMAPINAMEID()
        {
        }

        public MMAPINAMEID(Guid guid, uint ulkind, KKIND kind)
        {
            this.lpguid = guid;
            this.ulKind = ulkind;
            this.Kind = kind;
        }
    }

    [Serializable]
    public class SSPropTagArray
    {
        /// <summary>
        /// Derived on each read from aulPropTag: null gives 0 and a 5-element array gives 5; there
        /// is no setter, so changing the count means assigning a different array.
        /// </summary>
        public uint cValues { get { return null == aulPropTag ? 0 : (uint)aulPropTag.Length; } }

        public PropTag[] aulPropTag = null;

        public SSPropTagArray()
        {
        }

        public SSPropTagArray(PropTag[] values)
        {
            // Stores the caller's array reference without copying, so later changes to that
            // array's elements are seen through aulPropTag.
            this.aulPropTag = values;
        }
    }

    [Serializable]
    public class SSBinary
    {
        /// <summary>
        /// Byte count, 0 when lpb is null; an empty array also gives 0, so cb alone cannot tell
        /// null from empty.
        /// </summary>
        public uint cb { get { return null == lpb ? 0 : (uint)lpb.Length; } }

        public byte[] lpb = null;

        public SSBinary()
        {
        }

        public SSBinary(byte[] b)
        {
            this.lpb = b;
        }
    }

    [Serializable]
    public class SSShortArray
    {
        public uint cValues { get { return null == lpi ? 0 : (uint)lpi.Length; } }
        public short[] lpi = null;

        public SSShortArray()
        {
        }

        public SSShortArray(short[] i)
        {
            this.lpi = i;
        }
    }

    [Serializable]
    public class SSLongArray
    {
        public uint cValues { get { return null == lpl ? 0 : (uint)lpl.Length; } }
        public int[] lpl = null;

        public SSLongArray()
        {
        }

        public SSLongArray(int[] l)
        {
            this.lpl = l;
        }
    }

    [Serializable]
    public class SSRealArray
    {
        public uint cValues { get { return null == lpflt ? 0 : (uint)lpflt.Length; } }
        public float[] lpflt = null;

        public SSRealArray()
        {
        }

        public SSRealArray(float[] flt)
        {
            this.lpflt = flt;
        }
    }

    [Serializable]
    public class SSDoubleArray
    {
        public uint cValues { get { return null == lpdbl ? 0 : (uint)lpdbl.Length; } }
        public double[] lpdbl = null;

        public SSDoubleArray()
        {
        }

        public SSDoubleArray(double[] dbl)
        {
            this.lpdbl = dbl;
        }
    }

    [Serializable]
    public class SSDateTimeArray
    {
        public uint cValues { get { return null == lpft ? 0 : (uint)lpft.Length; } }
        public DateTime[] lpft = null;

        public SSDateTimeArray()
        {
        }

        public SSDateTimeArray(DateTime[] ft)
        {
            this.lpft = ft;
        }
    }

    /// <summary>
    /// Same shape as SSDateTimeArray; only the type and field names tell the two apart.
    /// </summary>
    [Serializable]
    public class SSAppTimeArray
    {
        public uint cValues { get { return null == lpat ? 0 : (uint)lpat.Length; } }
        public DateTime[] lpat = null;

        public SSAppTimeArray()
        {
        }

        public SSAppTimeArray(DateTime[] at)
        {
            this.lpat = at;
        }
    }

    [Serializable]
    public class SSBinaryArray
    {
        /// <summary>
        /// Counts SSBinary entries, null ones included, not the bytes inside them; a total byte
        /// size needs each element's cb summed.
        /// </summary>
        public uint cValues { get { return null == lpbin ? 0 : (uint)lpbin.Length; } }
        public SSBinary[] lpbin = null;

        public SSBinaryArray()
        {
        }

        public SSBinaryArray(SSBinary[] bin)
        {
            this.lpbin = bin;
        }
    }

    [Serializable]
    public class SSLPSTRArray
    {
        public uint cValues { get { return null == lppszA ? 0 : (uint)lppszA.Length; } }
        public string[] lppszA = null;

        public SSLPSTRArray()
        {
        }

        public SSLPSTRArray(string[] pszA)
        {
            this.lppszA = pszA;
        }
    }

    /// <summary>
    /// Holds the same string[] as SSLPSTRArray; the element type does not separate the two.
    /// </summary>
    [Serializable]
    public class SSWStringArray
    {
        public uint cValues { get { return null == lppszW ? 0 : (uint)lppszW.Length; } }
        public string[] lppszW = null;

        public SSWStringArray()
        {
        }

        public SSWStringArray(string[] pszW)
        {
            this.lppszW = pszW;
        }
    }

    [Serializable]
    public class SSGuidArray
    {
        public uint cValues { get { return null == lpguid ? 0 : (uint)lpguid.Length; } }
        public System.Guid[] lpguid = null;

        public SSGuidArray()
        {
        }

        public SSGuidArray(System.Guid[] guid)
        {
            this.lpguid = guid;
        }
    }

    [Serializable]
    public class SSLargeIntegerArray
    {
        public uint cValues { get { return null == lpli ? 0 : (uint)lpli.Length; } }
        public long[] lpli = null;

        public SSLargeIntegerArray()
        {
        }

        public SSLargeIntegerArray(long[] li)
        {
            this.lpli = li;
        }
    }

    [Serializable]
    public class SSCurrencyArray
    {
        public uint cValues { get { return null == lpcur ? 0 : (uint)lpcur.Length; } }
        /// <summary>
        /// CurrencyWrapper comes from System.Runtime.InteropServices and wraps a decimal for
        /// interop marshalling; the count is the array length as elsewhere.
        /// </summary>
        public CurrencyWrapper[] lpcur = null;

        public SSCurrencyArray()
        {
        }

        public SSCurrencyArray(CurrencyWrapper[] cur)
        {
            this.lpcur = cur;
        }
    }
}

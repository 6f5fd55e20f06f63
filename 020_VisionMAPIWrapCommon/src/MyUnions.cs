using System;
using System.Runtime.InteropServices;
using Vision.Common.Enums;

namespace Vision.MAPI.Wrap.Common
{
    /// <summary>
    /// Carries the tag of the property whose value failed to parse, with the underlying exception
    /// as the inner one.
    /// </summary>
    public class PVDataValueParseExecption :Exception
    {
        private PropTag _Tag;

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
        public int err;
        public int x;
    }
}

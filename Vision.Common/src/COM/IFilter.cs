using System;
using System.Runtime.InteropServices;

namespace Vision.Common.COM
{
	/// <summary>
	/// The Windows document filter (filter.h). Only the leading methods, in vtable order, are declared.
	/// </summary>
	[ComImport]
	[Guid("89BCB740-6119-101A-BCB7-00DD010655AF")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IFilter
	{
		[PreserveSig]
		IFilterReturnCodes Init(IFILTER_INIT grfFlags, int cAttributes, [MarshalAs(UnmanagedType.LPArray)] FULLPROPSPEC[] aAttributes, out IFILTER_FLAGS pdwFlags);

		[PreserveSig]
		IFilterReturnCodes GetChunk(out STAT_CHUNK pStat);

		[PreserveSig]
		IFilterReturnCodes GetText(ref uint pcwcBuffer, [Out, MarshalAs(UnmanagedType.LPArray)] char[] awcBuffer);
	}

	[Flags]
	public enum IFILTER_INIT : uint
	{
		IFILTER_INIT_CANON_PARAGRAPHS = 1,
		IFILTER_INIT_HARD_LINE_BREAKS = 2,
		IFILTER_INIT_CANON_HYPHENS = 4,
		IFILTER_INIT_CANON_SPACES = 8,
		IFILTER_INIT_APPLY_INDEX_ATTRIBUTES = 16,
		IFILTER_INIT_APPLY_OTHER_ATTRIBUTES = 32,
		IFILTER_INIT_SEARCH_LINKS = 128,
		IFILTER_INIT_APPLY_CRAWL_ATTRIBUTES = 256,
		IFILTER_INIT_FILTER_OWNED_VALUE_OK = 512
	}

	[Flags]
	public enum IFILTER_FLAGS : uint
	{
		IFILTER_FLAGS_OLE_PROPERTIES = 1
	}

	public enum CHUNKSTATE : uint
	{
		CHUNK_TEXT = 1,
		CHUNK_VALUE = 2,
		CHUNK_FILTER_OWNED_VALUE = 4
	}

	public enum CHUNK_BREAKTYPE : uint
	{
		CHUNK_NO_BREAK = 0,
		CHUNK_EOW = 1,
		CHUNK_EOS = 2,
		CHUNK_EOP = 3,
		CHUNK_EOC = 4
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct FULLPROPSPEC
	{
		public Guid guidPropSet;
		public uint ulKind;
		public IntPtr propid;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct STAT_CHUNK
	{
		public uint idChunk;
		public CHUNK_BREAKTYPE breakType;
		public CHUNKSTATE flags;
		public uint locale;
		public FULLPROPSPEC attribute;
		public uint idChunkSource;
		public uint cwcStartSource;
		public uint cwcLenSource;
	}

	/// <summary>
	/// HRESULTs of the filter calls (filterr.h, winerror.h); the IFILTER_INIT_* names and the last two
	/// are the ones the indexer reports.
	/// </summary>
	public enum IFilterReturnCodes : uint
	{
		S_OK = 0,
		IFILTER_INIT_NONE = S_OK,
		FILTER_E_END_OF_CHUNKS = 0x80041700,
		FILTER_E_NO_MORE_TEXT = 0x80041701,
		FILTER_E_ACCESS = 0x80041703,
		FILTER_E_UNKNOWNFORMAT = 0x8004170C,
		REGDB_E_CLASSNOTREG = 0x80040154,
		E_FAIL = 0x80004005,
		IFILTER_INIT_BAD_FORMAT = FILTER_E_UNKNOWNFORMAT,
		IFILTER_INIT_APARTMENT_FAILED = REGDB_E_CLASSNOTREG,
		General_Failure = E_FAIL,
		eNotIndexed = FILTER_E_ACCESS
	}
}
